// Stand-in for the Kilosoft EditorButton inspector attribute (Kilosoft.Tools): a button in the editor, nothing at run time.
using System;

namespace Kilosoft.Tools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class EditorButtonAttribute : Attribute
    {
        public readonly string captureName;
        public readonly string tooltip;

        public EditorButtonAttribute(string captureName, string tooltip)
        {
            this.captureName = captureName;
            this.tooltip = tooltip;
        }
    }
}
