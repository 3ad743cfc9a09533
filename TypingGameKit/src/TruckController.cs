/*
 * Drives a four-wheel vehicle through Unity WheelColliders under a small state machine. Awake
 * starts it in WaitingForInput with front-wheel torque, Update switches to DrivingRV on the first
 * axis input, and FixedUpdate routes each physics step by rvState and by whether the player is
 * talking. HandleMotor turns the axes into motor torque, brake torque and steering, using wheel
 * rpm for limits and sounds, while HandleSteeringWheel eases a virtual velocity that tilts the
 * steering handle. TurnOffCar and TurnOnCar move between GotUp and StoppedRV, and the trigger
 * callbacks report parking-zone entry and exit.
 */
using System.Collections;
using UnityEngine;

public class TruckController : MonoBehaviour
{
    /// <summary>
    /// WaitingForInput creeps forward without input, DrivingRV and StoppedRV both hand control to
    /// HandleMotor, and GotUp holds every wheel with brake torque.
    /// </summary>
    public enum RVState
    {
        WaitingForInput,
        DrivingRV,
        StoppedRV,
        GotUp
    }

    public CabinGameManager cabinGameManager;
    public CabinPlayerController cabinPlayerController;
    public CabinUIManager cabinUIManager;
    public Rigidbody rigidbody;
    /// <summary>
    /// Forward wheel-rpm ceiling in fast mode; above it HandleMotor drops motor torque to zero
    /// until the rpm falls back.
    /// </summary>
    public float maxRPM = 300;
    /// <summary>
    /// currentVelocity is never given to the physics; it only scales how far HandleSteeringWheel
    /// tilts the steering handle.
    /// </summary>
    float maxVelocity = 2f;
    float maxReverseVelocity = 2f;
    float accelerateValue = 0.1f;
    float decelerateValue = 0.2f;
    private float currentVelocity;
    private float speed;
    [SerializeField] private float acceleration = 500f;
    [SerializeField] private float breakingForce = 300f;
    [SerializeField] private float maxTurnAngle = 15f;

    [SerializeField] private float initAcceleration = 500f;
   
    /// <summary>
    /// Awake sets the rigidbody's centre of mass 0.9 units below its origin on Y, once.
    /// </summary>
    float comShift = -0.9f;
    public Transform steeringHandle;
    public float handelingFactor = 3;
    float lerpSpeed = 3f;

    [SerializeField] private WheelCollider frontRight;
    [SerializeField] private WheelCollider frontLeft;
    [SerializeField] private WheelCollider backRight;
    [SerializeField] private WheelCollider backLeft;

    [SerializeField] private Transform frontRightTransform;
    [SerializeField] private Transform frontLeftTransform;
    [SerializeField] private Transform backRightTransform;
    [SerializeField] private Transform backLeftTransform;

    [SerializeField] private float lockedAcceleration;
    [SerializeField] private float currentAcceleration;
    [SerializeField] private float currentBreakForce;
    [SerializeField] private float currentTurnAngle;

    public Transform needleRpm;
    public Transform needleSpeed;
    public Transform needleFuel;

    [SerializeField] private float rpmMinAngle;
    [SerializeField] private float rpmMaxAngle;

    [SerializeField] private float speedMinAngle;
    [SerializeField] private float speedMaxAngle;

    [SerializeField] private float fuelMinAngle;
    [SerializeField] private float fuelMaxAngle;

    /// <summary>
    /// Latch so the single-shot acceleration sound plays once per forward press; reverse or neutral
    /// input clears it, and in slow mode it also gates the GetOut prompt.
    /// </summary>
    public bool justPressedAcc;

    public GameObject headLight1;
    public GameObject headLight2;
    public GameObject breakLight1;
    public GameObject breakLight2;

    public MeshRenderer rvExternal;
    public Material rvExternalEmissive;
    public Material rvExternalNonEmissive;

    /// <summary>
    /// Set and cleared only by EnterDestination and ExitDestination.
    /// </summary>
    public bool isCloseToDestination;

    /// <summary>
    /// Selects the HandleMotor branch: false uses the maxRPM ceiling, true keeps the mean forward
    /// rpm around 40 to 50 by braking.
    /// </summary>
    public bool rvSlowDown;
    public BoxCollider boundsCollider;

