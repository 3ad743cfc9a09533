/*
 * Turns every slat in slats to one fixed local rotation over duration seconds with DOTween;
 * OpenBlinds and CloseBlinds differ only in the rotation they aim at, and each call starts a new
 * tween per slat.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Window blinds whose slats tilt open and shut.
/// </summary>
public class openBlinds : MonoBehaviour
{
    [SerializeField] private Transform[] slats;
    [SerializeField] private Vector3 openLocalRotation;
    [SerializeField] private Vector3 closedLocalRotation;
    [SerializeField] private float duration = 0.5f;

    public void OpenBlinds()
    {
        foreach (Transform slat in slats)
        {
            slat.DOLocalRotate(openLocalRotation, duration);
        }
    }

    public void CloseBlinds()
    {
        foreach (Transform slat in slats)
        {
            slat.DOLocalRotate(closedLocalRotation, duration);
        }
    }
}
