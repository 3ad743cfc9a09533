using UnityEngine;

public class CabinDoor : MonoBehaviour
{
}
