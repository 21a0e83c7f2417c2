// Stand-in for Unity UI (UnityEngine.UI): InputField — holds its text (within characterLimit) and shows it in textComponent.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Password = 7 }
        public enum LineType { SingleLine = 0, MultiLineNewline = 2 }

        string m_Text = "";
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }

        public string text
        {
            get => m_Text;
            // Unlike Unity, setting text here raises no onValueChanged and does not check
            // characters against the content type.
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string('*', value.Length) : value;
            }
        }
    }
}
