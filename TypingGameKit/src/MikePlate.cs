/*
 * Exposes one public AudioSource field and has no behaviour of its own.
 */
using UnityEngine;

public class MikePlate : MonoBehaviour
{
    public AudioSource plateAs;
}
