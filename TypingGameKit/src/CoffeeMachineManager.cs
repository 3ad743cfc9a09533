/*
 * Runs a coffee machine as a click-driven state machine. Clicked looks at the player's held item
 * and either shows a localized hint or passes the item to ProcessCoffeeSequence, which advances
 * coffeeMachineState while setting Animator bools, playing one-shot sounds and setting the
 * isWaterAdded, isPodAdded and isCupPlaced flags. Filling water and brewing run as coroutines.
 * FillWater blocks input through canInput during a screen fade, and MakeCoffee keeps brewingCoffee
 * true for ten seconds while the panel glows and the cup collects coffee. Every case of the
 * sequence switch arms a half-second cooldown, and Update clears it. Once the state reaches
 * CoffeeReady, clicks only show hints.
 */
using UnityEngine;
using System.Collections;

public class CoffeeMachineManager : MonoBehaviour, Iinteractable
{
    /// <summary>
    /// waterFlapClose is played twice: in FillWater's closing callback, and again by
    /// PlaySoundAfterFlapClosed once the close animation has played through.
    /// </summary>
    [Header("Coffee machine Sounds")]
    [SerializeField] AudioClip podOpen;
    [SerializeField] AudioClip podClose;
    [SerializeField] AudioClip waterFlapOpen;
    [SerializeField] AudioClip waterFlapClose;
    [SerializeField] AudioClip pourCoffeeIntoMachine;
    [SerializeField] AudioClip coffeePouringSound;
    [Space(10)]
    [SerializeField] private Animator coffeeAnimator;
    /// <summary>
    /// The current step of the sequence. Start sets it to AllFlapsClosed; after that it changes
    /// only in ProcessCoffeeSequence, FillWater, MakeCoffee and the brew callbacks.
    /// </summary>
    private CoffeeMachineState coffeeMachineState;
    #region animator property
    /// <summary>
    /// Bool parameter names on coffeeAnimator's controller, which ProcessCoffeeSequence and
    /// FillWater toggle to open and close the pod and water flaps; each must match a parameter in
    /// that controller.
    /// </summary>
    const string openPod = "OpenPod";
    const string addWater = "AddWater";
    const string waterAdded = "WaterAdded";
    const string podAdded = "PodAdded";
    #endregion
    #region animator property Hash
    /// <summary>
    /// This is the hash of the same "OpenPod" parameter, so SetBool and GetBool with this int read
    /// and write the same bool as calls that use the openPod string.
    /// </summary>
    int openPodHash = Animator.StringToHash(openPod);
    #endregion
    #region edited properties
    /// <summary>
    /// Supplies the fade coroutine that FillWater waits on; it is never looked up at runtime, so it
    /// must be assigned in the inspector.
    /// </summary>
    [SerializeField] GameManager gameManager;
    public OfficeLayoutUIManager officeLayoutUIManager;
    /// <summary>
    /// If left unassigned, this is filled from PlayerController.GetInstance on the first click.
    /// </summary>
    [SerializeField] private PlayerController playerController;
    /// <summary>
    /// Anchors that an inserted pod and cup are moved to through GoToPosition.
    /// </summary>
    [SerializeField] private Transform coffeePodPosition;
    [SerializeField] private Transform coffeeCupPosition;
    /// <summary>
    /// These two textures are swapped into the panel material's _EmissionMap: onTexture when a brew
    /// starts and offTexture when it ends.
    /// </summary>
    [SerializeField] private Texture onTexture;
    [SerializeField] private Texture offTexture;
    [SerializeField] private MeshRenderer panelMeshRenderer;
    #endregion
    /// <summary>
    /// Fetched in Start, so this GameObject needs an AudioSource; every machine sound is played as
    /// a one-shot on it.
    /// </summary>
    private AudioSource machineAudioSource;
    /// <summary>
    /// Lookup table for ShowSubText; the first entry that matches wins, so the order of entries
    /// matters.
    /// </summary>
    [SerializeField] private CoffeeMachineSub[] coffeeMachineSubs;
    /// <summary>
    /// OpenPod and AddWater mark which flap the sequence is working on. WaterAdded means water is
    /// in. PouringCoffee is entered only once pod, water and cup are all in, and the next click
    /// then brews.
    /// </summary>
    public enum CoffeeMachineState
    {
        AllFlapsClosed, OpenPod, AddWater, WaterAdded, PodAdded, PouringCoffee, CoffeeReady
    }

