// Stand-in for the Homebrew Foldout inspector attribute (Homebrew): groups fields in the editor, nothing at run time.
using System;

namespace Homebrew
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FoldoutAttribute : Attribute
    {
        public FoldoutAttribute(string name, bool foldEverything) { }
    }
}
