// Stand-in for Unity's IMGUI event (Event, EventType). The engine sends no OnGUI; Event.current is the
// frame's key event (a key that went down, else one that went up), which a handler may Use.
namespace UnityEngine
{
    public enum EventType { KeyDown = 4, KeyUp = 5, Layout = 8, Used = 12 }

    public sealed class Event
    {
        static Event frameEvent;
        static int frame = -1;

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }

        public static Event current
        {
            get
            {
                if (frame != Time.frameCount || frameEvent == null)
                {
                    frame = Time.frameCount;
                    var (type, key) = Input.KeyEvent();
                    frameEvent = new Event { type = type, keyCode = key };
                }
                return frameEvent;
            }
        }

        public void Use() => type = EventType.Used;
    }
}
