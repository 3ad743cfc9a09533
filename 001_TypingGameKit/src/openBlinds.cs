using UnityEngine;

public class openBlinds : MonoBehaviour
{
}
