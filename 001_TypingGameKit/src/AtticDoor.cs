using UnityEngine;

public class AtticDoor : MonoBehaviour
{
}
