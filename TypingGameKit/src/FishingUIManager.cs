/*
 * Runs the fishing minigame bar: a fish marker drifts to random points between two pivots while
 * the player steers a hook with the horizontal axis. Progress rises while the marker is inside the
 * hook and falls otherwise. Update runs a fixed order each frame: fish visuals, fish movement,
 * hook movement, progress, then the win or lose check. OnEnable resets positions and progress and
 * subscribes the rod's FishCaught and FishLost to the events; OnDisable reverses this and restores
 * the bait UI.
 */
using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;
using TMPro;

public class FishingUIManager : MonoBehaviour
{
    #region Serialized Fields

    [Header("UI References")]
    [SerializeField]
    private Transform rightPivot;

    [SerializeField]
    private Transform leftPivot;

    [SerializeField]
    private Transform fishMarker;

    [SerializeField]
    private RectTransform hookTransform;

    [SerializeField]
    private Image progressFillImage;

    [SerializeField]
    private Gradient progressBarGradient;

    [SerializeField]
    private Camera uiCamera;

    [SerializeField]
    private Canvas uiCanvas;

    [SerializeField]
    private RectTransform fishSprite;

    [SerializeField]
    private TMP_Text baitText;

    [SerializeField]
    private FishingRod fishingRod;

    [SerializeField]
    private Image baitsImage;

    [SerializeField]
    private GameObject lureGameObject;

    [SerializeField]
    private Sprite cheeseSprite;
    [SerializeField]
    private Sprite cornSprite;
    [SerializeField]
    private Sprite prawnSprite;
    [SerializeField]
    private Sprite maggotSprite;
    [SerializeField]
    private RectTransform hookFishBar;

    [Header("Hook Parameters")]
    [SerializeField]
    private float hookSize = 0.1f;

    /// <summary>
    /// Local units per second the hook moves while horizontal input is held.
    /// </summary>
    [SerializeField]
    private float hookMoveSpeed = 200f;

    [Header("Progress Parameters")]
    [SerializeField]
    private float progressIncreaseAmount = 0.2f;

    [SerializeField]
    private float progressDecreaseAmount = 0.2f;

    [Header("Fish Movement Parameters")]
    [SerializeField]
    private float timerMultiplier = 3f;

    [SerializeField] private float fishMovementSmoothTime = 1f;


    [SerializeField] private float rotationRange = 15f; // Max rotation angle in degrees
    [SerializeField] private float rotationSpeed = 10f; // Speed of rotation

    [SerializeField] private float scaleRange = 0.5f; // Max scale variation
    [SerializeField] private float scaleSpeed = 5f; // Speed of scaling

    [Header("Audio References")]
    [SerializeField]
    private AudioSource reelAudioSource;

    [SerializeField]
    private AudioSource splashAudioSource;

    [SerializeField]
    private AudioClip reelSFX;

    [SerializeField]
    private AudioClip[] splashSFXArray;

    [SerializeField] private float reelSFXVolume = 0.7f;
    #endregion Serialized Fields

    /// <summary>
    /// Seconds that progress must stay at zero, once canLose is set, before OnFishLost is raised.
    /// </summary>
    public float timeToLose = 1f;
    #region Private fields

    /// <summary>
    /// Normalized fish place along the bar: 0 is leftPivot, 1 is rightPivot, and HandleFishMovement
    /// maps it to local space with Lerp.
    /// </summary>
    private float mFishPosition;

    private float mFishDestination;

    /// <summary>
    /// Seconds left before a new random destination is picked; at its default of 0 the first Update
    /// picks one at once.
    /// </summary>
    private float mFishTimer;

    private float mFishSpeed;

    private float mHookPosition;

    /// <summary>
    /// Catch progress in 0..1, driving the fill image and the win and lose checks.
    /// </summary>
    public float mHookProgress;

    private float mHookVelocity;

    private bool mIsHookOnEdgeOfBar;
    private bool mIsHookMoving;

    private bool mIsReelingAudioPlaying;

    private bool mIsFishInHookArea;

    #endregion
    public event Action OnFishCaught;
    public event Action OnFishLost;

    
    



    #region Unity Methods

