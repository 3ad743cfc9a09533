/*
 * Makes the board an Iinteractable whose click does nothing; it exposes only its GameObject.
 */
using System;
using UnityEngine;

public class FishingInfoBoard : MonoBehaviour, Iinteractable
{
    void Iinteractable.Clicked(Action removedFromHand)
    {

    }
    GameObject Iinteractable.gameObject => this.gameObject;


}
