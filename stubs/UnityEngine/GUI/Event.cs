// Stand-in for UnityEngine.Event and EventType (Unity 4): the event an OnGUI pass handles.
// Event.current is the key event Input queued for this frame, else a Repaint event; never null.
namespace UnityEngine
{
    /// <summary>
    /// Defines event types and a holder for key and mouse events; setting current to null installs
    /// a fresh Repaint event here, whereas Unity lets Event.current be null.
    /// </summary>
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        DragUpdated = 9,
        DragPerform = 10,
        Ignore = 11,
        Used = 12,
        ValidateCommand = 13,
        ExecuteCommand = 14,
        DragExited = 15,
        ContextClick = 16
    }

    public sealed class Event
    {
        static Event s_Current = new Event();

        public static Event current
        {
            get { return s_Current; }
            set { s_Current = value ?? new Event(); }
        }

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public int button { get; set; }

        public Event()
        {
            type = EventType.Repaint;
        }

        internal Event(EventType type, KeyCode keyCode, char character)
        {
            this.type = type;
            this.keyCode = keyCode;
            this.character = character;
        }

        public bool isKey
        {
            get { return type == EventType.KeyDown || type == EventType.KeyUp; }
        }

        public void Use()
        {
            type = EventType.Used;
        }

        public override string ToString()
        {
            return isKey ? "Event:" + type + " " + keyCode : "Event:" + type;
        }
    }
}
