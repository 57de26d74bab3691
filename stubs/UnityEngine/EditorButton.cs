// Stand-in for the Kilosoft EditorButton inspector attribute (Kilosoft.Tools): a button in the editor, nothing at run time.
using System;

namespace Kilosoft.Tools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EditorButtonAttribute : Attribute
    {
        public EditorButtonAttribute(string captureName, string tooltip) { }
    }
}
