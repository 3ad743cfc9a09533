/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class BasementDoor : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
