/*
 * Manages a fridge where the player stores the items from a mini cooler, and the volume of the
 * fridge's running sound. FridgeClicked moves the held item under a per-kind anchor and counts
 * placements, and the eighth placement marks the fridge stocked and calls MikeExitsToilet.
 * SetMinicoolerItemsInfridge places every cooler item at once with no sound and without counting,
 * then hides the cooler and calls MakeYogurtPickable. SetFridgeVolumeToZero saves the current
 * running volume, and FadeInFridgeVolume fades back to that saved value, so the zeroing call must
 * come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CabinFridge : MonoBehaviour
{
    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] public CabinDoorWithLight fridgeDoor;
    /// <summary>
    /// Each item kind has an AudioSource whose transform is that item's anchor inside the fridge
    /// and whose clip plays when the item is put in by hand.
    /// </summary>
    [SerializeField] private AudioSource lettuceParent;
    [SerializeField] private AudioSource tomatoBagParent;
    [SerializeField] private AudioSource yoghurtParent;
    [SerializeField] private AudioSource milkParent;
    /// <summary>
    /// Public, unlike the other anchors; FridgeClicked and the coroutine pick between milkParent
    /// and milkParent2 differently for Milk and Milk2.
    /// </summary>
    [SerializeField] public AudioSource milkParent2;
    [SerializeField] private AudioSource lemonBagParent;
    [SerializeField] private AudioSource bellPeppersParent;
    [SerializeField] private AudioSource eggsParent;
    [SerializeField] private MiniCooler miniCooler;
    /// <summary>
    /// Running-sound volumes used by the two SetFridgeVolume methods, 0.3 normally and 0.1 for the
    /// basement.
    /// </summary>
    [SerializeField] private float fridgeRunningNormalVolume = 0.3f;
    [SerializeField] private float fridgeRunningBasementVolume = 0.1f;
    /// <summary>
    /// Volume saved by SetFridgeVolumeToZero and used as the target of FadeInFridgeVolume; it stays
    /// at 0 if the zeroing call never ran.
    /// </summary>
    private float fridgeVolumePrevious;
    /// <summary>
    /// Counts hand placements, not distinct items, and is never reset or decreased.
    /// </summary>
    int itemsInside = 0;
    /// <summary>
    /// Optional collider, disabled by MakeYogurtPickable when assigned.
    /// </summary>
    [SerializeField] private BoxCollider fridgeClickInside;

    public void FridgeClicked()
    {
        // Acts only when the door is open and the player holds a MiniCoolerItems; other held
        // objects fall through to the cooler check below.
        if(fridgeDoor.IsOpen && cabinGameManager.playerController.currentHoldingObject != null && cabinGameManager.playerController.currentHoldingObject is MiniCoolerItems)
        {
            (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).Unparent();

            // The chain picks the anchor by item kind, parents the item there with zero local
            // position and rotation so it sits exactly on the anchor, and plays a sound.
            if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Lettuce)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = lettuceParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                lettuceParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.TomatoBag)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = tomatoBagParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                tomatoBagParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Yoghurt)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = yoghurtParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;

                yoghurtParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Milk)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = milkParent2.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                // The Milk item is parented under milkParent2 while milkParent's sound plays.
                milkParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.LemonBag)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = lemonBagParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                lemonBagParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.BellPeppers)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = bellPeppersParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                bellPeppersParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Eggs)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = eggsParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                eggsParent.Play();
            }
            else if((cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Milk2)
            {
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.parent = milkParent.transform;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localPosition = Vector3.zero;
                (cabinGameManager.playerController.currentHoldingObject as MiniCoolerItems).transform.localEulerAngles = Vector3.zero;
                // The Milk2 item is parented under milkParent while milkParent2's sound plays.
                milkParent2.Play();
            }

            // Clearing the hand drops the item and also makes the miniCooler check below fail for
            // this click.
            cabinGameManager.playerController.currentHoldingObject = null;

            // Once the fridge is stocked, further placements are no longer counted.
            if(cabinGameManager.cabinHouseManager.fridgeStocked == false)
            {
                itemsInside++;

                // With eight placements, for example lettuce, tomatoes, yoghurt, two milks,
                // lemons, peppers and eggs, the fridge is marked stocked and MikeExitsToilet runs
                // once, since the stocked flag stops further counting.
                if(itemsInside == 8)
                {
                    cabinGameManager.cabinHouseManager.fridgeStocked = true;
                    cabinGameManager.cabinHouseManager.MikeExitsToilet();
                }
            }
        }

        // Holding the cooler itself before the fridge is stocked shows a three-second subtitle
        // from the ep5_subs table, and nothing else happens.
        if((cabinGameManager.playerController as CabinPlayerController).currentHoldingObject == miniCooler)
        {
            if(cabinGameManager.cabinHouseManager.fridgeStocked == false)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "OpenCoolerFirst"), 3f);
            }
        }
    }

    /// <summary>
    /// Finishes stocking: it puts the yoghurt anchor's first child on layer 0, turns off the
    /// inside-click collider and sets the running sound to full volume.
    /// </summary>
    public void MakeYogurtPickable()
    {
        // The yoghurt anchor must have a child here, or GetChild throws.
        yoghurtParent.transform.GetChild(0).gameObject.layer = 0;

        if(fridgeClickInside != null)
        {
            fridgeClickInside.enabled = false;
        }

        fridgeDoor.fridgeRunningAS.volume = 1f;
    }

    public void SetFridgeVolumeToNormalLevel()
    {
        fridgeDoor.fridgeRunningAS.volume = fridgeRunningNormalVolume;
    }

    public void SetFridgeVolumeToBasementLevel()
    {
        fridgeDoor.fridgeRunningAS.volume = fridgeRunningBasementVolume;
    }

    /// <summary>
    /// Saves the volume before muting so FadeInFridgeVolume can restore it; calling this twice
    /// saves 0.
    /// </summary>
    public void SetFridgeVolumeToZero()
    {
        Debug.Log("SetFridgeVolumeToZero");
        fridgeVolumePrevious = fridgeDoor.fridgeRunningAS.volume;
        fridgeDoor.fridgeRunningAS.volume = 0;
    }

    public void FadeInFridgeVolume()
    {
        // Fades the running sound toward the saved volume with a duration argument of 3.
        StartCoroutine(FadeAudioSource.StartFade(fridgeDoor.fridgeRunningAS, 3, fridgeVolumePrevious));
    }

    /// <summary>
    /// Places all cooler items at once through the coroutine below.
    /// </summary>
    public void SetMinicoolerItemsInfridge()
    {
        StartCoroutine(PlaceMiniCoolerItemsInFridge());
    }

    IEnumerator PlaceMiniCoolerItemsInFridge()
    {
        // The three waits push the placement back by three rendered frames.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Items that may be inactive are switched on, detached and snapped to their anchors with
        // no sounds; itemsInside and fridgeStocked are left unchanged.
        foreach(MiniCoolerItems c in miniCooler.miniCoolerItems)
        { 
            c.gameObject.SetActive(true);        
            c.Unparent();

            if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Lettuce)
            {
                c.transform.parent = lettuceParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.TomatoBag)
            {
                c.transform.parent = tomatoBagParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Yoghurt)
            {
                c.transform.parent = yoghurtParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Milk)
            {
                // Here Milk goes under milkParent and Milk2 under milkParent2.
                c.transform.parent = milkParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.LemonBag)
            {
                c.transform.parent = lemonBagParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.BellPeppers)
            {
                c.transform.parent = bellPeppersParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Eggs)
            {
                c.transform.parent = eggsParent.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
            else if(c.miniCoolerItem == IMiniCoolerItem.MiniCoolerItem.Milk2)
            {
                c.transform.parent = milkParent2.transform;
                c.transform.localPosition = Vector3.zero;
                c.transform.localEulerAngles = Vector3.zero;
            }
        }

        // The cooler is hidden only after all its items have been moved out.
        miniCooler.gameObject.SetActive(false);
        MakeYogurtPickable();
    }

    /// <summary>
    /// Marks the fridge stocked and calls MikeExitsToilet without any placements; after this,
    /// FridgeClicked stops counting.
    /// </summary>
    public void ToiletFlush()
    {
        cabinGameManager.cabinHouseManager.fridgeStocked = true;
        cabinGameManager.cabinHouseManager.MikeExitsToilet();
    }
}
