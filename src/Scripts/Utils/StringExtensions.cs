/// <summary>
/// Extract returns the text between the first from and the first to after it, delimiters included
/// if asked, or an empty string if either is missing; "a[b]c" gives b or [b].
/// </summary>
public static class StringExtensions
{
    public static string Extract(this string value, string from, string to, bool includeDelimiters)
    {
        int start = value.IndexOf(from);
        if (start < 0)
        {
            return string.Empty;
        }
        int end = value.IndexOf(to, start + from.Length);
        if (end < 0)
        {
            return string.Empty;
        }
        return includeDelimiters
            ? value.Substring(start, end + to.Length - start)
            : value.Substring(start + from.Length, end - start - from.Length);
    }
}
