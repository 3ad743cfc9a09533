using UnityEngine;

public class JumpscareCameraShake : MonoBehaviour
{
}