    /// <summary>
    /// Seconds that MakeCoffee waits before it finishes a brew.
    /// </summary>
    private const float coffeeMakingTime = 10;

    public CoffeeMachineState GetCoffeeMachineState()
    {
        return coffeeMachineState;
    }
    /// <summary>
    /// True from the moment a brew starts until MakeCoffee ends it; Clicked ignores every click
    /// while it is set.
    /// </summary>
    private bool brewingCoffee;
    /// <summary>
    /// The cup placed under the spout in the WaterAdded step. It is passed to MakeCoffee, and
    /// Clicked reads its coffeeItem in CoffeeReady to choose between the lid hint and the ready
    /// hint.
    /// </summary>
    public CoffeeCup coffeeCup;



    /// <summary>
    /// FillWater clears this for the length of its fade and sets it again in its second callback;
    /// Clicked returns at once while it is false.
    /// </summary>
    private bool canInput = true;
    void Start()
    {
        // Sets the source up for 3D one-shots: no autoplay, no looping, full volume, and
        // spatialBlend 1 so sounds pan and fade with distance.
        machineAudioSource = GetComponent<AudioSource>();
        machineAudioSource.playOnAwake = false;
        machineAudioSource.loop = false;
        machineAudioSource.volume = 1;
        machineAudioSource.spatialBlend = 1;
        // The pour particles start stopped and play only while a brew runs.
        coffeePourPS.Stop();
        coffeeMachineState = CoffeeMachineState.AllFlapsClosed;
    }
    #region interactiable