    public GameObject bag;
    public bool bagOutsideRV;

    [SerializeField]
    private DrivingCam drivingCam;
    [SerializeField]
    private FovZoom fov;
    /// <summary>
    /// Makes sure CabinGameManager.CarStopped is called once per stop; any new throttle input
    /// clears it.
    /// </summary>
    bool carStopped = false;

    public RVState rvState;

    /// <summary>
    /// Mean of the two front wheels' rpm, written at the end of each FixedUpdate, so HandleMotor
    /// reads the value from the previous physics step.
    /// </summary>
    public float avgRPM;

    [SerializeField] AudioSource idleAS;
    [SerializeField] AudioSource startAS;
    public AudioSource accelerateAS;
    [SerializeField] AudioSource accelerateSingleShotAS;
    [SerializeField] AudioSource reverseAS;
    [SerializeField] AudioSource keyOutAS;
    [SerializeField] AudioSource handBrakeAS;
    [SerializeField] AudioSource keyTurnAS;

    [SerializeField] GameObject hornCollider;
    [SerializeField] AudioSource HornAudioSource;
    [SerializeField] LayerMask layerMask;

    [SerializeField] private GameObject mikeLight;
    [SerializeField] public GameObject doorCollider;
    [SerializeField] public TruckBackDoor truckBackDoor;
    [SerializeField] private Radio radio;
    public GameObject insidePointLight;

    public GameObject snowCover;

    #region Bobble Head
    public Animator bobbleHeadAnimator;
    #endregion

    #region Debug
    [Header("Testing")]
    public Transform TruckPositionOutsideCabin;
    #endregion

    void Awake()
    {
        // Clears rvSlowDown so the first drive uses the maxRPM ceiling.
        FastTruck();
        rvState = RVState.WaitingForInput;
        currentAcceleration = 500f;
        frontRight.motorTorque = currentAcceleration;
        frontLeft.motorTorque = currentAcceleration;

        // currentBreakForce still holds its inspector value here, so the wheels start with that
        // brake torque.
        frontRight.brakeTorque = currentBreakForce;
        frontLeft.brakeTorque = currentBreakForce;
        backRight.brakeTorque = currentBreakForce;
        backLeft.brakeTorque = currentBreakForce;

        // GetComponent replaces any rigidbody assigned in the inspector before the centre of mass
        // is set on it.
        rigidbody = GetComponent<Rigidbody>();
        rigidbody.centerOfMass = new Vector3(0, comShift, 0);

        // Subscribing in Awake wires the get-up input to the manager's MoveToFPC before any Start
        // runs.
        cabinGameManager.inputManager.OnGetUp += cabinGameManager.MoveToFPC;
    }

    void Start()
    {
        if (cabinGameManager.CurrentSequence == SequenceType.DrivingToCabin)
        {
            cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Drive"));
        }
    }

    private void FixedUpdate()
    {
        // While the player is talking, all four wheels get full brake torque and nothing else
        // runs, so the motor torque from the previous step stays on the wheels.
        if (cabinGameManager.playerTalking)
        {
            frontRight.brakeTorque = breakingForce;
            frontLeft.brakeTorque = breakingForce;
            backRight.brakeTorque = breakingForce;
            backLeft.brakeTorque = breakingForce;
        }
        else if (rvState == RVState.WaitingForInput)
        {
            // Apply a continuous motor torque
            if (frontLeft.rpm > 200f || frontRight.rpm > 200f)
            {
                currentAcceleration = 0;
                frontRight.motorTorque = currentAcceleration;
                frontLeft.motorTorque = currentAcceleration;
            }
            else
            {
                currentAcceleration = 1000f;
                frontRight.motorTorque = currentAcceleration;
                frontLeft.motorTorque = currentAcceleration;
            }
            UpdateWheel(frontRight, frontRightTransform);
            UpdateWheel(frontLeft, frontLeftTransform);
            UpdateWheel(backRight, backRightTransform);
            UpdateWheel(backLeft, backLeftTransform);

            // Keep moving forward at a slow speed
            currentVelocity = maxVelocity;
        }
        else if (rvState == RVState.DrivingRV || rvState == RVState.StoppedRV)
        {
            // HandleMotor runs before HandleSteeringWheel, and with no vertical input both decay
            // currentVelocity in the same step.
            HandleMotor();
            HandleSteeringWheel();
        }
        else if (rvState == RVState.GotUp)
        {
            frontRight.brakeTorque = breakingForce;
            frontLeft.brakeTorque = breakingForce;
            backRight.brakeTorque = breakingForce;
            backLeft.brakeTorque = breakingForce;
        }
        // The needles update in every state, including while braked or kinematic.
        HandleNeedles();

        avgRPM = (frontLeft.rpm + frontRight.rpm) / 2;
    }

