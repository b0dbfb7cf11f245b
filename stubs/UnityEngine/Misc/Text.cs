// Stand-in for Unity's immediate-mode GUI (GUI.Button answers the host's clicks and lists the buttons drawn in the last frame, Event) and the text components (TextMesh, GUIText, Font, UnityEngine.UI.Text), which keep their values.
namespace UnityEngine
{
    public sealed class GUI
    {
        static readonly System.Collections.Generic.List<string> s_Buttons = new System.Collections.Generic.List<string>();
        static int s_ButtonsFrame = -1;
        static object s_ButtonsScene;

        // True once when the host has clicked the button with this text.
        public static bool Button(Rect position, string text)
        {
            if (s_ButtonsFrame != Time.frameCount || s_ButtonsScene != FirstObject())
            {
                s_Buttons.Clear();
                s_ButtonsFrame = Time.frameCount;
                s_ButtonsScene = FirstObject();
            }
            s_Buttons.Add(text);
            return EngineHost.ConsumeGUIClick(text);
        }

        // Stand-in only: the texts of the buttons drawn in the last frame, for the host's show.
        public static System.Collections.Generic.IList<string> buttonsDrawn
        {
            get { return s_ButtonsFrame == Time.frameCount && s_ButtonsScene == FirstObject() ? s_Buttons.AsReadOnly() : new string[0]; }
        }

        // The oldest object tells one engine run from the next, whose frames count from 0 again.
        static object FirstObject() { return EngineCore.gameObjects.Count > 0 ? EngineCore.gameObjects[0] : null; }
        public static void Label(Rect position, string text) { }
        public static void Box(Rect position, string text) { }
    }

    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16
    }

    public sealed class Event
    {
        // The event OnGUI is handling; settable as in Unity, a Layout event until the host sets one.
        public static Event current { get; set; } = new Event { type = EventType.Layout };

        public EventType type { get; set; }
        public Vector2 mousePosition { get; set; }
        public void Use() { type = EventType.Used; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize;
        [SerializeField] float m_CharacterSize = 1f, m_LineSpacing = 1f, m_OffsetZ;
        [SerializeField] bool m_RichText = true;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public float characterSize { get { return m_CharacterSize; } set { m_CharacterSize = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public float offsetZ { get { return m_OffsetZ; } set { m_OffsetZ = value; } }
        public bool richText { get { return m_RichText; } set { m_RichText = value; } }
    }

    public class GUIText : Behaviour
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
    }
}
