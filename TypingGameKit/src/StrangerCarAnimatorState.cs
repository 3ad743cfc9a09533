/// <summary>
/// Values of the stranger car's animator "state" parameter. The parameter starts at 0, the parked
/// car, so each value StrangerCar sets is a change the animator sees.
/// </summary>
public enum StrangerCarAnimatorState
{
    Parked,
    Reversing,
    MovingForward
}