    private void Update()
    {
        if (rvState == RVState.WaitingForInput)
        {
            // Any nonzero axis, steering alone included, leaves WaitingForInput; the next
            // FixedUpdate then hands control to HandleMotor.
            if ((Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0))
            {
                cabinUIManager.ClearControlsText();
                rvState = RVState.DrivingRV;
                carStopped = false;
            }
        }

        // PlayHorn is polled in Update because it reads Input.GetMouseButtonDown, which is true
        // for one frame only.
        PlayHorn();
    }

    #region Movement
    /// <summary>
    /// Each physics step, builds currentAcceleration and currentBreakForce from the vertical axis,
    /// wheel rpm and rvSlowDown, then writes them to the wheels along with the steering angle. Only
    /// the front wheels get motor torque and steering; all four get brake torque. With no vertical
    /// input it brakes, and once the mean front rpm is within ±10 it enters StoppedRV and tells the
    /// manager.
    /// </summary>
    private void HandleMotor()
    {
        // stop the car by taking the hands off the wheel

        // when rv speed is fast
        if (rvSlowDown == false)
        {
            // when moving forward
            if (Input.GetAxis("Vertical") > 0)
            {
                // release the acceleration once the wheels exceed the max rpm
                if (frontLeft.rpm > maxRPM || frontRight.rpm > maxRPM)
                {
                    currentAcceleration = 0;
                }
                else
                {
                    currentAcceleration = acceleration * Input.GetAxis("Vertical");
                }

                // apply the brakes while the wheels are still turning backward
                if (frontLeft.rpm < -20)
                {
                    currentBreakForce = breakingForce;
                }
                else
                {
                    currentBreakForce = 0;
                }

                if (rvState != RVState.DrivingRV)
                {
                    rvState = RVState.DrivingRV;
                    cabinUIManager.ClearControlsText();
                    carStopped = false;
                }

                if (!justPressedAcc)
                {
                    accelerateSingleShotAS.Play();
                    justPressedAcc = true;
                }

                // Switching to forward fades out the reverse loop over 0.25 seconds.
                if (reverseAS.isPlaying)
                    StartCoroutine(FadeAudioSource.FadeToZeroAndReset(reverseAS, 0.25f));

                // Play accelerate sound if not playing
                if (!accelerateAS.isPlaying && (((frontLeft.rpm + frontRight.rpm) / 2) > 100f))
                {
                    accelerateAS.volume = 0.5f;
                    accelerateAS.Play();
                }
                else if (accelerateAS.isPlaying && (((frontLeft.rpm + frontRight.rpm) / 2) < 100f))
                {
                    StartCoroutine(FadeAudioSource.FadeToZeroAndReset(accelerateAS, 0.25f));
                }

                // The bobble head resumes only after being paused by a stop, and only once the
                // mean passes 10 rpm in the driving direction.
                if (bobbleHeadAnimator.speed == 0f)
                {
                    if ((((frontLeft.rpm + frontRight.rpm) / 2) > 10f))
                    {
                        bobbleHeadAnimator.speed = 1f;
                    }
                }
            }

            // when moving backward
            else if (Input.GetAxis("Vertical") < 0)
            {
                // (Inverted RPM) release the acceleration once the wheels exceed -200 rpm
                if (avgRPM < -200)
                {
                    currentAcceleration = 0;
                }
                else
                {
                    currentAcceleration = acceleration * Input.GetAxis("Vertical");
                }

                // while the wheels are still turning forward
                if (avgRPM > 0)
                {
                    // apply the brakes
                    currentBreakForce = breakingForce;
                }
                // otherwise directly release the brakes so it will be automatic
                else
                {
                    currentBreakForce = 0;
                }

                if (rvState != RVState.DrivingRV)
                {
                    rvState = RVState.DrivingRV;
                    carStopped = false;
                    cabinUIManager.ClearControlsText();
                }

                if (justPressedAcc)
                {
                    justPressedAcc = false;
                }

                // Play reverse sound if not playing
                if (!reverseAS.isPlaying && (((frontLeft.rpm + frontRight.rpm) / 2) < 0))
                {
                    reverseAS.volume = 0.5f;
                    reverseAS.Play();
                }

                if (accelerateAS.isPlaying)
                    StartCoroutine(FadeAudioSource.FadeToZeroAndReset(accelerateAS, 0.25f));

                if (bobbleHeadAnimator.speed == 0f)
                {
                    if ((((frontLeft.rpm + frontRight.rpm) / 2) < -10f))
                    {
                        bobbleHeadAnimator.speed = 1f;
                    }
                }
            }
            // else brake until the car stops
            else
            {
                justPressedAcc = false;
                currentBreakForce = breakingForce;

                // keep the driving with some velocity forward
                if (currentVelocity > 0)
                {
                    currentVelocity -= decelerateValue * Time.fixedDeltaTime;
                }
                // keep the driving with some velocity reverse
                else if (currentVelocity < 0)
                {
                    currentVelocity += accelerateValue * Time.fixedDeltaTime;
                }

                if (reverseAS.isPlaying)
                    StartCoroutine(FadeAudioSource.FadeToZeroAndReset(reverseAS, 0.25f));

                if (accelerateAS.isPlaying)
                    StartCoroutine(FadeAudioSource.FadeToZeroAndReset(accelerateAS, 0.25f));

                // A mean within ±10 rpm counts as stopped: the bobble head pauses and the state is
                // set to StoppedRV each step, while carStopped limits the manager call and GetOut
                // prompt to once per stop.
                if ((((frontLeft.rpm + frontRight.rpm) / 2) < 10f) && (((frontLeft.rpm + frontRight.rpm) / 2) > -10f))
                {
                    bobbleHeadAnimator.speed = 0f;
                    rvState = RVState.StoppedRV;

                    if (!carStopped)
                    {
                        cabinGameManager.CarStopped();

                        carStopped = true;

                        // The GetOut prompt is not shown while the player is talking.
                        if (!cabinGameManager.playerTalking)
                        {
                            cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetOut"));
                        }
                    }
                }
            }

        }
        else // when rv is slowed down
        {
            // when moving forward
            if (Input.GetAxis("Vertical") > 0)
            {
                // release the acceleration above 50 rpm and brake to keep the speed low
                if (avgRPM > 50)
                {
                    currentBreakForce = breakingForce;
                    currentAcceleration = 0;
                }
                else if (avgRPM > 40 && avgRPM < 50)
                {
                    currentAcceleration = 0;
                    currentBreakForce = 0;
                }
                else
                {
                    currentAcceleration = acceleration * Input.GetAxis("Vertical");
                    currentBreakForce = 0;
                }

                if (rvState != RVState.DrivingRV)
                {
                    carStopped = false;
                    rvState = RVState.DrivingRV;
                    cabinUIManager.ClearControlsText();
                }

                // The accelerate loop starts only on a fresh press while the mean is under 150
                // rpm; justPressedAcc then blocks it until the press ends.
                if ((((frontLeft.rpm + frontRight.rpm) / 2) < 150) && (!accelerateAS.isPlaying) && (!justPressedAcc))
                {
                    accelerateAS.Play();
                    justPressedAcc = true;
                }

            }

            // when moving backward
            else if (Input.GetAxis("Vertical") < 0)
            {
                // (Inverted RPM) release the acceleration once a wheel exceeds -200 rpm
                if (frontLeft.rpm < -200 || frontRight.rpm < -200)
                {
                    currentAcceleration = 0;
                }
                else
                {
                    currentAcceleration = acceleration * Input.GetAxis("Vertical");
                }

                // while the wheels are still turning forward faster than 20 rpm
                if (frontLeft.rpm > 20)
                {
                    // apply the brakes
                    currentBreakForce = breakingForce;
                }
                // otherwise directly release the brakes so it will be automatic
                else
                {
                    currentBreakForce = 0;
                }

                if (rvState != RVState.DrivingRV)
                {
                    carStopped = false;
                    rvState = RVState.DrivingRV;
                    cabinUIManager.ClearControlsText();
                }

                if (justPressedAcc)
                {
                    justPressedAcc = false;
                }
            }
            // else brake until the car stops
            else
            {
                currentBreakForce = breakingForce;

                // keep the driving with some velocity forward
                if (currentVelocity > 0)
                {
                    currentVelocity -= decelerateValue * Time.fixedDeltaTime;
                }
                // keep the driving with some velocity reverse
                else if (currentVelocity < 0)
                {
                    currentVelocity += accelerateValue * Time.fixedDeltaTime;
                }

                // A slow-mode stop reports to the manager once, like fast mode, but does not pause
                // the bobble head.
                if ((((frontLeft.rpm + frontRight.rpm) / 2) < 10f) && (((frontLeft.rpm + frontRight.rpm) / 2) > -10f))
                {

                    rvState = RVState.StoppedRV;

                    if (!carStopped)
                    {
                        cabinGameManager.CarStopped();
                        carStopped = true;
                    }
                }


                // In slow mode the GetOut prompt appears on the first neutral step after a forward
                // press, whether or not the wheels have stopped.
                if (justPressedAcc)
                {
                    if (!cabinGameManager.playerTalking)
                    {
                        cabinUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetOut"));
                    }

                    justPressedAcc = false;
                }
            }
        }


        // apply motor torque
        frontRight.motorTorque = currentAcceleration;
        frontLeft.motorTorque = currentAcceleration;

        // apply break torque
        frontRight.brakeTorque = currentBreakForce;
        frontLeft.brakeTorque = currentBreakForce;
        backRight.brakeTorque = currentBreakForce;
        backLeft.brakeTorque = currentBreakForce;

        // rotate the steering
        currentTurnAngle = maxTurnAngle * Input.GetAxis("Horizontal");
        frontRight.steerAngle = currentTurnAngle;
        frontLeft.steerAngle = currentTurnAngle;

        // update the physical position of wheels
        UpdateWheel(frontRight, frontRightTransform);
        UpdateWheel(frontLeft, frontLeftTransform);
        UpdateWheel(backRight, backRightTransform);
        UpdateWheel(backLeft, backLeftTransform);
    }

