/*
 * Bobble head toy in the car that reacts to clicks. The Iinteractable click is passed on to the
 * serialized MikeInCar, and BobbleTheHead plays the shake by firing the animator's "Shake"
 * trigger.
 */
using UnityEngine;

public class BobbleHeadMikeCar : MonoBehaviour, Iinteractable
{
    [SerializeField]
    private MikeInCar mikeInCar;
    [SerializeField]
    private SpringJoint playerSpring;

    private int shakeHeadHash = Animator.StringToHash(shakeHead);
    private const string shakeHead = "Shake";
    [SerializeField]
    private Animator bobbleHeadAnimator;

    [SerializeField]
    private float currentSpeed;
    [SerializeField]
    private float minMagnitude;

    /// <summary>
    /// The callback argument is not used; a click only notifies MikeInCar.
    /// </summary>
    public void Clicked(System.Action removedFromHand = null)
    {
        mikeInCar.BobbleHeadClicked();

        
    }

    private void Update()
    {
    }

    public void BobbleTheHead()
    {
        bobbleHeadAnimator.SetTrigger(shakeHead);
    }



    GameObject Iinteractable.gameObject => gameObject;
}