    /// <summary>
    /// The order of checks matters: first the brew and input locks, then the finished state, then
    /// empty-handed clicks, then creamer, tea and lid items. Anything else goes to
    /// ProcessCoffeeSequence. A held item is expected to carry an ICoffeeSequenceItem component,
    /// because its coffeeItem is read directly.
    /// </summary>
    public void Clicked(System.Action removedFromHand)
    {
        if (brewingCoffee || !canInput) return;
        if (playerController == null)
        {
            playerController = PlayerController.GetInstance();
        }
        var heldItem = playerController.GetHoldingObject();
        // In CoffeeReady no further step runs. A placed cup without a lid gets the PutLid hint; a
        // lidded cup, or no cup, gets CoffeeReady.
        if (coffeeMachineState == CoffeeMachineState.CoffeeReady)
        {
            if (coffeeCup != null && coffeeCup.coffeeItem != ICoffeeSequenceItem.CoffeeItem.HasLid)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "PutLid"));

            }
            else
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CoffeeReady"));
            }
            return;
        }
        // With an empty hand, if water and pod are in but there is no cup, NeedCup is shown
        // directly. Otherwise the condition hints run, and that call starts the brew when a cup is
        // placed and the state is PouringCoffee.
        if (heldItem == null)
        {
            if (isWaterAdded && isPodAdded && !isCupPlaced)
            {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCup"));
                return;
            }
            HandleClickBasedOnCondition();
            return;
        }
        // Creamer never goes into the machine; it only produces a hint.
        if (heldItem.GetComponent<ICoffeeSequenceItem>().coffeeItem == ICoffeeSequenceItem.CoffeeItem.IsCreamer)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CreamerCoffeeMachine"));
            return;
        }
        // Tea and lid items show the condition hint, then still fall through to
        // ProcessCoffeeSequence below unless that click already started a brew.
        if (heldItem.GetComponent<ICoffeeSequenceItem>().coffeeItem == ICoffeeSequenceItem.CoffeeItem.IsTea ||
        heldItem.GetComponent<ICoffeeSequenceItem>().coffeeItem == ICoffeeSequenceItem.CoffeeItem.IsLid)
        {
            HandleClickBasedOnCondition();
            if (brewingCoffee) return;
        }
        // The lambda uses ?. so a null removedFromHand is tolerated.
        ProcessCoffeeSequence(heldItem.GetComponent<ICoffeeSequenceItem>().coffeeItem, heldItem, () => removedFromHand?.Invoke());
    }

    GameObject Iinteractable.gameObject => base.gameObject;
    #endregion
    /// <summary>
    /// Checks pod, then water, then cup, and shows the hint for the first piece that is missing.
    /// For example, pod in, water out and no cup gives NeededWater. With all three in, it brews
    /// only when the state is PouringCoffee; in any other state it does nothing.
    /// </summary>
    private void HandleClickBasedOnCondition()
    {
        if (!isWaterAdded && !isPodAdded)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "randomCoffeeSub"));
            return;
        }
        if (!isPodAdded)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededCoffeePod"));
            return;
        }
        if (!isWaterAdded)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededWater"));
            return;
        }
        if (!isCupPlaced)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCup"));
            return;

        }
        // Starts the same brew as the PouringCoffee case: brewingCoffee locks input, the pour
        // effect runs, and the callback hides the particle object once MakeCoffee ends.
        if (isCupPlaced && coffeeMachineState == CoffeeMachineState.PouringCoffee)
        {
            brewingCoffee = true;
            coffeePourParticle.SetActive(true);
            coffeePourPS.Play();
            StartCoroutine(MakeCoffee(coffeeCup, () =>
            {
                coffeePourParticle.SetActive(false);
                coffeeMachineState = CoffeeMachineState.CoffeeReady;
            }));
            return;
        }
    }
    /// <summary>
    /// Returns true only when layer 0's current state has this name and normalizedTime has reached
    /// 1, meaning the state has played through at least once. For example, at 0.6 it returns false
    /// and at 1.0 it returns true.
    /// </summary>
    private bool IsAnimationStatePlaying(string stateName)
    {
        int layerIndex = 0;
        AnimatorStateInfo stateInfo = coffeeAnimator.GetCurrentAnimatorStateInfo(layerIndex);
        return stateInfo.IsName(stateName) && stateInfo.normalizedTime >= 1.0f;
    }
    /// <summary>
    /// Length of the cooldown, in seconds, that throttles sequence steps.
    /// </summary>
    private const float coffeePodSpamTime = 0.5f;
    /// <summary>
    /// The remaining cooldown; it counts down only while startPodSpamTimer is set.
    /// </summary>
    [SerializeField] private float currentSpamTimer;
    /// <summary>
    /// Armed by every case of ProcessCoffeeSequence; while it is true, those cases return without
    /// doing anything.
    /// </summary>
    [SerializeField] bool startPodSpamTimer = false;
    /// <summary>
    /// Each frame the cooldown counts down; once it reaches zero or below, the flag clears and the
    /// timer reloads to 0.5. For example, armed at 60 fps, about 30 frames pass before the next
    /// step is accepted. While idle, the timer stays at a full 0.5.
    /// </summary>
    private void Update()
    {
        if (startPodSpamTimer && currentSpamTimer > 0)
        {
            currentSpamTimer -= Time.deltaTime;
            return;
        }
        startPodSpamTimer = false;
        currentSpamTimer = coffeePodSpamTime;
    }
    /// <summary>
    /// Polls once per frame until the WaterFlapClose state has played through, then plays the close
    /// clip.
    /// </summary>
    IEnumerator PlaySoundAfterFlapClosed()
    {
        while (!IsAnimationStatePlaying("WaterFlapClose"))
        {
            yield return null;
        }
        machineAudioSource.PlayOneShot(waterFlapClose, 1.0f);
    }

    #region coffee making
    /// <summary>
    /// Moves the state machine one step for the held item. Each case returns if the cooldown is
    /// armed and otherwise arms it, so even a click that changes nothing blocks the next step for
    /// 0.5 s. Items that match no branch reach break with no effect. The OpenPod, WaterAdded and
    /// fill paths dereference holdable, so callers on those paths must pass it.
    /// </summary>
    void ProcessCoffeeSequence(ICoffeeSequenceItem.CoffeeItem coffeeItem, Holdable holdable = null, System.Action callBack = null)
    {
        switch (coffeeMachineState)
        {
            // From all flaps closed, a cup that is empty or holds water opens the water flap, and
            // a pod opens the pod flap.
            case CoffeeMachineState.AllFlapsClosed:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty || coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasWater)
                    {
                        coffeeMachineState = CoffeeMachineState.AddWater;
                        coffeeAnimator.SetBool(addWater, true);
                        machineAudioSource.PlayOneShot(waterFlapOpen, 1.0f);
                        return;
                    }
                    if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeePods)
                    {
                        machineAudioSource.PlayOneShot(podOpen, 1.0f);
                        // This toggles the pod flap bool instead of setting it, yet the state
                        // becomes OpenPod either way, and the hint shows only if the flap ended up
                        // open. ShowSubText runs after the state change, so it looks up OpenPod
                        // entries.
                        coffeeAnimator.SetBool(openPodHash, !coffeeAnimator.GetBool(openPodHash));
                        coffeeMachineState = CoffeeMachineState.OpenPod;
                        if (coffeeAnimator.GetBool(openPodHash))
                        {
                            ShowSubText(coffeeItem);
                        }
                        return;
                    }
                    break;
                }
            // With a cup in hand, an empty cup before water is added closes the pod flap and opens
            // the water flap; any other cup gets the NeededCoffeePod hint.
            case CoffeeMachineState.OpenPod:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    if (holdable.GetComponent<CoffeeCup>())
                    {
                        if (!isWaterAdded && coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty)
                        {
                            coffeeAnimator.SetBool(addWater, true);
                            coffeeAnimator.SetBool(openPod, false);
                            machineAudioSource.PlayOneShot(podClose, 1.0f);
                            machineAudioSource.PlayOneShot(waterFlapOpen, 1.0f);
                            coffeeMachineState = CoffeeMachineState.AddWater;
                            return;
                        }
                        else
                        {
                            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededCoffeePod"));
                        }
                        return;
                    }
                    // A pod can be inserted only once. The state then goes to PouringCoffee if
                    // water and cup are already in, and otherwise to AddWater with the water flap
                    // open. A second pod gets the NeedCup hint.
                    if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeePods)
                    {
                        if (!isPodAdded)
                        {
                            // Parks the pod at coffeePodPosition and marks it in use, so the pod
                            // dispenser skips it afterwards.
                            holdable.GoToPosition(coffeePodPosition);
                            holdable.SetForUse();
                            coffeeAnimator.SetBool(addWater, true);
                            coffeeAnimator.SetBool(podAdded, true);
                            isPodAdded = true;
                            machineAudioSource.PlayOneShot(waterFlapOpen, 1.0f);
                            if (isWaterAdded && isCupPlaced)
                            {
                                coffeeMachineState = CoffeeMachineState.PouringCoffee;
                                return;
                            }
                            coffeeMachineState = CoffeeMachineState.AddWater;
                            return;
                        }

                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCup"));
                        return;
                    }
                    break;
                }
            // A pod here switches to the pod flap if none is in yet; otherwise the pod gets
            // NeededWater. Without water, only a cup holding water starts FillWater. With water
            // in, an empty cup only moves the state to WaterAdded, and a later click places the
            // cup.
            case CoffeeMachineState.AddWater:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeePods)
                    {
                        if (!isPodAdded)
                        {
                            coffeeMachineState = CoffeeMachineState.OpenPod;
                            coffeeAnimator.SetBool(addWater, false);
                            coffeeAnimator.SetBool(openPod, true);
                            machineAudioSource.PlayOneShot(waterFlapClose, 1.0f);
                            machineAudioSource.PlayOneShot(podOpen, 1.0f);
                            return;
                        }

                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededWater"));
                        return;
                    }
                    if (!isWaterAdded)
                    {

                        if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.HasWater)
                        {
                            // FillWater finishes this step asynchronously; the state changes
                            // inside its fade callback, not here.
                            StartCoroutine(FillWater(holdable));
                            return;
                        }
                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeededWater"));
                        return;

                    }
                    else if (isWaterAdded)
                    {
                        if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty)
                        {
                            coffeeMachineState = CoffeeMachineState.WaterAdded;
                            return;

                        }
                    }
                    break;
                }
            // An empty cup, with water in and no cup yet, becomes the machine's cup. It is linked
            // back to this manager and parked at coffeeCupPosition. The state then goes to
            // PouringCoffee if the pod is in, and otherwise to OpenPod.
            case CoffeeMachineState.WaterAdded:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    if (isWaterAdded && coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeeCupEmpty && !isCupPlaced)
                    {
                        coffeeCup = holdable.GetComponent<CoffeeCup>();
                        coffeeCup.coffeMachineManager = this;
                        holdable.SetForUse();
                        holdable.GoToPosition(coffeeCupPosition);
                        isCupPlaced = true;
                        if (isPodAdded)
                        {
                            coffeeMachineState = CoffeeMachineState.PouringCoffee;
                        }
                        else
                        {
                            coffeeMachineState = CoffeeMachineState.OpenPod;
                        }
                        return;
                    }
                    // A pod is accepted here only while the animator's OpenPod bool is true, which
                    // FillWater sets. The state stays WaterAdded until a cup arrives; a pod that
                    // is not accepted gets NeedCup.
                    if (coffeeItem == ICoffeeSequenceItem.CoffeeItem.CoffeePods)
                    {
                        if (!isPodAdded && coffeeAnimator.GetBool(openPod))
                        {
                            holdable.GoToPosition(coffeePodPosition);
                            holdable.SetForUse();
                            coffeeAnimator.SetBool(podAdded, true);
                            machineAudioSource.PlayOneShot(podClose, 1.0f);
                            isPodAdded = true;
                            return;
                        }
                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCup"));
                    }

                    break;
                }
            // Shows the hint for the held item in this state, then starts a brew with the stored
            // coffeeCup.
            case CoffeeMachineState.PodAdded:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    ShowSubText(coffeeItem);
                    brewingCoffee = true;
                    coffeePourParticle.SetActive(true);
                    coffeePourPS.Play();
                    StartCoroutine(MakeCoffee(coffeeCup, () =>
                    {
                        coffeePourPS.Stop();
                        coffeePourParticle.SetActive(false);
                        coffeeMachineState = CoffeeMachineState.CoffeeReady;
                    }));
                    break;
                }
                
            // Any held item that reaches this case starts the brew; the completion callback stops
            // and hides the pour effect.
            case CoffeeMachineState.PouringCoffee:
                {
                    if (startPodSpamTimer) return;
                    startPodSpamTimer = true;
                    brewingCoffee = true;
                    coffeePourParticle.SetActive(true);
                    coffeePourPS.Play();
                    StartCoroutine(MakeCoffee(coffeeCup, () =>
                    {
                        coffeePourPS.Stop();
                        coffeePourParticle.SetActive(false); 
                        coffeeMachineState = CoffeeMachineState.CoffeeReady;
                    }));
                    break;
                }
        }

    }
    /// <summary>
    /// Starts collection on the cup, lights the panel, plays the pour sound and switches the object
    /// layer. After coffeeMakingTime (10 s) it undoes each of these, clears brewingCoffee, sets
    /// CoffeeReady, completes the cup, and only then runs the caller's callback.
    /// </summary>
    private IEnumerator MakeCoffee(CoffeeCup coffeeCup, System.Action coffeeCompleted)
    {
        coffeeCup.CollectCoffeeFromMachine();
        panelMeshRenderer.material.SetTexture("_EmissionMap", onTexture);
        machineAudioSource.PlayOneShot(coffeePouringSound, 1.0f);
        switchObjectLayer.SwitchToCustomLayer();
        yield return new WaitForSeconds(coffeeMakingTime);
        // Captures the source volume so it can be written back after Stop().
        float maxSound = machineAudioSource.volume;
        while (maxSound <= 0)
        {
            maxSound -= 1;
            yield return new WaitForSeconds(.1f);
            yield return null;
        }
        
        machineAudioSource.Stop();
        machineAudioSource.volume = maxSound;
        switchObjectLayer.SwitchToOriginalLayer();
        panelMeshRenderer.material.SetTexture("_EmissionMap", offTexture);
        // brewingCoffee clears before the callbacks run, so Clicked accepts clicks again; because
        // the state is already CoffeeReady, those clicks only show hints.
        brewingCoffee = false;
        coffeeMachineState = CoffeeMachineState.CoffeeReady;
        coffeeCup.CoffeeCollectionComplete();
        coffeeCompleted.Invoke();
    }
    #endregion
    /// <summary>
    /// Locks input and waits on the game manager's fade, passing two callbacks. The first plays the
    /// pour sound, empties the held cup's water and sets isWaterAdded. The second sets the animator
    /// bools, moves the state to WaterAdded and unlocks input. The holdable must have a CoffeeCup
    /// component. The close sound waits until the fade coroutine has finished.
    /// </summary>
    private IEnumerator FillWater(Holdable holdable)
    {
        canInput = false;
        yield return StartCoroutine(gameManager.RequestFadeInAndFadeOut(.5f, .5f, 1.5f, () =>
        {
            machineAudioSource.PlayOneShot(pourCoffeeIntoMachine, 1.0f);
            holdable.GetComponent<CoffeeCup>().EmptyWater();
            isWaterAdded = true;
        }, () =>
        {
            coffeeAnimator.SetBool(waterAdded, true);
            coffeeMachineState = CoffeeMachineState.WaterAdded;
            // Opening the pod flap here is what lets the WaterAdded step accept a pod.
            coffeeAnimator.SetBool(openPod, true);
            machineAudioSource.PlayOneShot(waterFlapClose, 1.0f);
            canInput = true;
        }));

        yield return StartCoroutine(PlaySoundAfterFlapClosed());
    }

    /// <summary>
    /// Scans coffeeMachineSubs for the first entry whose state equals coffeeMachineState and whose
    /// item list contains the given item, shows that entry's localized text and stops. An entry
    /// that matches on state but not on item lets the scan continue. If nothing matches, nothing is
    /// shown.
    /// </summary>
    private void ShowSubText(ICoffeeSequenceItem.CoffeeItem coffeeSequenceItem)
    {
        for (int i = 0; i < coffeeMachineSubs.Length; i++)
        {
            if (coffeeMachineSubs[i].coffeeMachineState == coffeeMachineState)
            {
                for (int j = 0; j < coffeeMachineSubs[i].coffeeItemStates.Length; j++)
                {
                    if (coffeeMachineSubs[i].coffeeItemStates[j] == coffeeSequenceItem)
                    {
                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", coffeeMachineSubs[i].coffeeMachineSubText));
                        return;
                    }
                }

            }
        }
    }
    /// <summary>
    /// Shows or hides the pour particle object without changing coffeePourPS playback.
    /// </summary>
    public void CoffeePouringParticleON()
    {
        coffeePourParticle.SetActive(true);
    }
    public void CoffeePouringParticleOFF()
    {
        coffeePourParticle.SetActive(false);
    }

    /// <summary>
    /// The object shown during pours and the particle system played on it; Start stops the system.
    /// </summary>
    [SerializeField] GameObject coffeePourParticle;
    [SerializeField] ParticleSystem coffeePourPS;

    #region  Localized Texts
    /// <summary>
    /// Progress flags that go true as the pod, water and cup go in; each step of the state machine
    /// reads them to choose its branch.
    /// </summary>
    [Header("New flags")]
    public bool isWaterAdded;
    public bool isPodAdded;
    public bool isCupPlaced;
    #endregion

    /// <summary>
    /// Moves the machine to a custom layer for the length of a brew, and back afterwards.
    /// </summary>
    [SerializeField] SwitchObjectLayer switchObjectLayer;
}
