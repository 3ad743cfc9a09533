// Stand-in for Unity's event system (UnityEngine.EventSystems): the selected object and the pointer event data.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { }
    public interface IDragHandler : IEventSystemHandler { }
    public interface IUpdateSelectedHandler : IEventSystemHandler { }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
}
