/*
 * A pizza box that the player picks up from the table and eats from. Clicking it while onTable
 * hands it to the player controller and starts Mike's cashier conversation. It also marks the
 * pizza as taken in the game manager. SetSlice shows one slice variant per slot, chosen from
 * dialogue variables. Each Eat call counts a slice after a delay and uses the running count to
 * pick the conversation or game step that follows.
 */
using Pathfinding;
using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PizzaBox : Holdable, Iinteractable
{
    [SerializeField] PizzeriaGameManager pizzeriaGameManager;
    [SerializeField] PizzeriaPlayerController pizzeriaPlayerController;
    [SerializeField] Vector3 holdingPosition;
    [SerializeField] Vector3 holdingRotation;
    [SerializeField] Vector3 holdingScale;
    public GameObject[] slice1;
    public GameObject[] slice2;
    public GameObject[] slice3;
    public bool isChewing = false;
    public bool onTable = false;
    public int slicesEaten = 0;
    public MikePizzeria mike;
    public AudioSource eatingPizzaAS;
    public ConsumeSlider consumeSlider;
    /// <summary>
    /// Static, so a single crust flag is shared by every PizzaBox instance.
    /// </summary>
    public static bool crustEaten = false;
    public bool crustConversationDone = false;
    [Header("For sitting soft lock fix")]
    public bool disablePlayerChairOnClick = false;
    [SerializeField] PizzeriaChair pizzeriaChair;

    private void Start()
    {
        source = GetComponent<AudioSource>();
        source.playOnAwake = false;
        source.loop = false;
        source.volume = 1f;
        source.spatialBlend = 1f;
        rBody = GetComponent<Rigidbody>();
        rBody.isKinematic = true;

        playerController = PlayerController.GetInstance();
    }

    public void DisablePlayerChairOnClick(bool isTrue)
    {
        disablePlayerChairOnClick = isTrue;
    }
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // This is one-shot: the flag is cleared after the chair is disabled, so later clicks leave
        // the chair alone until DisablePlayerChairOnClick(true) is called again.
        if (disablePlayerChairOnClick)
        {
            pizzeriaChair.DisableChairUse();  
            Debug.Log("DISABLED USE");
            disablePlayerChairOnClick = false;
        }
        Debug.Log("box Clicked");
        // Only a box still on the table reacts, and onTable is cleared first so that any later
        // click skips the pickup.
        if (onTable)
        {
            onTable = false;
            if (playerController == null)
            {
                playerController = PlayerController.GetInstance();
            }
            playerController.HoldObject(this);
            StartCoroutine((playerController as PizzeriaPlayerController).mike.TriggerCashierPizzaBoxConvo());
            pizzeriaGameManager.playerGotPizza = true;
            if (pizzeriaGameManager.mikePizzeria.eatingPizza)
            {
                mike.SetLayer(1); //Setting mike to talklayer
            }
        }
    }

    public override void SetForUse()
    {
        base.SetForUse();
        gameObject.transform.parent = null;
        gameObject.SetActive(false);
    }

    public override void GoToPosition(Transform parentTransform)
    {
        // The holding offsets are applied after the base call, so they are local to the parent it
        // sets and override any pose it leaves.
        base.GoToPosition(parentTransform);
        transform.localPosition = holdingPosition;
        transform.localRotation = Quaternion.Euler(holdingRotation);
        transform.localScale = holdingScale;
    }

    GameObject Iinteractable.gameObject => gameObject; //Added because override method of interface can not contain any monobehavior methods nor variables

    public void SetSlice()
    {
        // Dialogue values count from 1, so a value of 1 activates element 0 of the matching slice
        // array.
        int variableOfDS1 = DialogueLua.GetVariable("PizzaSlice1").asInt - 1;
        int variableOfDS2 = DialogueLua.GetVariable("PizzaSlice2").asInt - 1;
        int variableOfDS3 = DialogueLua.GetVariable("PizzaSlice3").asInt - 1;
        slice1[variableOfDS1].SetActive(true);
        slice2[variableOfDS2].SetActive(true);
        slice3[variableOfDS3].SetActive(true);
    }

    public void Eat(PizzaSlice slice)
    {
        StartCoroutine(FinishEatingSlice(slice));
    }

    private IEnumerator FinishEatingSlice(PizzaSlice slice)
    {
        yield return new WaitForSeconds(0.7f);
        // The count rises only after 0.7 s, and then at most one branch runs, checked in order.
        // Slices 1 and 4 fire fixed events. The crust talk can run on any other count except 9
        // once all its conditions hold, and slice 9 ends the meal. For example, finishing slice 3
        // with crustEaten set, slice.next null and no one talking starts Mike's conversation 4.
        slicesEaten++;
        if (slicesEaten == 1)
        {
            mike.PlayerTalkToMikeSitting(3);
        }
        else if (slicesEaten == 4)
        {
            PizzaSlice.isChewing = false;
            pizzeriaGameManager.hiker.GoToPlayer();
        }
        else if (crustEaten && slice.next == null && !crustConversationDone && !pizzeriaGameManager.hiker.inConversation && mike.state != MikePizzeria.State.InConversation && slicesEaten != 9) // To avoid both events occuring at once, this should entirely handle what the game prioritises in terms of dialogues so that nothing gets skipped
        {
            crustConversationDone = true;
            mike.PlayerTalkToMikeSitting(4);
        }
        else if (slicesEaten == 9)
        {
            pizzeriaGameManager.TriggerNoraLastText();
            pizzeriaGameManager.AllowBurpAndGetUp();
            pizzeriaPlayerController.fovZoomPizzeria.enabled = false;
        }
        else
        {
            PizzaSlice.isChewing = false;
        }
        // PizzaSlice.isChewing is cleared only in the fourth-slice and fallback branches, while
        // this box's isChewing is cleared after every branch.
        isChewing = false;
    }
}
