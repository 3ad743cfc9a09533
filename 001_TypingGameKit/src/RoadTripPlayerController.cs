using UnityEngine;

public class RoadTripPlayerController : PlayerController
{
}
