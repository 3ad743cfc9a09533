/*
 * Controls Mike in the car: it accepts clicks on Mike, the radio and the bobble head, starts the
 * matching part of one Dialogue System conversation, and turns his head between the road and the
 * player. Each click goes through the game manager, which closes the phone, moves the camera and
 * hands back a callback into TriggerConversration or StartDialogueOnObject. Both of those write a
 * per-conversation index from mikeRoadTripConvoArray into a Lua variable and then start the shared
 * conversation. currentConvo names the conversation that ExitConversation will finish;
 * ExitConversation marks it complete and picks the next one. Clicks are ignored while
 * mikeinConversation is set or the half-second spam timer is still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.Animations.Rigging;
using UnityEngine.SceneManagement;

public class MikeInCar : MonoBehaviour, Iinteractable
{
    [SerializeField] RoadTripGameManager roadTripGameManager;
    [SerializeField] RoadTripUIManager roadTripUIManager;
    [SerializeField] RadioMikeCar roadMikeCar;
    [SerializeField] GameObject busTriggerGO, deerTriggerGO;

    /// <summary>
    /// Tells ExitConversation which conversation is ending. StartDialogueOnObject,
    /// SetSpecialSightingEventDialogueForObject and the final auto start set it, and
    /// ExitConversation advances it. Unless the inspector sets it, it starts as FirstConvo, the
    /// enum's zero value.
    /// </summary>
    public MikeRoadTripConvoEnum currentConvo;

    /// <summary>
    /// Maps each conversation to the number written into MikeRoadConversationIndex; GetConvoIndex
    /// returns the first entry whose tripConvo matches.
    /// </summary>
    [SerializeField] MikeRoadTripConvoClass[] mikeRoadTripConvoArray;
    const string mikeRoadTripConvoDataBase = "Mike Roadtrip Conversation";
    /// <summary>
    /// The conversation title is always the same, so this Lua variable's index is the only
    /// per-conversation value handed to the Dialogue System before StartConversation.
    /// </summary>
    const string mikeRoadTripIndexVariable = "MikeRoadConversationIndex";

    /// <summary>
    /// True from an accepted click until ExitConversation. It stays true across a MikeDialogueBreak
    /// pause, so Mike can't be clicked while a paused conversation waits to resume.
    /// </summary>
    public bool mikeinConversation = false;

    /// <summary>
    /// After any accepted click or ExitConversation, further clicks are ignored for this many
    /// seconds.
    /// </summary>
    const float spamControlTime = 0.5f;
    float spamTimer = 0f;

    #region Head Rig
    [SerializeField] Rig headRig;

    /// <summary>
    /// Seconds Mike keeps the rig at weight 0 before turning back to the player;
    /// lookAtPlayerDuration is the matching time at weight 1. With the defaults, a conversation
    /// cycles 2 seconds toward the player, then 4 toward the road, and each turn fades over 1
    /// second.
    /// </summary>
    [Range(0, 10)]
    [SerializeField] float lookAtRoadDuration = 4f;
    [Range(0, 10)]
    [SerializeField] float lookAtPlayerDuration = 2f;

    #endregion

    #region Conversations

    bool radioIsOn = false;

    float lookAtRoadTimer = 0f;
    float lookAtPlayerTimer = 0f;

    /// <summary>
    /// Completion flags read by TriggerConversration and ExitConversation. The deer paths set all
    /// earlier ones at once.
    /// </summary>
    [SerializeField] bool firstConvoComplete = false;
    [SerializeField] bool snowConvoComplete = false;
    [SerializeField] bool bobbleConvoComplete = false;
    [SerializeField] bool radioConvoComplete = false;
    public bool busConvoCompleted = false;
    public bool deerConvoCompleted = false;
    public bool finalConvoCompleted = false;

    /// <summary>
    /// Set by the game manager when the bus or deer is sighted; the deer sighting sets both.
    /// ExitConversation reads them to choose what follows a radio or bobble-head talk.
    /// </summary>
    public bool passedBus = false;
    public bool passedDeer = false;

    [Serializable]
    class MikeRoadTripConvoClass
    {
        public MikeRoadTripConvoEnum tripConvo;
        public int Index;
    }

    /// <summary>
    /// NoConvo is what ExitConversation leaves when no story conversation is due next.
    /// </summary>
    public enum MikeRoadTripConvoEnum
    {
        FirstConvo = 0,
        SnowConvo = 1,
        BobbleHeadConvo = 2,
        RadioConvo = 3,
        BusConvo = 4,
        DeerConvo = 5,
        FinalConvo = 6,
        NoConvo = 7
    }

    /// <summary>
    /// Pending resume from MikeDialogueBreak, kept so a sighting can cancel it before the paused
    /// conversation restarts.
    /// </summary>
    Coroutine mikeFirstConvoResume = null;
    #endregion

    private void Awake()
    {
        // Mike starts facing the road; the rig has no effect until MikeLookAtPlayer fades it in.
        headRig.weight = 0;
    }
    private void Update()
    {
        if (spamTimer > 0)
        {
            spamTimer -= Time.deltaTime;
        }

        // During a conversation the two timers hand off to each other. When one counts below zero
        // it is zeroed and the other look starts, which refills the other timer. Example:
        // MikeLookAtPlayer sets lookAtPlayerTimer to 2. About two seconds later it drops below
        // zero, so MikeLookAtRoad sets lookAtRoadTimer to 4 and fades the weight to 0; four
        // seconds after that, Mike looks at the player again. Only a value below zero triggers the
        // swap, so both timers at zero, as ExitConversation leaves them, do nothing.
        if (mikeinConversation)
        {
            if (lookAtRoadTimer > 0)
            {
                lookAtRoadTimer -= Time.deltaTime;
            }
            else if (lookAtRoadTimer < 0)
            {
                lookAtRoadTimer = 0;
                MikeLookAtPlayer();
            }

            if (lookAtPlayerTimer > 0f)
            {
                lookAtPlayerTimer -= Time.deltaTime;
                return;
            }
            else if (lookAtPlayerTimer < 0)
            {
                lookAtPlayerTimer = 0;
                MikeLookAtRoad();
            }

        }
    }

    /// <summary>
    /// Accepted only when no conversation is running and the spam timer has run out. The manager
    /// then turns the camera to Mike and starts whichever conversation currentConvo names.
    /// </summary>
    public void Clicked(Action removedFromHand = null)
    {
        if (mikeinConversation == false && spamTimer <= 0f)
        {
            spamTimer = spamControlTime;

            mikeinConversation = true;

            roadTripGameManager.TalkToMike();
        }
    }
    /// <summary>
    /// Called by the manager's auto-start timer. Unlike a click it doesn't wait for the spam timer,
    /// only for no conversation to be running, and it restarts that timer.
    /// </summary>
    public void ConvoAutoStart()
    {
        if (mikeinConversation == false)
        {
            spamTimer = spamControlTime;

            mikeinConversation = true;

            roadTripGameManager.TalkToMike();
        }
    }

    /// <summary>
    /// The radio works as a toggle. With it off, a click starts the radio conversation; with it on,
    /// a click only stops the music and starts no conversation. Both need no conversation running
    /// and the spam timer expired, but only the first restarts the timer.
    /// </summary>
    public void RadioClicked()
    {
        if (mikeinConversation == false && spamTimer <= 0f && radioIsOn == false)
        {
            spamTimer = spamControlTime;

            mikeinConversation = true;
            StartCoroutine(StartRadioConvo());
        }
        else if (mikeinConversation == false && spamTimer <= 0f && radioIsOn == true)
        {
            radioIsOn = false;
            roadMikeCar.StopRadio();
        }
    }
    /// <summary>
    /// Music plays one second before the manager turns the camera and starts RadioConvo. radioIsOn
    /// stays true afterwards, so the next accepted radio click stops the music.
    /// </summary>
    IEnumerator StartRadioConvo()
    {
        roadMikeCar.PlayRadio();
        radioIsOn = true;
        yield return new WaitForSeconds(1f);
        roadTripGameManager.RadioDialogue();
        yield return null;
    }

    /// <summary>
    /// Same gate as Clicked; the manager then starts BobbleHeadConvo through StartDialogueOnObject.
    /// </summary>
    public void BobbleHeadClicked()
    {
        if (mikeinConversation == false && spamTimer <= 0f)
        {
            spamTimer = spamControlTime;

            mikeinConversation = true;

            roadTripGameManager.BobbleHeadDialogue();
        }
    }

    /// <summary>
    /// Closes a paused phone, turns Mike's head, hides subtitles, stores the index and starts the
    /// shared conversation; currentConvo is not changed here. The bus and deer branches also
    /// deactivate their trigger objects (deer deactivates the bus trigger too) and mark earlier
    /// conversations complete. A First, Snow, Bus or Deer request that is already complete falls to
    /// the last branch and still starts with its own index.
    /// </summary>
    public void TriggerConversration(MikeRoadTripConvoEnum convoToStart)
    {
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        MikeLookAtPlayer();

        SubTextManager.GetInstance().HideSubText();

        if (convoToStart == MikeRoadTripConvoEnum.FirstConvo && firstConvoComplete == false)
        {
            DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convoToStart));

            mikeinConversation = true;
            DialogueManager.StartConversation(mikeRoadTripConvoDataBase);

            Debug.Log("Entered: first convo");
            return;
        }
        else if (convoToStart == MikeRoadTripConvoEnum.SnowConvo && snowConvoComplete == false)
        {
            DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convoToStart));

            mikeinConversation = true;
            DialogueManager.StartConversation(mikeRoadTripConvoDataBase);

            firstConvoComplete = true;
            Debug.Log("Entered: Snow Convo");
            return;
        }

        else if (convoToStart == MikeRoadTripConvoEnum.BusConvo && busConvoCompleted == false)
        {
            busTriggerGO.SetActive(false);

            DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convoToStart));

            mikeinConversation = true;
            DialogueManager.StartConversation(mikeRoadTripConvoDataBase);

            firstConvoComplete = true;
            Debug.Log("Entered: Bus Convo");
            return;
        }
        else if (convoToStart == MikeRoadTripConvoEnum.DeerConvo && deerConvoCompleted == false)
        {
            busTriggerGO.SetActive(false);
            deerTriggerGO.SetActive(false);

            DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convoToStart));

            mikeinConversation = true;
            DialogueManager.StartConversation(mikeRoadTripConvoDataBase);

            firstConvoComplete = true;
            snowConvoComplete = true;
            radioConvoComplete = true;
            bobbleConvoComplete = true;
            busConvoCompleted = true;

            Debug.Log("Entered: Deer Convo");
            return;
        }

        else
        {
            DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convoToStart));

            mikeinConversation = true;
            DialogueManager.StartConversation(mikeRoadTripConvoDataBase);

            Debug.Log("Entered: Convo enum: " + convoToStart.ToString());
        }
    }
    /// <summary>
    /// Linear search, so if an enum appears twice the first entry wins. With no entry it logs an
    /// error and returns 0, which is then written to the Lua variable like any other index.
    /// </summary>
    private int GetConvoIndex(MikeRoadTripConvoEnum convoToStart)
    {
        for (int i = 0; i < mikeRoadTripConvoArray.Length; i++)
        {
            if (mikeRoadTripConvoArray[i].tripConvo == convoToStart)
            {
                return mikeRoadTripConvoArray[i].Index;
            }
        }

        Debug.LogError("Do not have index for the convo " + convoToStart.ToString());

        return 0;
    }
    /// <summary>
    /// Used for the radio and bobble head. Unlike TriggerConversration it records convo in
    /// currentConvo, so ExitConversation later runs the radio/bobble branch that picks the next
    /// story conversation.
    /// </summary>
    public void StartDialogueOnObject(MikeRoadTripConvoEnum convo)
    {
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        mikeinConversation = true;
        MikeLookAtPlayer();

        currentConvo = convo;

        DialogueLua.SetVariable(mikeRoadTripIndexVariable, GetConvoIndex(convo));
        DialogueManager.StartConversation(mikeRoadTripConvoDataBase);
    }
    /// <summary>
    /// Called back from the manager's sighting handler. Stopping a pending resume first keeps a
    /// paused FirstConvo or FinalConvo from restarting over the sighting. Stopping any running
    /// conversation and setting currentConvo makes the sighting conversation, which the manager
    /// starts five seconds later, the one ExitConversation finishes.
    /// </summary>
    public void SetSpecialSightingEventDialogueForObject(MikeRoadTripConvoEnum convoObject)
    {
        if (mikeFirstConvoResume != null)
        {
            StopCoroutine(mikeFirstConvoResume);
        }
        if (mikeinConversation)
        {
            DialogueManager.StopConversation();
        }

        currentConvo = convoObject;
    }
    /// <summary>
    /// Fades the head rig to 0 over one second and stops the look cycle, marks currentConvo
    /// complete, chooses the next conversation, and restarts the spam timer. Every branch except
    /// radio/bobble calls convoOver, which the manager uses to stop re-arming its auto start.
    /// </summary>
    public void ExitConversation(Action convoOver)
    {
        StartCoroutine(_UpdateHeadRig(headRig, 0, 1));
        lookAtPlayerTimer = lookAtRoadTimer = 0;

        if (currentConvo == MikeRoadTripConvoEnum.FirstConvo)
        {
            firstConvoComplete = true;
            convoOver();

            currentConvo = MikeRoadTripConvoEnum.SnowConvo;
            Debug.Log("Exited + First convo");
        }
        else if (currentConvo == MikeRoadTripConvoEnum.SnowConvo)
        {
            snowConvoComplete = true;
            convoOver();

            currentConvo = MikeRoadTripConvoEnum.NoConvo;
            Debug.Log("Exited + Snow convo");
        }
        else if (currentConvo == MikeRoadTripConvoEnum.FinalConvo)
        {
            finalConvoCompleted = true;

            currentConvo = MikeRoadTripConvoEnum.NoConvo;
            convoOver();

            Debug.Log("Exited + FINAL convo");

        }
        else if (currentConvo == MikeRoadTripConvoEnum.DeerConvo)
        {
            deerConvoCompleted = true;

            firstConvoComplete = true;
            snowConvoComplete = true;
            radioConvoComplete = true;
            bobbleConvoComplete = true;
            busConvoCompleted = true;

            roadTripGameManager.ToggleClickablesInteraction(false);
            convoOver();
            Debug.Log("Exited + Deer convo");

            // After the deer talk, the final conversation is queued and forced to start 20 seconds
            // later unless it has begun or finished by then.
            currentConvo = MikeRoadTripConvoEnum.FinalConvo;

            StartCoroutine(AutoStartConversationAfterSeconds(MikeRoadTripConvoEnum.FinalConvo, 20));
        }
        else if (currentConvo == MikeRoadTripConvoEnum.BusConvo)
        {
            busConvoCompleted = true;

            firstConvoComplete = true;
            convoOver();

            currentConvo = MikeRoadTripConvoEnum.NoConvo;

            Debug.Log("Exited + Bus convo");
        }
        else if (currentConvo == MikeRoadTripConvoEnum.RadioConvo || currentConvo == MikeRoadTripConvoEnum.BobbleHeadConvo)
        {
            // Three checks run in order, and a later match overrides an earlier one. First not
            // done gives FirstConvo; first and snow done gives NoConvo; first done, snow not done
            // and neither sighting passed gives SnowConvo. If first is done, snow is not, and a
            // sighting has passed, none match and currentConvo keeps the radio or bobble value.
            if (firstConvoComplete == true && passedBus == false && passedDeer == false && snowConvoComplete == false)
            {
                currentConvo = MikeRoadTripConvoEnum.SnowConvo;

                Debug.Log("Exited + interactable convo and Next will be snow convo");
            }

            if (firstConvoComplete == true && snowConvoComplete == true)
            {
                currentConvo = MikeRoadTripConvoEnum.NoConvo;
                Debug.Log("Exited + interactable convo");
            }

            if (firstConvoComplete == false)
            {
                currentConvo = MikeRoadTripConvoEnum.FirstConvo;
                Debug.Log("Exited + interactable convo and Next will be FIRST convo");
            }
        }

        // Clicks arriving within half a second of the exit are ignored.
        spamTimer = spamControlTime;
        mikeinConversation = false;
    }
    /// <summary>
    /// Skips when a conversation is running or the final one is done. Otherwise it closes a paused
    /// phone, queues FinalConvo and goes through Clicked, so a spam timer that is still running
    /// would also block it.
    /// </summary>
    IEnumerator AutoStartConversationAfterSeconds(MikeRoadTripConvoEnum convo, float afterSeconds)
    {
        yield return new WaitForSeconds(afterSeconds);

        if (mikeinConversation && convo == MikeRoadTripConvoEnum.FinalConvo)
        {
            yield break;
        }
        else if (finalConvoCompleted)
        {
            yield break;
        }
        else
        {
            if (roadTripUIManager.phoneUI.isPaused)
            {
                roadTripUIManager.phoneUI.ClosePhone();
            }

            currentConvo = MikeRoadTripConvoEnum.FinalConvo;
            Clicked();
        }
    }
    /// <summary>
    /// Stops the current conversation and restarts it after pauseTime seconds at entry
    /// dialogueResumePoint. mikeinConversation stays set, so Mike can't be clicked during the
    /// break.
    /// </summary>
    public void MikeDialogueBreak(float pauseTime, int dialogueResumePoint)
    {
        DialogueManager.StopConversation();
        mikeFirstConvoResume = StartCoroutine(PauseRoutine(pauseTime, dialogueResumePoint));

    }
    private void ResumeDialogue(int dialogueResumePoint)
    {
        if (roadTripUIManager.phoneUI.isPaused)
        {
            roadTripUIManager.phoneUI.ClosePhone();
        }

        roadTripGameManager.MikeTalksToYou();
        // This overload starts at the given dialogue entry ID instead of the conversation's start,
        // with Mike's transform as both actor and conversant.
        DialogueManager.StartConversation(mikeRoadTripConvoDataBase, this.transform, this.transform, dialogueResumePoint);
    }
    IEnumerator PauseRoutine(float pauseTime, int dialogueResumePoint)
    {
        yield return new WaitForSeconds(pauseTime);
        ResumeDialogue(dialogueResumePoint);
        // Cleared after resuming, so the field only holds a break that is still pending.
        mikeFirstConvoResume = null;
        yield return null;
    }
    
    /// <summary>
    /// Also arms the player timer, which Update counts down before calling MikeLookAtRoad.
    /// </summary>
    public void MikeLookAtPlayer()
    {
        lookAtPlayerTimer = lookAtPlayerDuration;
        StartCoroutine(_UpdateHeadRig(headRig, 1, 1));
    }

    public void MikeLookAtRoad()
    {
        lookAtRoadTimer = lookAtRoadDuration;
        StartCoroutine(_UpdateHeadRig(headRig, 0, 1));
    }

    /// <summary>
    /// Fades the rig weight from its current value to weight over duration seconds. Example: from 0
    /// to 1 over 1 second with 0.25-second frames gives 0.25, 0.5, 0.75, then 1. Starting from the
    /// current weight lets a turn begun mid-fade continue without a jump.
    /// </summary>
    IEnumerator _UpdateHeadRig(Rig head, float weight, float duration)
    {
        float timer = 0;
        float initialWeight = head.weight;

        while (timer < duration)
        {
            timer += Time.deltaTime;

            // timer / duration passes 1 on the last frame, but Lerp clamps, and the weight is set
            // exactly afterwards anyway.
            float newWeight = Mathf.Lerp(initialWeight, weight, timer / duration);

            head.weight = newWeight;
            yield return null;
        }

        head.weight = weight;
    }

    /// <summary>
    /// Explicit interface member returning this component's GameObject.
    /// </summary>
    GameObject Iinteractable.gameObject => gameObject;
}