    private void OnEnable()
    {
        uiCamera.gameObject.SetActive(true);

        // Progress starts at the lose threshold, so once canLose is set the player has timeToLose
        // seconds to bring the hook over the fish.
        mHookProgress = 0f;

        loseTimer = 0f;
        

        ResizeHook();

        StartCoroutine(SetCanLoseTrue());

        // Paired with the removals in OnDisable so each enable holds one subscription; without
        // them every re-enable would add another handler and the rod would be notified repeatedly.
        OnFishCaught += fishingRod.FishCaught;
        OnFishLost += fishingRod.FishLost;

        // This 0.5 is a local x and only momentary; the first HandleFishMovement replaces it with
        // the pivot midpoint that mFishPosition 0.5 maps to.
        fishMarker.localPosition = new Vector3(0.5f, fishMarker.localPosition.y, fishMarker.localPosition.z);
        hookTransform.localPosition = new Vector3(0f, hookTransform.localPosition.y, hookTransform.localPosition.z);

        mFishPosition = 0.5f;
        mHookPosition = 0f;
        
        (fishingRod.cabinGameManager.uiManager as CabinUIManager).HideBaitUI();
    }

    /// <summary>
    /// Stays false until SetCanLoseTrue runs at the end of the first frame; HandleGameEnd does
    /// nothing while it is false.
    /// </summary>
    private bool canLose;
    private float loseTimer;
    IEnumerator SetCanLoseTrue()
    {
        yield return new WaitForEndOfFrame();
        canLose = true;
        uiCanvas.worldCamera = uiCamera;
    }

    private void OnDisable()
    {
        mIsReelingAudioPlaying = false;
        uiCanvas.worldCamera = null;
        uiCamera.gameObject.SetActive(false);

        OnFishCaught -= fishingRod.FishCaught;
        OnFishLost -= fishingRod.FishLost;

        progressFillImage.fillAmount = 0f;

        fishMarker.localPosition = new Vector3(0.5f, fishMarker.localPosition.y, fishMarker.localPosition.z);
        hookTransform.localPosition = new Vector3(0f, hookTransform.localPosition.y, hookTransform.localPosition.z);

        mFishPosition = 0.5f;
        mHookPosition = 0f;
        
        (fishingRod.cabinGameManager.uiManager as CabinUIManager).ShowBaitUI();

        if (fishingRod.onRod == FishingRod.OnRod.Lure)
        {
            (fishingRod.cabinGameManager.uiManager as CabinUIManager).SetBait(FishingRod.OnRod.Lure);
        }

        mHookVelocity = 0;


    }

    private void Update()
    {
        // Order matters: the visuals read the overlap flag left by the previous frame's
        // UpdateProgress, and HandleGameEnd judges the progress just updated.
        HandleFishVisualWhenInHookArea();

        HandleFishMovement();

        HandleHookMovement();

        UpdateProgress();

        HandleGameEnd();
    }

    #endregion

    #region Private Methods