    /// <summary>
    /// Copies the collider's simulated world pose, including suspension travel and wheel spin, onto
    /// the visible wheel transform.
    /// </summary>
    private void UpdateWheel(WheelCollider col, Transform trans)
    {
        Vector3 position;
        Quaternion rotation;

        col.GetWorldPose(out position, out rotation);

        trans.position = position;
        trans.rotation = rotation;
    }

    /// <summary>
    /// SlowTruck and FastTruck only flip rvSlowDown, which HandleMotor reads on its next step.
    /// </summary>
    public void SlowTruck()
    {
        rvSlowDown = true;
    }
    public void FastTruck()
    {
        rvSlowDown = false;
    }

    /// <summary>
    /// Moves the virtual currentVelocity according to the vertical axis, then eases the steering
    /// handle toward a roll set by steering input times the size of that velocity.
    /// </summary>
    private void HandleSteeringWheel()
    {
        if (Input.GetAxis("Vertical") > 0)
        {
            // Forward input raises it 0.1 per second up to maxVelocity times the axis; on reaching
            // that target it is set just under maxVelocity (2 minus one step), whatever the axis
            // value.
            if (currentVelocity < maxVelocity * Input.GetAxis("Vertical"))
            {
                currentVelocity += accelerateValue * Time.fixedDeltaTime;
            }
            else
            {
                currentVelocity = maxVelocity;
                currentVelocity -= accelerateValue * Time.fixedDeltaTime;
            }
        }
        else if (Input.GetAxis("Vertical") < 0)
        {
            // Reverse input lowers it 0.4 per second while it is above -maxReverseVelocity.
            if (currentVelocity > maxReverseVelocity * -1)
            {
                currentVelocity -= decelerateValue * 2 * Time.fixedDeltaTime;
            }
        }
        else
        {
            if (currentVelocity > 0)
            {
                currentVelocity -= decelerateValue * Time.fixedDeltaTime;
            }
            else if (currentVelocity < 0)
            {
                currentVelocity += accelerateValue * Time.fixedDeltaTime;
            }
        }

        // For example, horizontal 1 and currentVelocity 2 give amount 6 and a target roll of -18
        // degrees about Z, with the X tilt fixed at 23.932 degrees.
        var amount = Input.GetAxis("Horizontal") * Mathf.Abs(currentVelocity) * 3f;
        Quaternion rot = Quaternion.Euler(23.932f, 0, amount * -3);
        steeringHandle.localRotation = Quaternion.Lerp(steeringHandle.localRotation, rot, 6f * Time.fixedDeltaTime);
    }
    #endregion

