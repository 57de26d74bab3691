// Stand-in for the TextMesh Pro package (TMPro): TMP_Text and TextMeshProUGUI keep their text.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        string m_text = "";

        public string text
        {
            get => m_text;
            set => m_text = value ?? "";
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