    private void HandleFishVisualWhenInHookArea()
    {
        if(mIsFishInHookArea)
        {
            // Swings between -rotationRange and +rotationRange; at Time.time 1 and speed 10,
            // PingPong(10, 30) is 10, giving -5 degrees.
            float rotationAngle = Mathf.PingPong(Time.time * rotationSpeed, rotationRange * 2) - rotationRange;
            fishSprite.rotation = Quaternion.Euler(0, 0, rotationAngle);

            // The base is 1 + scaleRange, so with 0.5 the scale cycles between 1.5 and 2.0 while
            // overlapping.
            float scaleMultiplier = Mathf.PingPong(Time.time * scaleSpeed, scaleRange) + 1 + scaleRange;
            fishSprite.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1);

            fishingRod?.ReelIn();

            // Any overlap restarts the lose countdown, so the full timeToLose applies again after
            // the fish leaves the hook.
            if (loseTimer > 0)
                loseTimer = 0;

            
        }
        else 
        { 
            fishSprite.localScale = Vector3.one;
            fishSprite.rotation = Quaternion.Euler(0, 0, 0);

            fishingRod?.ReelOut();
        }
    }

    private void HandleHookMovement()
    {
        HookMoveDirection moveDirection = HookMoveDirection.None;

        float horizontalInput = Input.GetAxis("Horizontal");

        // Bounds are pulled in by half the hook width so the whole hook stays between the pivots;
        // pivots at -300 and 300 with a 100-wide hook give -250 to 250.
        float leftBounds = leftPivot.localPosition.x + hookTransform.sizeDelta.x / 2f;
        float rightBounds = rightPivot.localPosition.x - hookTransform.sizeDelta.x / 2f;

        float lhsOfHook = mHookPosition - (hookTransform.sizeDelta.x / 2f);
        float rhsOfHook = mHookPosition + (hookTransform.sizeDelta.x / 2f);
        mIsHookOnEdgeOfBar = lhsOfHook == leftBounds || rhsOfHook == rightBounds;

        // Movement and velocity are cleared each frame, so the hook stops when input stops.
        mIsHookMoving = false;
        mHookVelocity = 0f;
        if (horizontalInput > 0 && mHookPosition != rhsOfHook)
        {
            mIsHookMoving = true;
            moveDirection = HookMoveDirection.Right;
        }

        if (horizontalInput < 0 && mHookPosition != lhsOfHook)
        {
            mIsHookMoving = true;
            moveDirection = HookMoveDirection.Left;
        }
        
        if(mIsHookMoving)
        {
            switch (moveDirection)
            {
                case HookMoveDirection.Right:
                    // Only the sign of the input matters; at 200 units per second and 60 frames
                    // per second the hook moves about 3.33 units per frame.
                    mHookVelocity = hookMoveSpeed * Time.deltaTime;
                    break;
                case HookMoveDirection.Left:
                    mHookVelocity = -hookMoveSpeed * Time.deltaTime;
                    break;
            }
        }

        mHookPosition += mHookVelocity;
        mHookPosition = Mathf.Clamp(mHookPosition, leftBounds, rightBounds);

        // Multiplying by Vector3.right also zeroes the hook's local y and z each frame.
        hookTransform.localPosition = mHookPosition * Vector3.right;
    }

    private void HandleFishMovement()
    {
        mFishTimer -= Time.deltaTime;

        if (mFishTimer < 0f)
        {
            // Random.value is in 0..1, so with timerMultiplier 3 a draw of 0.4 waits 1.2 seconds
            // before the next destination.
            mFishTimer = Random.value * timerMultiplier;
            mFishDestination = Random.value;
        }

        mFishPosition = Mathf.SmoothDamp(mFishPosition, mFishDestination, ref mFishSpeed, fishMovementSmoothTime);

        float fishMarkerX = fishMarker.localPosition.x;

        // UpdateProgress compares this x directly with the hook's local x, so marker, hook and
        // pivots must share one local space.
        fishMarker.localPosition = Vector3.Lerp(leftPivot.localPosition, rightPivot.localPosition, mFishPosition);
        bool isFishMovingRight = fishMarker.localPosition.x > fishMarkerX;

        // Negative x scale mirrors the marker while it moves right; y and z are copied from this
        // manager's transform, not the marker's.
        fishMarker.localScale = isFishMovingRight ? new Vector3(-1f, transform.localScale.y, transform.localScale.z) : new Vector3(1f, transform.localScale.y, transform.localScale.z);
    }

    private void UpdateProgress()
    {
        float lhsOfHook = mHookPosition - (hookTransform.sizeDelta.x / 2f);
        float rhsOfHook = mHookPosition + (hookTransform.sizeDelta.x / 2f);
        // Strict comparisons mean a marker exactly on a hook edge counts as outside.
        if(fishMarker.localPosition.x > lhsOfHook && fishMarker.localPosition.x < rhsOfHook)
        {
            if (!mIsFishInHookArea)
            {
                mIsFishInHookArea = true;
            }

            if (!mIsReelingAudioPlaying)
            {
                PlayReelingSFX();
            }

            mHookProgress += (progressIncreaseAmount * Time.deltaTime);
        }
        else
        {
            if (mIsFishInHookArea)
            {
                mIsFishInHookArea = false;
                PlayRandomSplashSFX();
            }

            // Leaving does not stop the clip; PlayReelingOutSFX only raises the pitch and clears
            // the flag, so the next entry restarts it with Play.
            if (mIsReelingAudioPlaying)
            {
                PlayReelingOutSFX();
            }
             
            mHookProgress -= (progressDecreaseAmount * Time.deltaTime);
        }

        // Clamping lets the checks in HandleGameEnd reach exactly 1 and 0.
        mHookProgress = Mathf.Clamp01(mHookProgress);

        progressFillImage.fillAmount = mHookProgress;
        progressFillImage.color = progressBarGradient.Evaluate(mHookProgress);
    }

    private void PlayReelingSFX()
    {
        mIsReelingAudioPlaying = true;

        reelAudioSource.pitch = 0.3f;
        reelAudioSource.clip = reelSFX;
        reelAudioSource.volume = reelSFXVolume;
        reelAudioSource.Play();
    }

    private void PlayReelingOutSFX()
    {
        reelAudioSource.pitch = 0.7f;
        mIsReelingAudioPlaying = false;
    }

    void StopAudioSource()
    {
        mIsReelingAudioPlaying = false;
        reelAudioSource.Stop();
    }

    private void PlayRandomSplashSFX()
    {
        // The int overload excludes its upper bound, so the index covers every clip; the array
        // needs at least one entry.
        int random = Random.Range(0, splashSFXArray.Length);
        splashAudioSource.PlayOneShot(splashSFXArray[random], 2f);
    }

    private void HandleGameEnd()
    {
        if (canLose)
        {
            // Win is tested first; either event is raised again on every frame its condition still
            // holds.
            if (mHookProgress >= 1f)
            {
                // Win condition
                HandleWinCondition();
            }
            else if (mHookProgress <= 0f)
            {
                // Lose condition
                loseTimer += Time.deltaTime;
                if(loseTimer > timeToLose)
                {
                    Debug.Log("Handle lose condition");
                    HandleLoseCondition();
                }
            }
        }
    }

    private void HandleLoseCondition()
    {
        OnFishLost?.Invoke();
    }

    private void HandleWinCondition()
    {
        OnFishCaught?.Invoke();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The screen scale factor cancels out: the new width is (bar width - 7) * hookSize, so a
    /// 607-wide bar with hookSize 0.1 gives 60 whatever the current width, which must not be 0.
    /// Only sizeDelta is written.
    /// </summary>
    public void ResizeHook()
    {
        Vector2 referenceResolution = new Vector2(1920, 1080);
        float scaleFactor = Mathf.Min(Screen.width / referenceResolution.x, Screen.height / referenceResolution.y);

        float defaultHookSize = hookTransform.sizeDelta.x;
        float defaultHookScale = defaultHookSize * scaleFactor;
        float desiredHookScale = hookSize * scaleFactor;

        Vector3 hookScale = hookTransform.localScale;
        float fishingBarSize = hookFishBar.sizeDelta.x - 7f;
        
        hookScale.x = (fishingBarSize / defaultHookScale) * desiredHookScale;

        hookTransform.sizeDelta = new Vector2(defaultHookSize * hookScale.x, hookTransform.sizeDelta.y);
    }


    public void SetHookParameters(float hookSize, float hookMoveSpeed)
    {
        this.hookSize = hookSize;
        this.hookMoveSpeed = hookMoveSpeed;

        ResizeHook();
    }

    public void SetProgressParameters(float progressIncreaseAmount, float progressDecreaseAmount)
    {
        this.progressIncreaseAmount = progressIncreaseAmount;
        this.progressDecreaseAmount = progressDecreaseAmount;
    }

    public void SetFishParameters(float timeMultiplier, float fishMovementSmoothTime, FishingRod.OnRod onRod)
    {
        this.timerMultiplier = timeMultiplier;
        this.fishMovementSmoothTime = fishMovementSmoothTime;

        // Bait values show the matching sprite and hide the lure object; Lure shows the lure and
        // hides the bait image.
        switch(onRod)
        {
            case FishingRod.OnRod.Maggots:
                lureGameObject.SetActive(false);
                baitsImage.gameObject.SetActive(true);
                baitsImage.sprite = maggotSprite;
                break;
            case FishingRod.OnRod.SweetCorn:
                lureGameObject.SetActive(false);
                baitsImage.gameObject.SetActive(true);
                baitsImage.sprite = cornSprite;
                break;
            case FishingRod.OnRod.Cheese:
                lureGameObject.SetActive(false);
                baitsImage.gameObject.SetActive(true);
                baitsImage.sprite = cheeseSprite;
                break;
            case FishingRod.OnRod.Prawn:
                lureGameObject.SetActive(false);
                baitsImage.gameObject.SetActive(true);
                baitsImage.sprite = prawnSprite;
                break;
            case FishingRod.OnRod.Lure:
                lureGameObject.SetActive(true);
                baitsImage.gameObject.SetActive(false);
                break;
        }
    }

    #endregion

}
