/*
 * Clicking a slice starts eating it unless any slice is already being chewed, since the chewing
 * flag is static and shared by every slice. The click plays the box's eating sound, starts the
 * player's eating action and bobs the slice for four seconds. Then the player stops eating, the
 * box is told the slice is eaten, the next slice is shown and this one is hidden.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PizzaSlice : MonoBehaviour, Iinteractable {
    public PizzeriaGameManager pizzeriaGameManager;
    public PizzeriaPlayerController pizzeriaPlayerController;
    public PizzaBox pizzaBox;
    public PizzaSlice next;
    public bool isCrust = false;

    public static bool isChewing = false;
    void Iinteractable.Clicked(Action removedFromHand) {
        Debug.Log("Slice Clicked");
        if(isChewing == false) {
            isChewing = true;
            pizzaBox.eatingPizzaAS.Play();
            pizzeriaPlayerController.TriggerEating(transform.parent);
            StartCoroutine(Hover(transform));
            pizzaBox.consumeSlider.Slider(4);
        }
    }
    /// <summary>
    /// Each move starts from the current height, so a slice at y 1.00 goes to 1.05, 1.00, 1.05 and
    /// back to 1.00, one second per leg.
    /// </summary>
    public IEnumerator Hover(Transform transform) {
        transform.DOMoveY(transform.position.y + 0.05f, 1.0f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1.0f);
        transform.DOMoveY(transform.position.y - 0.05f, 1.0f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1.0f);
        transform.DOMoveY(transform.position.y + 0.05f, 1.0f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1.0f);
        transform.DOMoveY(transform.position.y - 0.05f, 1.0f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1.0f);
        pizzeriaPlayerController.ExitEating();
        if(isCrust) {
            PizzaBox.crustEaten = true;
        }
        pizzaBox.Eat(this);
        if(next != null) {
            next.gameObject.SetActive(true);
        }
        gameObject.SetActive(false);
    }
    GameObject Iinteractable.gameObject { get { return base.gameObject; } }
}
