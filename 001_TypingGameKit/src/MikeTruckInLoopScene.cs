using UnityEngine;

public class MikeTruckInLoopScene : MonoBehaviour
{
}
