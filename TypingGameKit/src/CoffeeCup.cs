/*
 * Coffee cup that moves through a brewing sequence stored in coffeeItem: empty, water via
 * FillWater, pouring while drippingCoffee is set, HasCoffee after CoffeeCollectionComplete,
 * optionally AddedCreamer, then HasLid. Clicked is the player's only way to act on the cup. It
 * reads what is in the player's hand and either refuses with a subtitle, uses up a creamer or lid,
 * or picks the cup up. The inUse flag from Holdable decides whether pickup is allowed. Throwing a
 * cup without a lid resets it to empty.
 */
using UnityEngine;

public class CoffeeCup : Holdable, Iinteractable, ICoffeeSequenceItem
{
    public ICoffeeSequenceItem.CoffeeItem CoffeeItem;
  
    public ICoffeeSequenceItem.CoffeeItem coffeeItem { get => CoffeeItem; set => CoffeeItem = value; }
    public CoffeeMachineManager coffeMachineManager;
    Vector3 initScale = new Vector3(0.026f, 0.021f, 0.026f);

    [SerializeField]
    private Vector3 holdingPosition;
    [SerializeField]
    private Vector3 holdingRotation;
    [SerializeField]
    private MeshRenderer waterMesh;
    [SerializeField]
    private GameObject coffeeFillObject;
    [SerializeField]
    private GameObject lid;
    private MeshRenderer coffeeFillMesh;

    [SerializeField]
    private Color coffeeFoamInitColor;
    [SerializeField]
    private int coffeeFoamInitStrength;
    [SerializeField]
    private Color coffeeFoamEndColor;
    const float creamContent = 6;
    /// <summary>
    /// Starts at coffeeFoamInitStrength and goes down by creamContent for each creamer. While it
    /// still equals the start value, the next creamer is the first one. Once it is below zero, no
    /// more creamer is accepted.
    /// </summary>
    float currentCream;

    const string foamColor = "_FoamColor";
    const string foamStrength = "_FoamSize";

    /// <summary>
    /// True from CollectCoffeeFromMachine until CoffeeCollectionComplete. While it is set, Clicked
    /// never picks the cup up.
    /// </summary>
    bool drippingCoffee = false;

    [Header("Cup Sound")]
    [SerializeField]
    AudioClip coffeePlace;
    [SerializeField]
    AudioClip lidClose;


    [SerializeField]
    GameObject smoke;

