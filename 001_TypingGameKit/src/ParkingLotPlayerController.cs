using UnityEngine;

public class ParkingLotPlayerController : PlayerController
{
}