    #region Needles
    /// <summary>
    /// Maps wheel rpm and body speed to needle angles and eases each needle toward them. The rpm
    /// fraction is the front wheels' sum over 400, that is their mean over 200, so a mean of 100
    /// puts the needle halfway; Mathf.Lerp clamps, so above 200 the needle stays at max and reverse
    /// stays at min. Speed uses velocity magnitude over 13 units per second, also clamped.
    /// </summary>
    private void HandleNeedles()
    {
        float newAngleRpm = Mathf.Lerp(rpmMinAngle, rpmMaxAngle, ((frontRight.rpm + frontLeft.rpm) / 400));
        // Only the Z angle changes; X and Y keep the needle's current world rotation.
        Quaternion newRotationRpm = Quaternion.Euler(needleRpm.rotation.eulerAngles.x, needleRpm.rotation.eulerAngles.y, newAngleRpm);
        needleRpm.rotation = Quaternion.Lerp(needleRpm.rotation, newRotationRpm, 2* Time.fixedDeltaTime);

        float newAngleSpeed = Mathf.Lerp(speedMinAngle, speedMaxAngle, (rigidbody.velocity.magnitude / 13));
        Quaternion newRotationSpeed = Quaternion.Euler(needleSpeed.rotation.eulerAngles.x, needleSpeed.rotation.eulerAngles.y, newAngleSpeed);
        needleSpeed.rotation = Quaternion.Lerp(needleSpeed.rotation, newRotationSpeed, 2 *  Time.fixedDeltaTime);
    }
    #endregion

