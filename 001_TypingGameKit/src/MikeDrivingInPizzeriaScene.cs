using UnityEngine;

public class MikeDrivingInPizzeriaScene : MonoBehaviour
{
}
