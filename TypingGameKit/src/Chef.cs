/*
 * Runs a clickable character's part of the pizzeria dialogue. Once an order exists, a click calls
 * TriggerConversation, which picks a conversation entry from convoState through a Lua variable,
 * locks player movement and controls, and turns the head toward the player.
 * ExitConversationStanding returns movement and controls and relaxes both head rigs.
 */
using PixelCrushers.DialogueSystem;
using UnityEngine;
using TMPro;
using UnityEngine.Animations.Rigging;

public class Chef : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// Tracks dialogue progress. ChangeStateToOrderTaken is the only shown setter, and it sets
    /// JustOrdered.
    /// </summary>
    public enum ConvoState
    {
        NotOrdered,
        JustOrdered,
        PizzaServed,
        PizzaEaten,
    }

    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;
    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;

    [SerializeField]
    private Rig mikeRig;
    [SerializeField]
    private Rig playerRig;

    [SerializeField]
    private Animator animator;

    public bool inConversation;

    public ConvoState convoState;

    /// <summary>
    /// Each Look method blends the two head rigs in opposite directions, so the head follows one
    /// target at a time.
    /// </summary>
    public void LookAtMike()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(mikeRig ,1.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(playerRig ,0.0f, 0.5f));
    }

    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(playerRig ,1.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(mikeRig ,0.0f, 0.5f));
    }

    public void LookReset()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(playerRig ,0.0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(mikeRig ,0.0f, 0.5f));
    }

    public void CashAnimation()
    {
        animator.SetTrigger("Cash");
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        // Clicks are ignored in NotOrdered, so no conversation can start before an order.
        if (convoState != ConvoState.NotOrdered)
        {
            TriggerConversation();
        }
    }

    public void TriggerConversation()
    {
        // Each later state sets PizzeriaCivilianConversation to its own value (6, 7 or 8) before
        // starting the same conversation. In NotOrdered no conversation starts, but the player and
        // UI setup below still runs.
        if (convoState == ConvoState.JustOrdered)
        {
            DialogueLua.SetVariable("PizzeriaCivilianConversation", 6);
            DialogueManager.StartConversation("Pizzeria Civilian");
        }
        else if (convoState == ConvoState.PizzaServed)
        {
            DialogueLua.SetVariable("PizzeriaCivilianConversation", 7);
            DialogueManager.StartConversation("Pizzeria Civilian");
        }
        else if (convoState == ConvoState.PizzaEaten)
        {
            DialogueLua.SetVariable("PizzeriaCivilianConversation", 8);
            DialogueManager.StartConversation("Pizzeria Civilian");
        }
        LookAtPlayer();
        pizzeriaPlayerController.StartTalking();
        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        pizzerriaUIManager.inCoversation = true;
        pizzeriaPlayerController.LookHereCashier();
        pizzeriaPlayerController.firstPersonController.enabled = false;

        inConversation = true;
    }

    /// <summary>
    /// Restores movement and controls and releases both head rigs. Unlike Hobo's version, it leaves
    /// dialogueCamera and inCoversation as they are.
    /// </summary>
    public void ExitConversationStanding()
    {
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();
        LookReset();

        inConversation = false;
    }

    public void ChangeStateToOrderTaken()
    {
        convoState = ConvoState.JustOrdered;
    }
    GameObject Iinteractable.gameObject => this.gameObject;
}