    #region Lights
    /// <summary>
    /// rvExternal.material gives this renderer its own material instance, while the two Material
    /// fields change the shared assets directly.
    /// </summary>
    public void TurnOffLights()
    {
        headLight1.SetActive(false);
        headLight2.SetActive(false);
        breakLight1.SetActive(false);
        breakLight2.SetActive(false);

        rvExternal.material.DisableKeyword("_EMISSION");
        rvExternalEmissive.DisableKeyword("_EMISSION");
        rvExternalNonEmissive.DisableKeyword("_EMISSION");
    }
    public void TurnOnLights()
    {
        headLight1.SetActive(true);
        headLight2.SetActive(true);
        breakLight1.SetActive(true);
        breakLight2.SetActive(true);

        rvExternal.material.EnableKeyword("_EMISSION");
        rvExternalEmissive.EnableKeyword("_EMISSION");
        rvExternalNonEmissive.EnableKeyword("_EMISSION");
    }
    #endregion

    #region Triggers
    /// <summary>
    /// Same effect as FastTruck: clears rvSlowDown, so HandleMotor goes back to the maxRPM ceiling.
    /// </summary>
    public void ResetMaxRPM()
    {
        rvSlowDown = false;
    }

    public void EnterDestination()
    {
        isCloseToDestination = true;
    }

    public void ExitDestination()
    {
        isCloseToDestination = false;
    }

