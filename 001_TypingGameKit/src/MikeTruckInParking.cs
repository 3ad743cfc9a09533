using UnityEngine;

public class MikeTruckInParking : MonoBehaviour
{
}
