using UnityEngine;

/// <summary>
/// Marks Mike's truck in the parking lot scene.
/// </summary>
public class MikeTruckInParking : MonoBehaviour
{
}
