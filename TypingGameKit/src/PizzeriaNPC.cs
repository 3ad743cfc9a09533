using PixelCrushers.DialogueSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.Animations.Rigging;
/// <summary>
/// Seated diner that eats with sounds and opens its scripted talk when clicked. An optional
/// companion, pizzeriaNPCOther, joins the head turns and the exit.
/// </summary>
public class PizzeriaNPC : MonoBehaviour, Iinteractable
{
    private Animator animator;
    /// <summary>
    /// Written to the dialogue index variable to select this diner's talk inside the shared
    /// "Pizzeria Civilian" database.
    /// </summary>
    public int conversationaNumber;
    private bool conversationDone;


    [SerializeField]
    private Rig headRigPlayer;
    [SerializeField]
    private Rig headRigOther;
    [SerializeField]
    private Rig headRigOther2;
    [SerializeField]
    private Rig headRigOther3;

    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;
    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;

    public Transform playerLookHere;

    public PizzeriaNPCOther pizzeriaNPCOther;

    public IdleMovement idleMovement;

    [Header("Eating Sounds")]
    public AudioSource eatingAudioSource;
    public AudioClip[] eatingSounds;
    private int previousIndex = -1;
    private int eatingClipIndex;
    private int clipsCount;
    private bool inConversation;
    private void Start()
    {
        // idleMovement runs its coroutines on a runner added to this object.
        CoroutineRunner coroutineRunner = gameObject.AddComponent<CoroutineRunner>();
        idleMovement.coroutineHandler = coroutineRunner;
        animator = GetComponent<Animator>();

        clipsCount = eatingSounds.Length;
        // Eating starts at once; eatingSounds needs at least one clip.
        if (eatingAudioSource != null) PlayRandomEatingSound();
    }
    private void Update()
    {
        if (idleMovement.applyHeadMovement)
        {
            idleMovement.ApplyIdleMovement();
        }
        HandleEatingSounds();
    }

    /// <summary>
    /// Without a source there are no sounds. Otherwise a new clip starts whenever the last ends,
    /// except during a talk.
    /// </summary>
    private void HandleEatingSounds()
    {
        if (eatingAudioSource == null)
        {
            return;
        }
        if (!eatingAudioSource.isPlaying && !inConversation)
        {
            PlayRandomEatingSound();
        }
    }

    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        TriggerOrderConversation();
    }

    /// <summary>
    /// Runs only while conversationDone is false. The animator is frozen for the talk, and
    /// ExitConversation undoes each step here.
    /// </summary>
    public void TriggerOrderConversation()
    {
        if (!conversationDone)
        {
            if (eatingAudioSource != null) eatingAudioSource.Stop();
            inConversation = true;

            DialogueLua.SetVariable("PizzeriaCivilianConversation", conversationaNumber);

            DialogueManager.StartConversation("Pizzeria Civilian");

            idleMovement.LookAtPlayer();
            pizzeriaPlayerController.StartTalking();

            pizzerriaUIManager.dialogueCamera.SetActive(true);
            pizzerriaUIManager.inCoversation = true;

            pizzerriaUIManager.DisableControlTextAndItemUse(true);

            pizzeriaPlayerController.lookHere = playerLookHere;
            pizzeriaPlayerController.firstPersonController.enabled = false;

            animator.speed = 0f;

            if (pizzeriaNPCOther != null)
            {
                pizzeriaNPCOther.idleMovement.LookAtPlayer();
            }

            pizzeriaPlayerController.currentPizzeriaNPC = this;
        }
    }

    public void ExitConversation()
    {
        animator.speed = 1f;
        idleMovement.LookReset();
        pizzeriaPlayerController.firstPersonController.enabled = true;
        pizzeriaPlayerController.EndTalking();

        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzerriaUIManager.inCoversation = false;

        if (pizzeriaNPCOther != null)
        {
            pizzeriaNPCOther.ExitConversation();
        }

        inConversation = false;
        if (eatingAudioSource != null) eatingAudioSource.Play();

        // Counts toward the achievement once per diner; later talks with the same diner add
        // nothing. With no achievement set, the talk is still marked as counted.
        if (!firstTimeConvoExited)
        {
            firstTimeConvoExited = true;
            if(talkativeAchievement != null)
            {
                talkativeAchievement.IncreaseConvoCount();
            }
        }
    }

    public void LookAtOther()
    {
        
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
    }
    public void LookBackAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 0f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
    }
    /// <summary>
    /// Stopping coroutines first cancels a pending LookAwayAndDownRoutine so its delayed second
    /// half cannot override this pose. This uses headRigOther, not headRigPlayer.
    /// </summary>
    public void LookAtPlayerSitting()
    {
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 0, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther3, 0, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end

    }
    public void LookAwayAndDown()
    {
        StopAllCoroutines();
        StartCoroutine(LookAwayAndDownRoutine());
    }
    /// <summary>
    /// Two-step glance: a 0.25 s blend to headRigOther2, then after 1 s a 0.5 s blend from
    /// headRigOther2 to headRigOther3.
    /// </summary>
    IEnumerator LookAwayAndDownRoutine()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 0f, 0.25f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 1f, 0.25f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        yield return new WaitForSeconds(1f);
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 0, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther3, 1f, 0.5f)); // not enough time to wait 1 frame, smooth these transitions between the animation end
    }
    GameObject Iinteractable.gameObject
    {
        get { return base.gameObject; }
    }


    /// <summary>
    /// Up to three redraws to avoid the last clip. Each redraw is stored as previous, so a repeat
    /// remains possible.
    /// </summary>
    public void PlayRandomEatingSound()
    {
        // Generate a new random index
        eatingClipIndex = UnityEngine.Random.Range(0, clipsCount);

        // Check if the new index is different from the previous one
        for (int i = 0; i < 3; i++) // Loop up to 3 times to get a different index
        {
            if (eatingClipIndex != previousIndex)
            {
                previousIndex = eatingClipIndex; // Update the previous index
                break; // Exit the loop once a different index is found
            }
            // If the index is the same as the previous one, generate a new one
            eatingClipIndex = UnityEngine.Random.Range(0, clipsCount);
            previousIndex = eatingClipIndex;
        }

        if (eatingClipIndex >= clipsCount)
        {
            eatingClipIndex = 0;
        }

        // Play the selected clip
        eatingAudioSource.PlayOneShot(eatingSounds[eatingClipIndex]);
    }

    [Header("Handle Steam Achievement")]
    [SerializeField]
    private TalkativeAchievement talkativeAchievement;

    private bool firstTimeConvoExited;
}