    /// <summary>
    /// With completely set, lights and radio also go off; otherwise only the engine idle stops. The
    /// rigidbody becomes kinematic, which freezes the vehicle, and GotUp leaves FixedUpdate only
    /// braking.
    /// </summary>
    public void TurnOffCar(bool completely, bool playSFX = true)
    {
        if (playSFX)
        {
            keyOutAS.Play();
            handBrakeAS.Play();
        }
        idleAS.Stop();
        if(completely == true)
        {
            TurnOffLights();
            radio.Stop(playSFX);
        }
        mikeLight.SetActive(true);
        rigidbody.isKinematic = true;
        if (snowCover != null) snowCover?.SetActive(false);

        bobbleHeadAnimator.speed = 0f;
        rvState = RVState.GotUp;       
    }
    /// <summary>
    /// Undoes TurnOffCar, always restoring lights, and ends in StoppedRV so HandleMotor runs but
    /// waits for throttle.
    /// </summary>
    public void TurnOnCar()
    {
        keyTurnAS.Play();
        mikeLight.SetActive(false);
        idleAS.Play();
        startAS.Play();
        rigidbody.isKinematic = false;
        TurnOnLights();
        if (snowCover != null) snowCover?.SetActive(true);
        rvState = RVState.StoppedRV;
    }

    /// <summary>
    /// Only in the Driving player state and with the horn silent: a ray of up to 20 units from the
    /// main camera through the mouse, filtered by layerMask, must hit hornCollider on the frame the
    /// left button goes down.
    /// </summary>
    public void PlayHorn()
    {
        if (HornAudioSource.isPlaying || cabinGameManager.currentPlayerState != CabinGameManager.PlayerState.Driving)
            return;

        RaycastHit hit;

        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20, layerMask))
        {
            if (Input.GetMouseButtonDown(0) && hit.collider.gameObject.gameObject == hornCollider.gameObject)
            {
                StartCoroutine(PlayingHorn());
            }
        }
    }

    /// <summary>
    /// The horn sounds for at least 0.35 seconds, then stops as soon as the button is released or
    /// the clip ends.
    /// </summary>
    IEnumerator PlayingHorn()
    {
        HornAudioSource.Play();
        yield return new WaitForSeconds(0.35f);
        bool canExit = false;
        while (!canExit)
        {
            if (!Input.GetMouseButton(0))
                canExit = true;
            if (!HornAudioSource.isPlaying)
                canExit = true;
            yield return null;
        }

        HornAudioSource.Stop();
    }

    /// <summary>
    /// Zones are reported only while the player state is Driving or TalkingDriving. Entering
    /// ParkingArea or leaving AntiParkingArea counts as parked; leaving ParkingArea or entering
    /// AntiParkingArea counts as left.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("ParkingArea"))
        {
            if(cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Driving || cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.TalkingDriving)
            {
                cabinGameManager.CarParkedInParkingZone();
            }
        }

        if (other.CompareTag("AntiParkingArea"))
        {
            if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Driving || cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.TalkingDriving)
            {
                cabinGameManager.CarLeftParkingZone();
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("ParkingArea"))
        {
            if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Driving || cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.TalkingDriving)
            {
                cabinGameManager.CarLeftParkingZone();
            }
        }

        if (other.CompareTag("AntiParkingArea"))
        {
            if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Driving || cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.TalkingDriving)
            {
                cabinGameManager.CarParkedInParkingZone();
            }
        }
    }

    /// <summary>
    /// Called every physics step inside an AntiParkingArea, so CarLeftParkingZone keeps being sent
    /// even when a ParkingArea is entered at the same time.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("AntiParkingArea"))
        {
            if (cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.Driving || cabinGameManager.currentPlayerState == CabinGameManager.PlayerState.TalkingDriving)
            {
                cabinGameManager.CarLeftParkingZone();
            }
        }
    }
    #endregion

    #region Misc
    public void SpaceToGetUp()
    {
        StartCoroutine(GetUpHelpCall());
    }
    #endregion

    /// <summary>
    /// Waits until the end of the current frame before showing the GetUp prompt through the
    /// manager's uiManager cast to CabinUIManager.
    /// </summary>
    IEnumerator GetUpHelpCall()
    {
        yield return new WaitForEndOfFrame();
        (cabinGameManager.uiManager as CabinUIManager).ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));
    }

    /// <summary>
    /// Skips driving: sets GotUp, makes the rigidbody kinematic and moves the vehicle to
    /// TruckPositionOutsideCabin.
    /// </summary>
    public void TestingModeStartOutsideAwake()
    {
        rvState = RVState.GotUp;
        rigidbody.isKinematic = true;
        transform.position = TruckPositionOutsideCabin.position;
        transform.rotation = TruckPositionOutsideCabin.rotation;
    }
}
