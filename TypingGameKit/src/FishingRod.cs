/*
 * Runs a first-person fishing rod. A left click raycasts from the mouse, and a hit within 15 units
 * starts the cast animation. MoveFloater then tweens the floater and lure to the hit point, and
 * LureReached either leaves them bobbing in the stream or snaps them back to the rod tip. While
 * the line rests in the stream, Update counts down a random bite timer and then opens a two-second
 * strike window; a click inside it starts OpenMiniGameAfterStrike. FishCaught or FishLost closes
 * the minigame, and a catch then waits for Keep or ThrowBack. The shared raycast hit, the onRod
 * bait, nextCatch and the flags canCast, isKinematic, fishHit and uiOn carry state from one step
 * to the next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Obi;
using DG.Tweening;

public class FishingRod : MonoBehaviour
{
    public CabinGameManager cabinGameManager;
    public CabinUIManager cabinUIManager;
    public InteractablePhysicsObjectUI interactableObjectUI;

    public FirstPersonController firstPersonController;
    public Transform cameraTransform;
    public Transform rodTipTransform;

    public Transform reelHandle;

    public Animator animator;

    public Transform lureTransform;
    public Rigidbody lureRb;

    public Floater floater;
    public Transform floaterTransform;
    public Rigidbody floaterRb;

    public ObiRope rope;
    public ObiSolver solver;
    public ObiParticleAttachment particleAttachment;

    public GameObject stream;

    public GameObject hook;
    public GameObject lure;
    public GameObject maggots;
    public GameObject corn;
    public GameObject cheese;
    public GameObject prawn;

    /// <summary>
    /// Raycast result from the last cast click. MoveFloater, InWaterFx, LureReached, BringBack, the
    /// floater bob coroutines and OpenMiniGameAfterStrike all read its point, normal and transform.
    /// Update only overwrites it on a click while canCast is true and the line is not resting.
    /// </summary>
    private RaycastHit hit;

    /// <summary>
    /// Set true by LureReached when the lure settles in the stream, and cleared by BroughtBack and
    /// BroughtBack2.
    /// </summary>
    public bool lureReached;

    public GameObject splashEffectPrefab;
    public GameObject splashSFXPrefab;
    private ParticleSystem instantiatedSplashEffect;
    private AudioSource instantiatedSplashSfx;


    /// <summary>
    /// Cleared whenever a Cast trigger is fired. LureReached sets it again once the lure settles in
    /// the stream, and BroughtBack or BroughtBack2 set it once the line is back. While the line
    /// rests, a true value lets Update run the bite countdown and lets the next click reel in.
    /// </summary>
    public bool canCast = true;
    /// <summary>
    /// Not the rigidbody flag. It is true while the lure rests in the stream: LureReached sets it
    /// and MoveFloater's else branch clears it.
    /// </summary>
    public bool isKinematic;
    /// <summary>
    /// Flight duration computed by MoveFloater. InWaterFx keeps watching for the splash for this
    /// many seconds plus one.
    /// </summary>
    private float time;
    /// <summary>
    /// Player position when the line was thrown. Walking more than 3 units away from it while the
    /// line rests triggers an automatic reel-in.
    /// </summary>
    private Vector3 initialCastingPosition;

    /// <summary>
    /// Seconds until the next bite, rolled between 5 and 12. It is parked at -10 once a bite fires
    /// so the bite window is left.
    /// </summary>
    public float fishTimer;
    public bool fishHit;
    public AudioSource fishHitAs;
    public AudioClip[] fishHitClips;
    /// <summary>
    /// Remaining seconds of the strike window. Each bite sets it to 2.
    /// </summary>
    public float fishhitResetTimer;

    public AudioSource hitChimeAs;
    public AudioSource fishCaughtAs;
    public AudioSource fishLostAs;

    public GameObject fishingMinigameCanvas;
    public FishingUIManager fishingUIManager;

    /// <summary>
    /// Each minigame draws one value between each min and max pair below, in
    /// OpenMiniGameAfterStrike.
    /// </summary>
    public float minHookSize = .1f;
    public float maxHookSize = .25f;
    public float minHookSpeed = 4.5f;
    public float maxHookSpeed = 5.0f;

    public float minProgressInc = .1f;
    public float maxProgressInc = .12f;
    public float minProgressDec = .2f;
    public float maxProgressDec = .3f;

    public FishCaughtUI fishCaughtUI;
    public GameObject fishCaughtUIParent;

    public GameObject fishLureNorthernPike;
    public GameObject fishLureLargeMouthBass;
    public GameObject fishLureSmallMouthBass;
    public GameObject fishLureYellowPerch;
    public GameObject fishLureWalleye;

    public GameObject fishHookGoldfish;
    public GameObject fishHookCommonDace;
    public GameObject fishHookCommonCarp;
    public GameObject fishHookChub;
    public GameObject fishHookBrookTrout;
    public GameObject fishHookBluegill;
    public GameObject fishHookNorthernPike;
    public GameObject fishHookLargemouthBass;
    public GameObject fishHookSmallmouthBass;
    public GameObject fishHookYellowPerch;
    public GameObject fishHookWalleye;


    /// <summary>
    /// True from the strike click until FishLost, Keep or ThrowBack. While set, it blocks casting,
    /// the bite countdown and the strike block.
    /// </summary>
    private bool uiOn;

    public AudioSource fishInBucket;
    public GameObject[] carpsInBucket;

    public enum OnRod
    {
        Empty,
        Maggots,
        SweetCorn,
        Cheese,
        Prawn,
        Lure
    }
    /// <summary>
    /// Current bait on the hook. Empty blocks casting, BringBack empties every consumable bait, and
    /// Lure is kept between casts.
    /// </summary>
    public OnRod onRod;

    public enum Fish
    {
        BrookTrout,
        YellowPerch,
        BlueGill,
        CommonDace,
        CommonCarp,
        Chub,
        GoldFish,
        SmallmouthBass,
        LargemouthBass,
        NorthernPike,
        Walleye
    }
    /// <summary>
    /// Rolled by ChooseFish on each stream cast, then read by FishCaught, Keep, ThrowBack and
    /// ShowCatchAfterDelay to show and handle the same fish.
    /// </summary>
    private Fish nextCatch;

    public GameObject mike;
    public GameObject mikePrefishing;
    public GameObject mikePostfishing;
    public GameObject floaterHitAS;

    /// <summary>
    /// While true, clicks do not cast; this class never sets it.
    /// </summary>
    public bool inBetweenState;
    public AudioSource plopAS;
    public AudioSource throwInWaterAS;
    public AudioSource throwInBucketAS;

    public Transform floaterRef;
    public Transform hookRef;
    public Transform ropePosition1;
    public Transform ropePosition2;
    public Transform ropePosition3;
    public Transform ropePosition4;

    /// <summary>
    /// Static, so every FishingRod instance shares it and it outlives any single instance. Keep
    /// increments it for each common carp kept, and Update checks for the value 1 to start the
    /// hiker walk.
    /// </summary>
    public static int carpCaught;

    [SerializeField] private AudioSource errorAS;

    /// <summary>
    /// Recorded on every SetLureOrBait call, including calls that pick the bait already on the rod.
    /// </summary>
    public OnRod lastUsedBait;


    private void Awake()
    {
        // Overrides whatever value was serialized in the inspector so casting works from the first
        // frame.
        canCast = true;
    }

    private void Update()
    {
        // A click only counts with no UI open, no in-between state, the interact dot hidden and
        // the player not talking. Then three cases follow: an empty rod is rejected, a free line
        // is cast, and a resting line is reeled in.
        if (Input.GetMouseButtonDown(0) && canCast && !uiOn && !inBetweenState && !interactableObjectUI.dot.enabled && !cabinGameManager.playerTalking)
        {
            if (onRod == OnRod.Empty)
            {
                // Shows the subtitle for 5 seconds, shakes the bait box and plays the error sound.
                // The return skips the rest of Update for this frame.
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "EmptyFishingRod"), 5);
                (cabinGameManager.uiManager as CabinUIManager).ShakeBaitBox();
                errorAS.Play();
                return;
            }
            else if (!isKinematic)
            {
                // Unity's localEulerAngles.x grows as the camera pitches down, so 35 to 100
                // rejects casting at the player's feet. For example, 50 is rejected, while 20 or
                // 350 (looking slightly up) pass on to the raycast.
                if (Camera.main.transform.localEulerAngles.x > 35f && Camera.main.transform.localEulerAngles.x < 100f)
                {
                    SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CloseToGround"), 5);
                }
                else if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                {
                    // The distance is measured from the player's body, not from the rod tip.
                    if (Vector3.Distance(hit.point, firstPersonController.transform.position) > 15)
                    {
                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "TooFar"), 5);
                    }
                    else
                    {
                        cabinGameManager.uiManager.ClearStoredControlsText();
                        cabinGameManager.uiManager.ClearControlsText();

                        // Only a stream hit sets up a bite and a fish. Any other surface still
                        // plays the cast, but LureReached then pulls the line straight back.
                        if (hit.transform.gameObject == stream)
                        {
                            animator.SetTrigger("Cast");
                            initialCastingPosition = firstPersonController.transform.position;
                            canCast = false;
                            // For example, a roll of 7.3 means the bite sounds about 7.3 seconds
                            // of unpaused, non-talking time after the lure settles.
                            fishTimer = Random.Range(5f, 12f);
                            fishHit = false;
                            ChooseFish();

                            Debug.Log($"Carps caught is {carpCaught}");
                            // When carpCaught is exactly 1, the next stream cast starts the hiker
                            // walk once; cabinHikerWalkDone stops it from repeating.
                            if (carpCaught == 1)
                            {
                                if (cabinGameManager.cabinHikerWalkDone == false)
                                {
                                    Debug.Log($"Carps caught is {carpCaught} and enabling hiker now");
                                    cabinGameManager.cabinHikerWalkDone = true;
                                    cabinGameManager.MakeHikerWalk();
                                }
                            }
                        }
                        else
                        {
                            animator.SetTrigger("Cast");
                            initialCastingPosition = firstPersonController.transform.position;
                            canCast = false;
                        }
                    }
                }
            }
            else
            {
                // The Cast trigger on a resting line reels it back in. During a bite the click is
                // left to the strike block further down.
                if (!fishHit)
                {
                    animator.SetTrigger("Cast");
                    canCast = false;
                }
            }
        }

        if (isKinematic && canCast && !uiOn)
        {
            // The canCast check here repeats the outer condition. Walking off with the line in the
            // water re-fires Cast to reel it in, and the current position becomes the new
            // reference.
            if (Vector3.Distance(firstPersonController.transform.position, initialCastingPosition) > 3 && canCast)
            {
                initialCastingPosition = firstPersonController.transform.position;
                Debug.Log("Casted");
                animator.SetTrigger("Cast");
                canCast = false;
            }
            else if (!fishHit)
            {
                // The countdown freezes while the player talks or the phone pause is open.
                if (!cabinGameManager.playerTalking && !cabinGameManager.uiManager.phoneUI.isPaused)
                {
                    fishTimer -= Time.deltaTime;

                    // The bite fires only while the timer is between -1 and 0. For example, 0.01
                    // minus a 0.016 frame gives -0.006, so the bite fires; the timer is then set
                    // to -10 so it cannot fire again.
                    if (fishTimer < 0 && fishTimer > -1)
                    {
                        fishHit = true;
                        // Picks a random clip from fishHitClips, which needs at least one entry.
                        fishHitAs.clip = fishHitClips[Random.Range(0, fishHitClips.Length)];
                        fishHitAs.Play();
                        fishhitResetTimer = 2f;

                        fishTimer = -10;
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Hit"));
                    }
                }
            }
        }

        // Strike window: fishHit stays true for the 2 seconds of fishhitResetTimer unless the
        // player clicks first.
        if (fishHit && !uiOn)
        {
            fishhitResetTimer -= Time.deltaTime;

            // A missed strike re-rolls a fresh 5 to 12 second wait and removes the prompt.
            if (fishhitResetTimer < 0)
            {
                fishHit = false;
                fishTimer = Random.Range(5f, 12f);
                cabinUIManager.ClearControlsText();
            }
            else
            {
                // Clearing fishHit right after starting the minigame stops this block from running
                // again. uiOn goes true here as well, so no click pulls the line in before
                // OpenMiniGameAfterStrike opens the minigame, and it keeps this off until the catch
                // is resolved.
                if (Input.GetMouseButtonDown(0))
                {
                    cabinUIManager.ClearControlsText();
                    hitChimeAs.Play();
                    animator.SetBool("Reeling", true);
                    FishHit();
                    fishHit = false;
                    uiOn = true;
                }
                else
                {
                    // Re-shows the Hit prompt every frame of the window.
                    cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Hit"));
                }
            }
        }

    }

    /// <summary>
    /// Starts the one-second delayed opening of the minigame.
    /// </summary>
    public void FishHit()
    {
        StartCoroutine(OpenMiniGameAfterStrike());
    }

    // For transition animations
    public void MoveFloater()
    {
        // Tweens the thrown line to the hit point. If the line was already resting, it only clears
        // isKinematic so the following click casts fresh.
        if (!isKinematic)
        {
            float distance = Vector3.Distance(hit.point, rodTipTransform.position);
            // Flight time is distance × 1.25 / 6, capped at 1 second. For example, 3 units gives
            // 0.625 s, and 12 units gives 2.5, capped to 1 s.
            time = distance / 6 * 1.25f;
            if(time > 1.0f)
            {
                time = 1.0f;
            }
            // The arc height uses the uncapped value, so a 12 unit cast peaks 1 + 2.5 = 3.5 units
            // above the path while still landing in 1 second.
            floaterTransform.DOJump(hit.point, 1 + (distance / 6 * 1.25f), 1, time).SetEase(Ease.InOutQuad);
            // Only the lure tween reports completion; LureReached then decides between resting in
            // the stream and pulling back.
            lureTransform.DOJump(hit.point, 1 + (distance / 6 * 1.25f), 1, time).SetEase(Ease.InOutQuad).onComplete = LureReached;

            // Kinematic bodies keep physics from fighting the tweens during flight.
            lureRb.isKinematic = true;
            floaterRb.isKinematic = true;
            StartCoroutine(InWaterFx());
        }
        else
        {
            isKinematic = false;
        }
    }

    /// <summary>
    /// For time + 1 seconds after the throw, waits for the first frame the floater reports being in
    /// water. On that frame it plays the splash effect and sound once and hands control back to the
    /// player.
    /// </summary>
    public IEnumerator InWaterFx()
    {
        float timer = 0;
        bool effectsPlayed = false;
        while(timer < time + 1f)
        {
            timer += Time.deltaTime;
            if(!effectsPlayed && floater.insideWater)
            {
                effectsPlayed = true;
                // The splash effect is created on first use and parented to whatever was hit;
                // later casts move and replay that same instance.
                if (instantiatedSplashEffect == null)
                {
                    GameObject effect = Instantiate(splashEffectPrefab, hit.point, Quaternion.LookRotation(hit.normal));
                    effect.transform.parent = hit.transform;
                    instantiatedSplashEffect = effect.GetComponent<ParticleSystem>();
                }
                else
                {
                    instantiatedSplashEffect.transform.position = hit.point;
                    instantiatedSplashEffect.transform.rotation = Quaternion.LookRotation(hit.normal);
                    instantiatedSplashEffect.Play();
                }

                if (instantiatedSplashSfx == null)
                {
                    GameObject source = Instantiate(splashSFXPrefab, hit.point, Quaternion.LookRotation(hit.normal));
                    instantiatedSplashSfx = source.GetComponent<AudioSource>();
                }
                else
                {
                    instantiatedSplashSfx.transform.position = hit.point;
                    instantiatedSplashSfx.Play();
                }

                // Movement is restored by re-enabling the walking controller, or the camera lock
                // component when the player is seated. Nothing is restored while the player is
                // talking.
                if (!cabinGameManager.playerTalking)
                {
                    if (!cabinGameManager.isSittingFishing)
                        firstPersonController.enabled = true;
                    else
                        (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = true;
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Called when the lure tween lands. A stream hit leaves the line resting with a bob animation;
    /// any other hit returns the line at once.
    /// </summary>
    public void LureReached()
    {
        if (hit.transform.gameObject == stream)
        {
            // A true canCast combined with isKinematic starts the bite countdown in Update.
            canCast = true;

            lureRb.isKinematic = true;
            floaterRb.isKinematic = true;

            lureReached = true;
            isKinematic = true;


            // The lure sinks 1 unit below the hit point while the floater is turned upright at 90
            // degrees pitch.
            lureTransform.DOMove(hit.point + new Vector3(0, -1, 0), .5f);
            floater.transform.eulerAngles = new Vector3(90, floater.transform.eulerAngles.y, floater.transform.eulerAngles.z);
            StartCoroutine(FloaterGoDeep());

            // Only the bait model is hidden here; onRod keeps its value until BringBack.
            switch (onRod)
            {
                case OnRod.Maggots:
                    maggots.SetActive(false);
                    break;
                case OnRod.SweetCorn:
                    corn.SetActive(false);
                    break;
                case OnRod.Cheese:
                    cheese.SetActive(false);
                    break;
                case OnRod.Prawn:
                    prawn.SetActive(false);
                    break;
                default:
                    break;
            }

        }
        else
        {
            // StopAllCoroutines ends InWaterFx, so BroughtBack2 restores control instead.
            StopAllCoroutines();

            lureTransform.DOMove(rodTipTransform.position, .1f);
            floaterTransform.DOMove(rodTipTransform.position, .1f).onComplete = BroughtBack2;
            // Plays the floater impact sound at the hit point.
            GameObject splashSFX = Instantiate(floaterHitAS, hit.point, Quaternion.LookRotation(hit.normal));
            // Hitting either of these two objects reports the hit to the matching object through
            // cabinGameManager.
            if (hit.transform.gameObject == mike)
            {
                cabinGameManager.mikeFishing.MikeFishingHit();
            }
            if (hit.transform.gameObject == mikePrefishing)
            {
                cabinGameManager.mikeCabin.MikeFishingHit();
            }

        }
    }

    /// <summary>
    /// Reels a resting line back. It does nothing unless isKinematic is set, and it leaves that
    /// flag for MoveFloater's else branch to clear.
    /// </summary>
    public void BringBack()
    {
        if (isKinematic)
        {
            // This stops every coroutine running on this component, which includes the
            // FloaterHoverRepeat chain that would otherwise keep moving the floater.
            StopAllCoroutines();

            if (instantiatedSplashEffect == null)
            {
                GameObject effect = Instantiate(splashEffectPrefab, hit.point, Quaternion.LookRotation(hit.normal));
                effect.transform.parent = hit.transform;
                instantiatedSplashEffect = effect.GetComponent<ParticleSystem>();
            }
            else
            {
                instantiatedSplashEffect.transform.position = hit.point;
                instantiatedSplashEffect.transform.rotation = Quaternion.LookRotation(hit.normal);
                instantiatedSplashEffect.Play();
            }

            if (instantiatedSplashSfx == null)
            {
                GameObject source = Instantiate(splashSFXPrefab, hit.point, Quaternion.LookRotation(hit.normal));
                instantiatedSplashSfx = source.GetComponent<AudioSource>();
            }
            else
            {
                instantiatedSplashSfx.transform.position = hit.point;
                instantiatedSplashSfx.Play();
            }

            lureTransform.DOMove(rodTipTransform.position, .1f);
            floaterTransform.DOMove(rodTipTransform.position, .1f).onComplete = BroughtBack;

            // Each consumable bait is used up and the UI shows an empty rod, so the next click
            // asks for bait; a lure stays on.
            switch (onRod)
            {
                case OnRod.Maggots:
                    onRod = OnRod.Empty;
                    (cabinGameManager.uiManager as CabinUIManager).SetBait(OnRod.Empty);
                    break;
                case OnRod.SweetCorn:
                    onRod = OnRod.Empty;
                    (cabinGameManager.uiManager as CabinUIManager).SetBait(OnRod.Empty);
                    break;
                case OnRod.Cheese:
                    onRod = OnRod.Empty;
                    (cabinGameManager.uiManager as CabinUIManager).SetBait(OnRod.Empty);
                    break;
                case OnRod.Prawn:
                    onRod = OnRod.Empty;
                    (cabinGameManager.uiManager as CabinUIManager).SetBait(OnRod.Empty);
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Finishes a reel-in from the stream. It gives both bodies back to physics, restores the rope
    /// stretching scale to 1 and re-enables casting.
    /// </summary>
    public void BroughtBack()
    {
        lureRb.isKinematic = false;
        floaterRb.isKinematic = false;
        rope.stretchingScale = 1;
        canCast = true;
        fishHit = false;

        lureReached = false;

    }

    /// <summary>
    /// Does the same reset as BroughtBack, and also restores player control, because InWaterFx was
    /// stopped before it could.
    /// </summary>
    public void BroughtBack2()
    {
        lureRb.isKinematic = false;
        floaterRb.isKinematic = false;
        rope.stretchingScale = 1;
        canCast = true;
        fishHit = false;

        lureReached = false;

        if (!cabinGameManager.playerTalking)
        {
            if (!cabinGameManager.isSittingFishing)
                firstPersonController.enabled = true;
            else
                (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = true;
        }

    }

    /// <summary>
    /// Dips the floater 0.5 units below the water point and back over one second, then hands over
    /// to the repeating bob.
    /// </summary>
    public IEnumerator FloaterGoDeep()
    {
        floaterTransform.DOMoveY(hit.point.y - .5f, .5f).SetEase(Ease.InOutQuad);

        yield return new WaitForSeconds(0.5f);

        floaterTransform.DOMoveY(hit.point.y, .5f).SetEase(Ease.InOutQuad);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FloaterHoverRepeat());

    }

    /// <summary>
    /// Bobs the floater between 0.05 below and 0.1 above the water point, one second per cycle.
    /// Each pass starts a fresh coroutine, so the chain only ends through StopAllCoroutines.
    /// </summary>
    public IEnumerator FloaterHoverRepeat()
    {
        floaterTransform.DOMoveY(hit.point.y - .05f, .5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        floaterTransform.DOMoveY(hit.point.y + .1f, .5f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);
        StartCoroutine(FloaterHoverRepeat());

    }

    /// <summary>
    /// Called when the minigame is won. It shows the caught fish on the lure or hook, closes the
    /// minigame and, after a delay, offers keep or release.
    /// </summary>
    public void FishCaught()
    {
        animator.SetBool("Reeling", false);

        // Lure models exist for only five species, and ChooseFish picks only those five when a
        // lure is on, so every lure catch has a model.
        if (onRod == OnRod.Lure)
        {
            switch (nextCatch)
            {
                case Fish.YellowPerch:
                    fishLureYellowPerch.SetActive(true);
                    break;
                case Fish.SmallmouthBass:
                    fishLureSmallMouthBass.SetActive(true);
                    break;
                case Fish.LargemouthBass:
                    fishLureLargeMouthBass.SetActive(true);
                    break;
                case Fish.NorthernPike:
                    fishLureNorthernPike.SetActive(true);
                    break;
                case Fish.Walleye:
                    fishLureWalleye.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (nextCatch)
            {
                case Fish.BrookTrout:
                    fishHookBrookTrout.SetActive(true);
                    break;
                case Fish.YellowPerch:
                    fishHookYellowPerch.SetActive(true);
                    break;
                case Fish.BlueGill:
                    fishHookBluegill.SetActive(true);
                    break;
                case Fish.CommonDace:
                    fishHookCommonDace.SetActive(true);
                    break;
                case Fish.CommonCarp:
                    fishHookCommonCarp.SetActive(true);
                    break;
                case Fish.Chub:
                    fishHookChub.SetActive(true);
                    break;
                case Fish.GoldFish:
                    fishHookGoldfish.SetActive(true);
                    break;
                case Fish.SmallmouthBass:
                    fishHookSmallmouthBass.SetActive(true);
                    break;
                case Fish.LargemouthBass:
                    fishHookLargemouthBass.SetActive(true);
                    break;
                case Fish.NorthernPike:
                    fishHookNorthernPike.SetActive(true);
                    break;
                case Fish.Walleye:
                    fishHookWalleye.SetActive(true);
                    break;
                default:
                    break;
            }

        }

        fishingMinigameCanvas.SetActive(false);

        // Player state returns to Normal, but movement stays off until Keep or ThrowBack.
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);

        fishCaughtAs.Play();
        fishHit = false;

        // After a one-second pause, ShowCatchAfterDelay shows the keep/release prompt. uiOn stays
        // true until Keep or ThrowBack clears it.
        StartCoroutine(ShowCatchAfterDelay());
    }

    /// <summary>
    /// Called when the minigame is failed. It closes the minigame and gives back control and
    /// casting at once, with no keep or release step.
    /// </summary>
    public void FishLost()
    {
        Debug.Log("Fish Lost");
        animator.SetBool("Reeling", false);

        fishingMinigameCanvas.SetActive(false);
        fishLostAs.Play();
        fishHit = false;

        if (!cabinGameManager.isSittingFishing)
            firstPersonController.enabled = true;
        else
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = true;

        uiOn = false;

        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);

        // The fishing companion object is only told about the loss while it is active.
        if (cabinGameManager.mikeFishing.gameObject.activeSelf)
        {
            cabinGameManager.mikeFishing.FishLost();
        }
    }

    /// <summary>
    /// Puts the caught fish in the bucket, restores movement and removes the fish model and prompt.
    /// </summary>
    public void Keep()
    {
        throwInBucketAS.Play();

        if (!cabinGameManager.isSittingFishing)
            firstPersonController.enabled = true;
        else
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = true;

        // Kept carps add to the shared count. The first three each show one bucket model, so
        // carpsInBucket needs three entries, and further carps show nothing new.
        if (nextCatch == Fish.CommonCarp)
        {
            carpCaught = carpCaught + 1;

            if (carpCaught == 1)
            {
                carpsInBucket[0].SetActive(true);
            }
            else if (carpCaught == 2)
            {
                carpsInBucket[1].SetActive(true);
            }
            else if (carpCaught == 3)
            {
                carpsInBucket[2].SetActive(true);
            }

            // When the fishing companion object is active, it is told about the catch and
            // inFishCaught is left unchanged here; otherwise the flag is cleared directly.
            if (cabinGameManager.mikeFishing.gameObject.activeSelf)
            {
                cabinGameManager.mikeFishing.CarpCaught();
            }
            else
            {
                (cabinGameManager.playerController as CabinPlayerController).inFishCaught = false;
            }
        }
        else
        {
            if (cabinGameManager.mikeFishing.gameObject.activeSelf)
            {
                cabinGameManager.mikeFishing.OtherFishCaught();
            }
            else
            {
                (cabinGameManager.playerController as CabinPlayerController).inFishCaught = false;
            }
        }

        // Hides the same model FishCaught showed, chosen by the same onRod and nextCatch pair.
        if (onRod == OnRod.Lure)
        {
            switch (nextCatch)
            {
                case Fish.YellowPerch:
                    fishLureYellowPerch.SetActive(false);
                    break;
                case Fish.SmallmouthBass:
                    fishLureSmallMouthBass.SetActive(false);
                    break;
                case Fish.LargemouthBass:
                    fishLureLargeMouthBass.SetActive(false);
                    break;
                case Fish.NorthernPike:
                    fishLureNorthernPike.SetActive(false);
                    break;
                case Fish.Walleye:
                    fishLureWalleye.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (nextCatch)
            {
                case Fish.BrookTrout:
                    fishHookBrookTrout.SetActive(false);
                    break;
                case Fish.YellowPerch:
                    fishHookYellowPerch.SetActive(false);
                    break;
                case Fish.BlueGill:
                    fishHookBluegill.SetActive(false);
                    break;
                case Fish.CommonDace:
                    fishHookCommonDace.SetActive(false);
                    break;
                case Fish.CommonCarp:
                    fishHookCommonCarp.SetActive(false);
                    break;
                case Fish.Chub:
                    fishHookChub.SetActive(false);
                    break;
                case Fish.GoldFish:
                    fishHookGoldfish.SetActive(false);
                    break;
                case Fish.SmallmouthBass:
                    fishHookSmallmouthBass.SetActive(false);
                    break;
                case Fish.LargemouthBass:
                    fishHookLargemouthBass.SetActive(false);
                    break;
                case Fish.NorthernPike:
                    fishHookNorthernPike.SetActive(false);
                    break;
                case Fish.Walleye:
                    fishHookWalleye.SetActive(false);
                    break;
                default:
                    break;
            }

        }

        // Hiding the prompt and cursor and clearing uiOn lets the next click cast again.
        fishCaughtUIParent.SetActive(false);
        CursorModeUtility.HideCursor();
        uiOn = false;
    }

    /// <summary>
    /// Releases the fish. Unlike Keep, it also re-enables zoom or field-of-view changes and always
    /// clears inFishCaught.
    /// </summary>
    public void ThrowBack()
    {
        throwInWaterAS.Play();

        if (onRod == OnRod.Lure)
        {
            switch (nextCatch)
            {
                case Fish.YellowPerch:
                    fishLureYellowPerch.SetActive(false);
                    break;
                case Fish.SmallmouthBass:
                    fishLureSmallMouthBass.SetActive(false);
                    break;
                case Fish.LargemouthBass:
                    fishLureLargeMouthBass.SetActive(false);
                    break;
                case Fish.NorthernPike:
                    fishLureNorthernPike.SetActive(false);
                    break;
                case Fish.Walleye:
                    fishLureWalleye.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (nextCatch)
            {
                case Fish.BrookTrout:
                    fishHookBrookTrout.SetActive(false);
                    break;
                case Fish.YellowPerch:
                    fishHookYellowPerch.SetActive(false);
                    break;
                case Fish.BlueGill:
                    fishHookBluegill.SetActive(false);
                    break;
                case Fish.CommonDace:
                    fishHookCommonDace.SetActive(false);
                    break;
                case Fish.CommonCarp:
                    fishHookCommonCarp.SetActive(false);
                    break;
                case Fish.Chub:
                    fishHookChub.SetActive(false);
                    break;
                case Fish.GoldFish:
                    fishHookGoldfish.SetActive(false);
                    break;
                case Fish.SmallmouthBass:
                    fishHookSmallmouthBass.SetActive(false);
                    break;
                case Fish.LargemouthBass:
                    fishHookLargemouthBass.SetActive(false);
                    break;
                case Fish.NorthernPike:
                    fishHookNorthernPike.SetActive(false);
                    break;
                case Fish.Walleye:
                    fishHookWalleye.SetActive(false);
                    break;
                default:
                    break;
            }

        }
        fishCaughtUIParent.SetActive(false);
        CursorModeUtility.HideCursor();

        // Restores zoom along with movement, or the seated camera's field-of-view control.
        if (!cabinGameManager.isSittingFishing)
        {
            firstPersonController.enabled = true;
            firstPersonController.canZoomIn = true;
        }
        else
        {
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = true;
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.disableFov = false;
        }

        (cabinGameManager.playerController as CabinPlayerController).inFishCaught = false;
        uiOn = false;
    }

    /// <summary>
    /// Rolls nextCatch from a per-bait probability table. With Empty, nothing is assigned, but
    /// Update never casts with an empty rod.
    /// </summary>
    public void ChooseFish()
    {
        // Random.value includes both 0 and 1, so each table's last branch ending at 1.0 covers the
        // whole range.
        float random = Random.value;

        switch (onRod)
        {
            // Maggots: 60% brook trout, 20% yellow perch, 15% bluegill, 5% common dace.
            case OnRod.Maggots:
                if (random <= .6f)
                {
                    nextCatch = Fish.BrookTrout;
                }
                else if (random > .6f && random <= .8f)
                {
                    nextCatch = Fish.YellowPerch;
                }
                else if (random > .8f && random <= .95f)
                {
                    nextCatch = Fish.BlueGill;
                }
                else if (random > .95f && random <= 1.0f)
                {
                    nextCatch = Fish.CommonDace;
                }
                break;
            // Sweet corn: 50% bluegill, 10% chub, 35% common carp, 5% goldfish.
            case OnRod.SweetCorn:
                if (random <= .5f)
                {
                    nextCatch = Fish.BlueGill;
                }
                else if (random > .5f && random <= .6f)
                {
                    nextCatch = Fish.Chub;
                }
                else if (random > .6f && random <= .95f)
                {
                    nextCatch = Fish.CommonCarp;
                }
                else if (random > .95f && random <= 1f)
                {
                    nextCatch = Fish.GoldFish;
                }
                break;
            // Cheese: 50% bluegill, 40% common carp, 3% chub, 3% goldfish, 4% smallmouth bass. For
            // example, a roll of 0.7 gives a carp.
            case OnRod.Cheese:
                if (random <= .5f)
                {
                    nextCatch = Fish.BlueGill;
                }
                else if (random > .5f && random <= .9f)
                {
                    nextCatch = Fish.CommonCarp;
                }
                else if (random > .9f && random <= .93f)
                {
                    nextCatch = Fish.Chub;
                }
                else if (random > .93f && random <= .96f)
                {
                    nextCatch = Fish.GoldFish;
                }
                else if (random > .96f && random <= 1.0f)
                {
                    nextCatch = Fish.SmallmouthBass;
                }
                break;
            // Prawn: 10% brook trout, 16% yellow perch, 10% smallmouth bass, 4% northern pike, 60%
            // walleye.
            case OnRod.Prawn:
                if (random <= .1f)
                {
                    nextCatch = Fish.BrookTrout;
                }
                else if (random > .1f && random <= .26f)
                {
                    nextCatch = Fish.YellowPerch;
                }
                else if (random > .26f && random <= .36f)
                {
                    nextCatch = Fish.SmallmouthBass;
                }
                else if (random > .36f && random <= .4f)
                {
                    nextCatch = Fish.NorthernPike;
                }
                else if (random > .4f && random <= 1f)
                {
                    nextCatch = Fish.Walleye;
                }
                break;
            // Lure: 15% yellow perch, 30% smallmouth bass, 40% largemouth bass, 5% northern pike,
            // 10% walleye.
            case OnRod.Lure:
                if (random <= .15f)
                {
                    nextCatch = Fish.YellowPerch;
                }
                else if (random > .15f && random <= .45f)
                {
                    nextCatch = Fish.SmallmouthBass;
                }
                else if (random > .45f && random <= .85f)
                {
                    nextCatch = Fish.LargemouthBass;
                }
                else if (random > .85f && random <= .9f)
                {
                    nextCatch = Fish.NorthernPike;
                }
                else if (random > .9f && random <= 1.0f)
                {
                    nextCatch = Fish.Walleye;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns the reel handle by 200 degrees per second; it must be called every frame to animate.
    /// </summary>
    public void ReelIn()
    {
        reelHandle.localEulerAngles = new Vector3(reelHandle.localEulerAngles.x, reelHandle.localEulerAngles.y, reelHandle.localEulerAngles.z + Time.deltaTime * 200);
    }

    /// <summary>
    /// Turns the reel handle back by 400 degrees per second, twice the reel-in rate.
    /// </summary>
    public void ReelOut()
    {
        reelHandle.localEulerAngles = new Vector3(reelHandle.localEulerAngles.x, reelHandle.localEulerAngles.y, reelHandle.localEulerAngles.z - Time.deltaTime * 400);
    }

    /// <summary>
    /// Swaps the bait or lure model on the rod, updates the bait UI and plays a plop.
    /// </summary>
    public void SetLureOrBait(OnRod onRod)
    {
        lastUsedBait = onRod;

        // Re-selecting the current bait changes nothing and plays no sound.
        if (this.onRod == onRod)
            return;
        else
        {
            // Hides the model of the bait being replaced.
            switch (this.onRod)
            {
                case OnRod.Cheese:
                    cheese.SetActive(false);
                    break;
                case OnRod.Prawn:
                    prawn.SetActive(false);
                    break;
                case OnRod.Maggots:
                    maggots.SetActive(false);
                    break;
                case OnRod.SweetCorn:
                    corn.SetActive(false);
                    break;
                case OnRod.Lure:
                    lure.SetActive(false);
                    break;
                default:
                    break;
            }
        }

        // The hook is shown for every bait and hidden for the lure. Choosing Empty leaves the hook
        // as it was.
        switch (onRod)
        {
            case OnRod.Cheese:
                hook.SetActive(true);
                cheese.SetActive(true);
                break;
            case OnRod.Prawn:
                hook.SetActive(true);
                prawn.SetActive(true);
                break;
            case OnRod.Maggots:
                hook.SetActive(true);
                maggots.SetActive(true);
                break;
            case OnRod.SweetCorn:
                hook.SetActive(true);
                corn.SetActive(true);
                break;
            case OnRod.Lure:
                hook.SetActive(false);
                lure.SetActive(true);
                break;
            default:
                break;
        }

        (cabinGameManager.uiManager as CabinUIManager).SetBait(onRod);
        this.onRod = onRod;
        plopAS.Play();
    }

    public void ResetFloater()
    {
        // Places the floater at rope particle 3 and the lure at rope particle 5, with the lure set
        // to a fixed rotation.
        floater.transform.position = rope.GetParticlePosition(3);
        lureTransform.localEulerAngles = new Vector3(358.939f, 237.99997f, .12400041f);
        lureTransform.position = rope.GetParticlePosition(5);
    }

    /// <summary>
    /// Sets both the lure and floater bodies at once, so they never differ.
    /// </summary>
    public void FlipKinematic(bool isKinematic)
    {
        lureRb.isKinematic = isKinematic;
        floaterRb.isKinematic = isKinematic;
    }

    /// <summary>
    /// Snaps the floater and lure to the floaterRef and hookRef transforms, both position and
    /// rotation.
    /// </summary>
    public void SetRopePosition()
    {
        int firstRopePosition = rope.elements[0].particle1;
        int secondRopePosition = rope.elements[0].particle2;
        int thirdRopePosition = rope.elements[1].particle2;
        int fourthRopePosition = rope.elements[2].particle2;

        Vector4 position = rope.solver.positions[firstRopePosition];


        floater.transform.position = floaterRef.position;
        floater.transform.eulerAngles = floaterRef.eulerAngles;
        lureTransform.position = hookRef.position;
        lureTransform.eulerAngles = hookRef.eulerAngles;
    }

    /// <summary>
    /// One second after a successful strike, opens the minigame with randomized difficulty and
    /// takes movement away from the player.
    /// </summary>
    IEnumerator OpenMiniGameAfterStrike()
    {
        yield return new WaitForSeconds(1);

        // A paused phone is closed so the minigame is not hidden behind it.
        if (cabinGameManager.uiManager.phoneUI.isPaused)
        {
            cabinGameManager.uiManager.phoneUI.ClosePhone();
        }

        fishingMinigameCanvas.SetActive(true);


        // With the default ranges, for example, the hook size falls between 0.1 and 0.25, the hook
        // speed between 4.5 and 5, progress gain between 0.1 and 0.12, and progress loss between
        // 0.2 and 0.3.
        fishingUIManager.SetHookParameters(Random.Range(minHookSize, maxHookSize), Random.Range(minHookSpeed, maxHookSpeed));
        fishingUIManager.SetProgressParameters(Random.Range(minProgressInc, maxProgressInc), Random.Range(minProgressDec, maxProgressDec));

        fishingUIManager.SetFishParameters(3f, 1f, onRod);

        fishingUIManager.ResizeHook();


        if (!cabinGameManager.isSittingFishing)
            firstPersonController.enabled = false;
        else
            (cabinGameManager.playerController as CabinPlayerController).lockCameraMovement.enabled = false;

        // Along with the minigame state, the player controller is given the stream hit point of
        // this cast.
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.FishingMinigame);

        (cabinGameManager.playerController as CabinPlayerController).fishingHitPoint = hit.point;

        uiOn = true;
    }

    /// <summary>
    /// Marks the player as in the caught-fish state at once, and after one second shows the catch
    /// prompt for nextCatch.
    /// </summary>
    IEnumerator ShowCatchAfterDelay()
    {
        (cabinGameManager.playerController as CabinPlayerController).inFishCaught = true;
        yield return new WaitForSeconds(1.0f);

        // After the delay, the camera's field of view is reset to 60 and the cursor is shown, so
        // the player can click Keep or ThrowBack.
        fishCaughtUI.SetFish(nextCatch);
        fishCaughtUIParent.SetActive(true);

        (cabinGameManager.playerController as CabinPlayerController).firstPersonController.playerCamera.fieldOfView = 60;
        CursorModeUtility.ShowCursor();
    }
}
