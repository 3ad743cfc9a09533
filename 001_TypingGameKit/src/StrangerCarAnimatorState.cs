public enum StrangerCarAnimatorState
{
}
