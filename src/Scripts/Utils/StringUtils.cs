/*
 * IdByName parses the last run of digits in a name, or gives -1 if none: Block_3_12 gives 12.
 */
using System.Text.RegularExpressions;

public static class StringUtils
{
    public static int IdByName(string goName)
    {
        var matches = Regex.Matches(goName, @"\d+");
        if (matches.Count == 0)
        {
            return -1;
        }
        return int.Parse(matches[matches.Count - 1].Value);
    }
}