    private void Awake()
    {
        coffeeItem = ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty;
        waterMesh.gameObject.SetActive(true);
        coffeeFillObject.SetActive(false);
        lid.SetActive(false);

        // Renderer.material gives this cup its own material instance, so foam changes here do not
        // affect other objects that share the asset.
        coffeeFillMesh = coffeeFillObject.GetComponent<MeshRenderer>();
        coffeeFillMesh.material.SetColor(foamColor, coffeeFoamInitColor);
        coffeeFillMesh.material.SetFloat(foamStrength, coffeeFoamInitStrength);
        currentCream = coffeeFoamInitStrength;
        // Also hides the water. The water object stays active, and FillWater shows it again only
        // by enabling its renderer.
        EmptyWater();
    }

  
    void Update()
    {
        switch (coffeeItem)
        {
            case ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty:
                break;
            case ICoffeeSequenceItem.CoffeeItem.HasWater:
                break;
            case ICoffeeSequenceItem.CoffeeItem.HasCoffee:
                break;
            case ICoffeeSequenceItem.CoffeeItem.IsTea:
                break;
            case ICoffeeSequenceItem.CoffeeItem.IsCreamer:
                break;
            case ICoffeeSequenceItem.CoffeeItem.IsLid:
                break;
            case ICoffeeSequenceItem.CoffeeItem.HasLid:
                break;
            case ICoffeeSequenceItem.CoffeeItem.AddedCreamer:
                break;
            default:
                break;
        }
    }
    public void Clicked(System.Action removedFromHand)
    {
        if (playerController == null)
            playerController = PlayerController.GetInstance();

        Holdable holdingObject = playerController.GetHoldingObject();
        // Holding a lid over a cup that is in use: it is refused while coffee is still pouring or
        // the machine has no pod, and ignored without a message if the cup has no coffee yet.
        if(holdingObject!=null && holdingObject.GetComponent<Lid>()&& inUse)
        {
            if (drippingCoffee)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "StillPouring"), 5);
                return;
            }
            if(coffeMachineManager!=null)
            {
                if (!coffeMachineManager.isPodAdded)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededCoffeePod"), 5);
                    return;
                }
                else
                {
                    if ((coffeeItem != ICoffeeSequenceItem.CoffeeItem.HasCoffee) && (coffeeItem != ICoffeeSequenceItem.CoffeeItem.AddedCreamer))
                    {
                        return;
                    }
                }
            }
        }
        
        // Anything held other than a lid over a filled cup lands here. Only a creamer on a filled
        // cup gets past this check; everything else shows HandsFull.
        if(holdingObject != null && (!((coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasCoffee) || (coffeeItem == ICoffeeSequenceItem.CoffeeItem.AddedCreamer))|| !holdingObject.GetComponent<Lid>()))
        {
            if (((coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasCoffee) || (coffeeItem == ICoffeeSequenceItem.CoffeeItem.AddedCreamer)) && holdingObject.GetComponent<Creamer>())
            {
                // Example with a starting strength of 10 and a creamer that reports IsCreamer: the
                // first creamer sees 10, unlocks the achievement and lowers the value to 4. The
                // second sees 4 and lowers it to -2. A third sees -2 and is refused with PutLid.
                if (currentCream == coffeeFoamInitStrength)
                {
                   if(steamAch.Instance!=null)
                    steamAch.Instance.UnlockCreamyAch();
                    else
                    {
                        Debug.Log("SteamAch Instance Not Found");
                    }

                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "FirstCreamer"), 5);
                }
                else if (currentCream < 0)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PutLid"), 5);
                    return;
                }
            }
            else
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "HandsFull"), 5);
                return;
            }
        }
        
        if (holdingObject == null)
        {
            // Clicking an empty cup with empty hands is refused while the machine has no pod. If
            // no manager is assigned, this check is skipped.
            if(coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty)
            if(coffeMachineManager!=null)
            if (!coffeMachineManager.isPodAdded)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededCoffeePod"), 5);
                return;
            }
        }
        
        
        

        if ((coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasCoffee) || (coffeeItem == ICoffeeSequenceItem.CoffeeItem.AddedCreamer))
        {
             if (holdingObject != null)
             {
                 ICoffeeSequenceItem heldSequenceItem = holdingObject.GetComponent<ICoffeeSequenceItem>();
                 if (heldSequenceItem != null && heldSequenceItem.coffeeItem == ICoffeeSequenceItem.CoffeeItem.IsCreamer)
                 {
                     // The creamer is used up and the hand is cleared through the callback.
                     // Execution then continues to the pickup step below.
                     holdingObject.GetComponent<Creamer>().SetForUse();
                     removedFromHand?.Invoke();
                     coffeeItem = ICoffeeSequenceItem.CoffeeItem.AddedCreamer;

                     currentCream -= creamContent;
                     coffeeFillMesh.material.SetColor(foamColor, coffeeFoamEndColor);
                     coffeeFillMesh.material.SetFloat(foamStrength, currentCream);
                 }
                 else if (heldSequenceItem != null && heldSequenceItem.coffeeItem == ICoffeeSequenceItem.CoffeeItem.IsLid)
                 {
                     // Putting on the lid ends the sequence. Clearing inUse lets the next
                     // empty-handed click pick the cup up, and the return stops this same click
                     // from doing so.
                     source.PlayOneShot(lidClose);
                     holdingObject.GetComponent<Lid>().SetForUse();
                     removedFromHand?.Invoke();
                     coffeeItem = ICoffeeSequenceItem.CoffeeItem.HasLid;
                     lid.SetActive(true);
                     inUse = false;
                     smoke.SetActive(false);
                     return;
                 }
                 else
                 {
                     SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PutLid"), 5);
                     return;
                 }
             }
             else
             {
                 // Clicking a filled cup with empty hands shows the PutLid hint but still goes on
                 // to the pickup step.
                 if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasCoffee || coffeeItem == ICoffeeSequenceItem.CoffeeItem.AddedCreamer)
                     SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PutLid"), 5);

             }
        }

        if (!drippingCoffee)
        {
            // Pickup needs both a finished pour and a cup that is not in use. A cup with a lid is
            // also removed from the first CoffeeMachineManager found in the scene, so that machine
            // stops referring to it.
            if (!inUse)
            {
                playerController.HoldObject(this, false);
                if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasLid)
                {
                    FindObjectOfType<CoffeeMachineManager>().coffeeCup = null;
                }
            }
        }
    }

    public override void GoToPosition(Transform parentTransform)
    {
        base.GoToPosition(parentTransform);
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
    }
    public override void Throw(Transform throwDirection, float throwSpeed = 200)
    {
        // A cup with a lid cannot be thrown. Any other cup is thrown and reset to CoffeeCupEmpty
        // with its water hidden.
        if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasLid)
            return;
        base.Throw(throwDirection, throwSpeed);
        EmptyWater();
    }

    public void FillWater()
    {
        coffeeItem = ICoffeeSequenceItem.CoffeeItem.HasWater;
        waterMesh.enabled = true;
    }

    public void EmptyWater()
    {
        coffeeItem = ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty;
        waterMesh.enabled = false;
    }

    public void CollectCoffeeFromMachine()
    {
        drippingCoffee = true;
        // Shows the coffee fill while pouring. coffeeItem stays as it is until
        // CoffeeCollectionComplete sets HasCoffee.
        coffeeFillObject.SetActive(true);
    }

    public void CoffeeCollectionComplete()
    {
        drippingCoffee = false;
        coffeeItem = ICoffeeSequenceItem.CoffeeItem.HasCoffee;

    }

    public override void SetForUse()
    {
        base.SetForUse();
        source.PlayOneShot(coffeePlace);
    }
}
