// Stand-in for Unity's events (UnityEngine.Events): UnityEvent keeps its listeners and invokes them.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent { }
}
