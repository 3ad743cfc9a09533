using UnityEngine;

/// <summary>
/// The parking lot player: PlayerController's hands, throwing and lookAt, under the scene's own type.
/// </summary>
public class ParkingLotPlayerController : PlayerController
{
}
