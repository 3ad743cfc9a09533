using UnityEngine;

public class CabinTimedTrafficSpawner : MonoBehaviour
{
}
