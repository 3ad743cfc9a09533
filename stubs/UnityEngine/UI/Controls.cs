// Stand-in for Unity UI's controls (UnityEngine.UI): they keep their values and raise their events; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic { }
    public class Selectable : EventSystems.UIBehaviour { }
    public class Button : Selectable { }
    public class Toggle : Selectable { }
    public class Slider : Selectable { }
    public class Scrollbar : Selectable { }
    public class ScrollRect : EventSystems.UIBehaviour { }
    public class LayoutElement : EventSystems.UIBehaviour { }
}
