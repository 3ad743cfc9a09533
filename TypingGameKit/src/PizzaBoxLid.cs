/*
 * Toggles a lid between open and closed, running a one-second local rotation tween on each click.
 */
using DG.Tweening;
using Pathfinding;
using UnityEngine;

public class PizzaBoxLid : MonoBehaviour, Iinteractable
{
    bool isOpen;
    bool isMoving;
    


    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // isMoving blocks clicks until the tween's onComplete clears it. isOpen flips at once, so
        // during a tween it names the state being moved toward.
        if (!isMoving)
        {
            isMoving = true;
            if (!isOpen)
            {
                transform.DOLocalRotate(new Vector3(0, 0, -151.63f), 1f).SetEase(Ease.OutBack).onComplete = () => {
                    StopMoving();
                }; 

            }
            else
            {
                transform.DOLocalRotate(new Vector3(0, 0, 0), 1f).SetEase(Ease.Linear).onComplete = () => {
                    StopMoving();
                };
            }
            isOpen = !isOpen;
        }
        
    }
    void StopMoving()
    {
        isMoving = false;
    }

    GameObject Iinteractable.gameObject => gameObject; //Added because override method of interface can not contain any monobehavior methods nor variables
}
