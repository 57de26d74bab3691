/*
 * Holds data for a popup button: its text, its click callback and a default flag.
 */
using System; 

public class ButtonModel
{
	public string Text;
	public Action Callback;
    public bool IsDefault;
}
