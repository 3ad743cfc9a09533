using UnityEngine;

public class InputManager : MonoBehaviour
{
}
