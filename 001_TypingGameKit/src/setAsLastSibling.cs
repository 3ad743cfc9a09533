using UnityEngine;

public class setAsLastSibling : MonoBehaviour
{
}
