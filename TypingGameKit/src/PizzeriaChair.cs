/*
 * Clicks on the chair go straight to the game manager. Whether the chair can be used is set by
 * moving it between its original and custom layers, and CanUseChair picks one of the two from its
 * flag.
 */
using System;
using UnityEngine;

public class PizzeriaChair : MonoBehaviour, Iinteractable {
    public PizzeriaGameManager pizzeriaGameManager;
    public SwitchObjectLayer pizzeriaChairLayer;

    void Iinteractable.Clicked(Action removedFromHand) {
        pizzeriaGameManager.ChairClicked();
    }
    public void EnableChairUse() {
        pizzeriaChairLayer.SwitchToOriginalLayer();
    }
    public void DisableChairUse() {
        pizzeriaChairLayer.SwitchToCustomLayer();
    }
    public void CanUseChair(bool canUse) {
        if(canUse) {
            pizzeriaChairLayer.SwitchToOriginalLayer();
        } else {
            pizzeriaChairLayer.SwitchToCustomLayer();
        }
    }
    GameObject Iinteractable.gameObject { get { return base.gameObject; } }
}
