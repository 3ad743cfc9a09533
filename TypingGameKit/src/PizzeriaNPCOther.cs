using UnityEngine;

using UnityEngine.Animations.Rigging;

/// <summary>
/// Companion diner. Clicks are forwarded to mainNPC, so either diner opens the same talk.
/// </summary>
public class PizzeriaNPCOther : MonoBehaviour, Iinteractable
{
    public PizzeriaNPC mainNPC;
    private Animator animator;

    [SerializeField]
    private Rig headRigPlayer;

    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;
    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;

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
        CoroutineRunner coroutineRunner = gameObject.AddComponent<CoroutineRunner>();
        idleMovement.coroutineHandler = coroutineRunner;
        animator = GetComponent<Animator>();

        // At least one eating clip is needed; the first one plays right away.
        clipsCount = eatingSounds.Length;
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
        mainNPC.TriggerOrderConversation();
    }

    /// <summary>
    /// Called from PizzeriaNPC.ExitConversation, which restores the player and camera itself. This
    /// only resets this diner and its sound.
    /// </summary>
    public void ExitConversation()
    {
        animator.speed = 1f;
        idleMovement.LookReset();
        inConversation = false;
        if (eatingAudioSource != null) eatingAudioSource.Play();
        pizzerriaUIManager.EnableControlTextAndItemUse();
    }

    /// <summary>
    /// Up to three redraws to avoid the last clip. Each redraw is stored as previous, so a repeat
    /// can still occur.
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

    GameObject Iinteractable.gameObject
    {
        get { return base.gameObject; }
    }
}
