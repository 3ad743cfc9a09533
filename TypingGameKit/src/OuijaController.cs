/*
 * Drives a Ouija board: parentTransform glides toward randomly chosen board points, while the
 * child planchette is offset by mouse motion, clamped to maxPlanchetteDistance and eased back to
 * center. Update runs target motion, mouse offset, the retarget timer, the move-to-yes timer, the
 * round timer and the drag volume in that order each frame. StartPlaying starts a session that
 * heads for the yes point after timeAfterWhichMoveToYesPoint and fires OnReachingYesPoint once on
 * arrival. ContinuePlaying instead runs a 10 to 15 second round that ends in StopMoving and
 * OnRoundEnd with a rising round index.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using System.Linq;
using System;

public class OuijaController : MonoBehaviour
{
    #region Public Variables
    [Header("Transform Points")]
    [SerializeField] private Transform[] randomPointsOnBoardToMoveTowards;
    [SerializeField] private Transform yesTransformPoint;
    [SerializeField] private Transform noTransformPoint;
    [SerializeField] private Transform parentTransform;
    [SerializeField] private Transform planchetteTransform;
    [SerializeField] float moveSpeed = 5; //How fast the ouija goes to target
    [SerializeField] float mouseMoveSpeed = 5; //How fast the planchette moves based on mouse movement
    [SerializeField] float mouseSensitivity = 1; //How sensitive the mouse movement is
    [SerializeField] float maxPlanchetteDistance = 0.5f; //Max distance away of the planchette away from the center of the board
    [SerializeField] float timeBetweenMoves = 5f; //Time between ouija moving
    [SerializeField] private bool canTakeMouseInput = false;
    [SerializeField] private float fastDragVolume = 0.5f, slowDragVolume = 0.1f;//How loud the move sound is
    [SerializeField] private AudioSource dragSFXAudioSource;
    [SerializeField] private float timeBetweenRounds = 20f;
    [SerializeField] private float timeAfterWhichMoveToYesPoint = 10f; //How long you have to wait before ouija moves to yes point. This is for the continue playing part
    #endregion
    #region Private Variables
    /// <summary>
    /// Starts at 0, so the first timer check arms a retarget straight away.
    /// </summary>
    private float randomPositionMoveTimer = 0; //Time between ouija moving
    private float moveToYesPointTimer;
    private float roundTimer;
    private bool startRound;
    /// <summary>
    /// Passed to OnRoundEnd and then incremented; only Start resets it.
    /// </summary>
    private int roundIndex = 0;

    [SerializeField] bool movingToYesPoint;
    /// <summary>
    /// Makes the timed move to yes happen once; ContinuePlaying sets it true to switch that timer
    /// off.
    /// </summary>
    bool hasStartedMovingToYes;
    /// <summary>
    /// Makes OnReachingYesPoint fire once per approach; MoveTowardsRandomTarget clears it.
    /// </summary>
    bool hasReachedYesPoint;
    bool startMoveYesTimer;
    /// <summary>
    /// Armed by HandleMoveTimer and used up on arrival, so a new random point is chosen only after
    /// the timer has elapsed and the current target has been reached.
    /// </summary>
    bool canMoveToNextTarget;

    Vector3 initialPosition; //This is the position first thing when exe. is started
    Transform currentTarget;
    bool canRandomlyMove;

    bool hasReachedRandomPoint;

    //For mouse input
    float mouseX;
    float mouseY;

    /// <summary>
    /// True when the parent moved this frame; it selects the fast drag volume.
    /// </summary>
    bool parentIsMoving;
    public event System.Action OnReachingYesPoint;
    public event Action<int> OnRoundEnd; //Useful for when the round ends
    #endregion

    void Start()
    {
        roundIndex = 0;
        roundTimer = timeBetweenRounds;
        hasReachedYesPoint = false;
        hasStartedMovingToYes = false;
        movingToYesPoint = false;
        moveToYesPointTimer = timeAfterWhichMoveToYesPoint;
        initialPosition = parentTransform.position;
    }

    /// <summary>
    /// Whole round for endings. Moves around randomly and has a timer,
    /// </summary>
    public void StartPlaying()
    {
        GenericAudioReferences.instance.lowAndDeep.Play();
        dragSFXAudioSource.Play();
        hasReachedYesPoint = false;
        moveToYesPointTimer = timeAfterWhichMoveToYesPoint;
        hasStartedMovingToYes = false;
        movingToYesPoint = false;

        canTakeMouseInput = true;
        startMoveYesTimer = true;

        startMoveYesTimer = true;
        canRandomlyMove = true;
        // Picks the first target at once rather than waiting for arrival.
        MoveTowardsRandomTarget();
    }

    public void ContinuePlaying()
    {
        GenericAudioReferences.instance.lowAndDeep.Play();
        dragSFXAudioSource.Play();
        hasReachedYesPoint = true;
        hasStartedMovingToYes = true;
        movingToYesPoint = false;
        canTakeMouseInput = true;
        startMoveYesTimer = false;

        canRandomlyMove = true;
        // The integer overload excludes the maximum, so rounds last 10 to 15 seconds.
        timeBetweenRounds = UnityEngine.Random.Range(10, 16);
        roundTimer = timeBetweenRounds;
        startRound = true;
        MoveTowardsRandomTarget();
    }

    void MoveTowardsRandomTarget()
    {
        hasReachedYesPoint = false;
        // Uniform pick that can repeat the current point; the array must be non-empty or the
        // indexing throws.
        int index = UnityEngine.Random.Range(0, randomPointsOnBoardToMoveTowards.Length);
        currentTarget = randomPointsOnBoardToMoveTowards[index];
    }


    void Update()
    {
        MoveTowardsTarget();
        HandleMouseMovement();

        HandleMoveTimer();
        HandleMoveToYesTimer();
        HandleRoundTimer();
        HandleDragVolume();
    }

    void HandleDragVolume()
    {
        float drag = 0;
        if (parentIsMoving)
            drag = fastDragVolume;
        else if (mouseX != 0 || mouseY != 0)
            drag = slowDragVolume;
        else
            drag = 0;

        // Each frame kills the previous fade and starts a new 0.2 s fade, so the volume keeps
        // chasing the latest fast, slow or silent level.
        dragSFXAudioSource.DOKill();
        dragSFXAudioSource.DOFade(drag, 0.2f);
    }

    void HandleRoundTimer()
    {
        if (startRound)
            roundTimer -= Time.deltaTime;

        // startRound is cleared here, so the end fires once per round.
        if (roundTimer <= 0 && startRound)
        {
            startRound = false;
            StopMoving();
            OnRoundEnd?.Invoke(roundIndex);
            roundIndex++;
        }
    }

    void HandleMoveToYesTimer()
    {
        // Counts down only after StartPlaying and before the move to yes has begun.
        if (!hasStartedMovingToYes && startMoveYesTimer)
            moveToYesPointTimer -= Time.deltaTime;

        if (moveToYesPointTimer <= 0 && !hasStartedMovingToYes)
        {
            canTakeMouseInput = false;
            MoveToYes();
            hasStartedMovingToYes = true;
        }
    }

    /// <summary>
    /// The countdown pauses while heading to yes. When it elapses, it arms a retarget and restarts
    /// at timeBetweenMoves, so with 5 s a new point is chosen at most every 5 s, and later if the
    /// target is still far off.
    /// </summary>
    void HandleMoveTimer()
    {
        if (!movingToYesPoint && canRandomlyMove)
            randomPositionMoveTimer -= Time.deltaTime;

        if (randomPositionMoveTimer <= 0 && canRandomlyMove)
        {
            canMoveToNextTarget = true;
            randomPositionMoveTimer = timeBetweenMoves; //Reset the time between ouija move to move towards next target

            if (movingToYesPoint)
            {
                canMoveToNextTarget = false;
                canTakeMouseInput = false;
            }
        }
    }

    void MoveTowardsTarget()
    {
        if (currentTarget == null) return; 

        //Move the Ouija towards the target
        var previousPosition = parentTransform.position;
        // MoveTowards caps each step at moveSpeed times deltaTime and never overshoots; moveSpeed
        // 5 at 60 fps gives about 0.083 units a frame.
        parentTransform.position = Vector3.MoveTowards(parentTransform.position, currentTarget.position, moveSpeed * Time.deltaTime);
        parentIsMoving = previousPosition != parentTransform.position;

        // Within 0.01 units counts as arrival.
        if (Vector3.Distance(parentTransform.position, currentTarget.position) < 0.01f)
        {
            hasReachedRandomPoint = true;

            //Move towards next target
            if (canMoveToNextTarget)
            {
                hasReachedRandomPoint = false;
                MoveTowardsRandomTarget();
                canMoveToNextTarget = false;
            }

            if (movingToYesPoint)
            {
                canTakeMouseInput = false;
                // Recenters the planchette every frame while parked on yes, on top of the
                // recentering in HandleMouseMovement.
                planchetteTransform.localPosition = Vector3.Lerp(planchetteTransform.localPosition, Vector3.zero, Time.deltaTime * moveSpeed);

                if (!hasReachedYesPoint)
                {
                    Debug.Log("OnReaching Yes Point invoked");
                    GenericAudioReferences.instance.lowAndDeep.Play();
                    OnReachingYesPoint?.Invoke();
                    hasReachedYesPoint = true;
                }

            }
        }
    }

    void HandleMouseMovement()
    {
        if (canTakeMouseInput)
        {
            mouseX = Input.GetAxis("Mouse X");
            mouseY = Input.GetAxis("Mouse Y");
        }
        else
        {
            mouseX = 0;
            mouseY = 0;
        }

        // The target offset is this frame's mouse delta with X negated, so the planchette leans
        // with motion and settles back when the mouse stops.
        Vector3 newPlanchettePosition = new Vector3(-mouseX, mouseY, 0) * mouseSensitivity;
        planchetteTransform.localPosition = Vector3.Lerp(planchetteTransform.localPosition, newPlanchettePosition, Time.deltaTime * mouseMoveSpeed * mouseSensitivity);

        Vector3 currentPlanchettePosition = planchetteTransform.localPosition;
        if (currentPlanchettePosition.magnitude > maxPlanchetteDistance)
        {
            // For example, an offset of (0.6, 0.8, 0) has magnitude 1, and with a max of 0.5 it
            // becomes (0.3, 0.4, 0).
            planchetteTransform.localPosition = currentPlanchettePosition.normalized * maxPlanchetteDistance;
        }

        if (mouseX == 0 && mouseY == 0) //Move towards (0, 0, 0) when no mouse input
            planchetteTransform.localPosition = Vector3.Lerp(planchetteTransform.localPosition, Vector3.zero, Time.deltaTime * mouseMoveSpeed);
    }

    /// <summary>
    /// With movingToYesPoint set, the retarget timer pauses and arrival fires OnReachingYesPoint.
    /// </summary>
    public void MoveToYes()
    {
        movingToYesPoint = true;
        currentTarget = yesTransformPoint;
        canMoveToNextTarget = false;
        canTakeMouseInput = false;
    }

    public void StopMoving()
    {
        dragSFXAudioSource.volume = 0;
        dragSFXAudioSource.Stop();
        canMoveToNextTarget = false;
        canTakeMouseInput = false;
        // A null target makes MoveTowardsTarget return early, which freezes the board.
        currentTarget = null;
        canRandomlyMove = false;
    }
}
