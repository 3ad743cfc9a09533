using System;
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    [Serializable]
    public class GroundType
    {
    }
}
