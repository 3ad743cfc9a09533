/*
 * Shakes the attached camera by offsetting its local position and rotation with Perlin noise,
 * scaled by a trauma value kept between 0 and 1. Setting Trauma clamps the value and starts a
 * ShakeJob coroutine when none is running and at least one axis can move. The job samples noise
 * every frame while trauma is above zero. After that it eases the camera back toward the pose
 * stored in Start and snaps it there exactly. BurstShake, RestartTrauma, StopTrauma and
 * FrequencyToZero only change trauma, frequency or translation magnitude; the running job reads
 * those fields each frame, so the changes show on the next frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PerlinCameraShake : MonoBehaviour
{
    /// <summary>
    /// Target values that BurstShake decays back to and that RestartTrauma applies; the slider
    /// allows up to 50, but any trauma above 1 is clamped to 1 when it is set.
    /// </summary>
    [SerializeField]
    [Range(0f, 50f)]
    [Header("F2F - Team:")]
    [Header("Default Shake:")]
    private float defaultTrauma;

    [SerializeField]
    [Range(0f, 50f)]
    private float defaultFrequency;

    [SerializeField]
    [Range(0f, 50f)]
    private float defaultMagnitude = 0.86f;

    /// <summary>
    /// BurstShake applies these at the start of a burst; bumpMagnitude replaces only the
    /// translation magnitude, and the rotation magnitude is left as it is.
    /// </summary>
    [SerializeField]
    [Range(0f, 50f)]
    [Header("Bump Shake: - should be higher than default shake")]
    private float bumpTrauma;

    [SerializeField]
    [Range(0f, 50f)]
    private float bumpFrequency;

    [SerializeField]
    [Range(0f, 50f)]
    private float bumpMagnitude = 0.86f;

    /// <summary>
    /// Speed at which the shared noise sample point advances, scaled in ShakeJob by trauma to the
    /// power 0.3; BurstShake and FadeFrequencyToZero overwrite it at runtime.
    /// </summary>
    [Header("Dont change freq,mag or trauma, will be overriden by above variables - Team:")]
    [Header("Camera Shake Frequency:")]
    [SerializeField]
    [Range(0f, 50f)]
    [Tooltip("Defines the turbulence of the movement. Larger values cause more violent shaking.")]
    private float _frequency = 30f;

    [Header("Camera Movement:")]
    [SerializeField]
    [Tooltip("Specifies the maximum distance the camera can move from its original position.")]
    [Range(0f, 10f)]
    private float _translationMasterMagnitude = 1f;

    [Space(5f)]
    [SerializeField]
    private bool _translateAxisX = true;

    [SerializeField]
    private bool _translateAxisY = true;

    [SerializeField]
    private bool _translateAxisZ;

    [Space(5f)]
    [SerializeField]
    [Range(0f, 1f)]
    private float _translateAxisXMultiplier = 1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float _translateAxisYMultiplier = 1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float _translateAxisZMultiplier = 1f;

    [Header("Camera Rotation:")]
    [SerializeField]
    [Range(0f, 40f)]
    [Tooltip("Specifies the maximum rotational angle the camera can rotate from its original rotation.")]
    private float _rotationMasterMagnitude = 15f;

    [Space(5f)]
    [SerializeField]
    private bool _rotateAxisX = true;

    [SerializeField]
    private bool _rotateAxisY = true;

    [SerializeField]
    private bool _rotateAxisZ = true;

    [Space(5f)]
    [SerializeField]
    [Range(0f, 1f)]
    private float _rotateAxisXMultiplier = 1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float _rotateAxisYMultiplier = 1f;

    [SerializeField]
    [Range(0f, 1f)]
    private float _rotateAxisZMultiplier = 1f;

    [Header("Camera Shake Duration:")]
    [SerializeField]
    [Range(0.1f, 5f)]
    [Tooltip("Specifies how fast the shaking will decay to zero.")]
    private float _decay = 2f;

    /// <summary>
    /// Changing this field directly does not start a shake, because only the Trauma setter and
    /// Start launch the job; a job that is already running reads the field every frame.
    /// </summary>
    [Header("CURRENT TRAUMA (for testing):")]
    [SerializeField]
    [Range(0f, 1f)]
    private float _trauma;

    /// <summary>
    /// Per-component tolerance used by ApproximatelyEqual to decide when the return phase has
    /// reached the stored position.
    /// </summary>
    private const float VECTOR_EQUALITY_TOLERANCE = 0.001f;

    private Camera _camera;

    private Vector3 _originalCamPosition;

    private Quaternion _originalCamRotation;

    /// <summary>
    /// Guard that keeps a second ShakeJob from starting while one is active; the job clears it as
    /// its final step.
    /// </summary>
    private bool _shakeJobRunning;

    /// <summary>
    /// Second Perlin coordinate shared by all six axes; each axis passes its own seed as the first
    /// coordinate, so every axis follows a separate noise curve.
    /// </summary>
    private float _sharedSamplingPoint;

    private const float DURATION_DECAY = 0.3f;

    private const float FREQUENCY_DECAY = 0.3f;

    private const float EDITOR_SPACING = 5f;

    /// <summary>
    /// Seeds are 100 apart so each axis samples a different row of the noise field.
    /// </summary>
    private const float TRANSLATION_X_SEED = 100f;

    private const float TRANSLATION_Y_SEED = 200f;

    private const float TRANSLATION_Z_SEED = 300f;

    private const float ROTATION_X_SEED = 400f;

    private const float ROTATION_Y_SEED = 500f;

    private const float ROTATION_Z_SEED = 600f;

    /// <summary>
    /// The setter always goes through OnNewTrauma, so every assignment is clamped and may start the
    /// shake job.
    /// </summary>
    public float Trauma
    {
        get
        {
            return _trauma;
        }
        set
        {
            OnNewTrauma(value);
        }
    }

    /// <summary>
    /// Stores the camera pose before any shake begins, so a trauma value set in the inspector
    /// shakes around the starting pose.
    /// </summary>
    private void Start()
    {
        _camera = GetComponent<Camera>();
        StoreCameraState();
        if (_trauma > 0f)
        {
            OnNewTrauma(_trauma);
        }
    }

    /// <summary>
    /// Uses local values, so the shake is relative to the parent; it is only called from Start, so
    /// every shake returns to the pose captured there.
    /// </summary>
    private void StoreCameraState()
    {
        _originalCamPosition = _camera.transform.localPosition;
        _originalCamRotation = _camera.transform.localRotation;
    }

    private void RestoreCameraState()
    {
        _camera.transform.localPosition = _originalCamPosition;
        _camera.transform.localRotation = _originalCamRotation;
    }

    /// <summary>
    /// For example, a value of 1.7 becomes 1 and starts the job. A value of -0.2 becomes 0 and
    /// starts nothing, while a job that is already running sees zero and begins easing back.
    /// </summary>
    private void OnNewTrauma(float value)
    {
        _trauma = Mathf.Clamp01(value);
        if (_trauma > 0f && !_shakeJobRunning && CanShake())
        {
            StartCoroutine(ShakeJob());
        }
    }

    /// <summary>
    /// Returns true only if some translation or rotation axis has its flag set, a multiplier above
    /// zero and a master magnitude above zero, so a job that could not move the camera is never
    /// started.
    /// </summary>
    private bool CanShake()
    {
        bool translatesX = _translateAxisX && _translateAxisXMultiplier > 0f;
        bool translatesY = _translateAxisY && _translateAxisYMultiplier > 0f;
        bool translatesZ = _translateAxisZ && _translateAxisZMultiplier > 0f;
        bool translatesAnyAxis = translatesX || translatesY || translatesZ;
        if (_translationMasterMagnitude > 0f && translatesAnyAxis)
        {
            return true;
        }
        bool rotatesX = _rotateAxisX && _rotateAxisXMultiplier > 0f;
        bool rotatesY = _rotateAxisY && _rotateAxisYMultiplier > 0f;
        bool rotatesZ = _rotateAxisZ && _rotateAxisZMultiplier > 0f;
        bool rotatesAnyAxis = rotatesX || rotatesY || rotatesZ;
        if (_rotationMasterMagnitude > 0f && rotatesAnyAxis)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Remaps the noise from about 0..1 to about -1..1; for example, 0.75 becomes 0.5 and 0.5
    /// becomes 0.
    /// </summary>
    private float GetPerlin(float seed)
    {
        return (Mathf.PerlinNoise(seed, _sharedSamplingPoint) - 0.5f) * 2f;
    }

    private IEnumerator ShakeJob()
    {
        _shakeJobRunning = true;
        // These are evaluated once per job, so turning on a whole group after the job starts has
        // no effect until the next job; the per-axis flags and multipliers are still re-read every
        // frame below.
        bool shouldTranslate = _translationMasterMagnitude > 0f && (_translateAxisX || _translateAxisY || _translateAxisZ);
        bool shouldRotate = _rotationMasterMagnitude > 0f && (_rotateAxisX || _rotateAxisY || _rotateAxisZ);
        // A random starting point makes each new shake follow a different part of the noise.
        _sharedSamplingPoint = UnityEngine.Random.Range(0f, 1000f);
        while (true)
        {
            // Shaking phase: it runs until trauma is approximately zero.
            while (!Mathf.Approximately(_trauma, 0f))
            {
                // Example: with deltaTime 0.016, trauma 0.5 (0.5^0.3 is about 0.812) and frequency
                // 30, the point advances about 0.39, so lower trauma slows the motion less than
                // linearly.
                _sharedSamplingPoint += Time.deltaTime * Mathf.Pow(_trauma, 0.3f) * _frequency;
                if (shouldTranslate)
                {
                    Vector3 translation = new Vector3((_translateAxisX && _translateAxisXMultiplier > 0f) ? TranslationOffset(TRANSLATION_X_SEED, _translateAxisXMultiplier) : 0f, (_translateAxisY && _translateAxisYMultiplier > 0f) ? TranslationOffset(TRANSLATION_Y_SEED, _translateAxisYMultiplier) : 0f, (_translateAxisZ && _translateAxisZMultiplier > 0f) ? TranslationOffset(TRANSLATION_Z_SEED, _translateAxisZMultiplier) : 0f);
                    // The offset is added to the stored position, not the current one, so offsets
                    // from earlier frames never build up.
                    _camera.transform.localPosition = translation + _originalCamPosition;
                }
                if (shouldRotate)
                {
                    Vector3 euler = new Vector3((_rotateAxisX && _rotateAxisXMultiplier > 0f) ? RotationOffset(ROTATION_X_SEED, _rotateAxisXMultiplier) : 0f, (_rotateAxisY && _rotateAxisYMultiplier > 0f) ? RotationOffset(ROTATION_Y_SEED, _rotateAxisYMultiplier) : 0f, (_rotateAxisZ && _rotateAxisZMultiplier > 0f) ? RotationOffset(ROTATION_Z_SEED, _rotateAxisZMultiplier) : 0f);
                    // The noise rotation is combined with the stored rotation rather than the
                    // current one, which keeps the rotation from drifting.
                    _camera.transform.localRotation = Quaternion.Euler(euler) * _originalCamRotation;
                }
                yield return null;
            }
            // Return phase: it moves back toward the stored pose and re-enters the shaking phase
            // in the same job if trauma rises again.
            bool traumaReturned = false;
            // Only position decides when this phase ends; with translation off the position is
            // already home, so the loop exits at once and the restore below snaps the rotation
            // back.
            while (!ApproximatelyEqual(_camera.transform.localPosition, _originalCamPosition))
            {
                if (_trauma != 0f)
                {
                    traumaReturned = true;
                    break;
                }
                if (shouldTranslate)
                {
                    _camera.transform.localPosition = Vector3.MoveTowards(_camera.transform.localPosition, _originalCamPosition, _translationMasterMagnitude * Time.deltaTime);
                }
                if (shouldRotate)
                {
                    _camera.transform.localRotation = Quaternion.RotateTowards(_camera.transform.localRotation, _originalCamRotation, _rotationMasterMagnitude * Time.deltaTime);
                }
                yield return null;
            }
            // The loop exits only when the camera got home without trauma returning; otherwise the
            // outer loop shakes again.
            if (!traumaReturned)
            {
                break;
            }
        }
        // Snaps away the leftover difference within tolerance and frees the guard so the next
        // trauma can start a new job.
        RestoreCameraState();
        _shakeJobRunning = false;
    }

    /// <summary>
    /// The comparison is per component and inclusive; for example, a difference of 0.0005 on every
    /// axis counts as equal and 0.002 on one axis does not.
    /// </summary>
    public bool ApproximatelyEqual(Vector3 firstVector, Vector3 secondVector)
    {
        if (Mathf.Abs(firstVector.x - secondVector.x) > VECTOR_EQUALITY_TOLERANCE)
        {
            return false;
        }
        if (Mathf.Abs(firstVector.y - secondVector.y) > VECTOR_EQUALITY_TOLERANCE)
        {
            return false;
        }
        if (Mathf.Abs(firstVector.z - secondVector.z) > VECTOR_EQUALITY_TOLERANCE)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Must be run with StartCoroutine. After holding the bump values for duration seconds, it
    /// lowers frequency, then trauma, then magnitude one after another. Each rate is set so that
    /// value would fall in about 2 seconds. For example, frequency 40 falling to 25 drops 7.5 per
    /// second. The same logic applies to trauma: a bumpTrauma of 3 is clamped to 1, so with
    /// defaultTrauma 0.2 it falls 0.4 per second. A value already at or below its default skips its
    /// loop and stays where it is.
    /// </summary>
    public IEnumerator BurstShake(float duration)
    {
        _frequency = bumpFrequency;
        Trauma = bumpTrauma;
        _translationMasterMagnitude = bumpMagnitude;
        float timer = 0f;
        while (timer < duration)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        float timeToDecay = 2f;
        float valueToDecreaseFreq = Mathf.Abs(defaultFrequency - _frequency) / timeToDecay;
        float valueToDecreaseTrauma = Mathf.Abs(defaultTrauma - Trauma) / timeToDecay;
        float valueToDecreaseMagnitude = Mathf.Abs(defaultMagnitude - _translationMasterMagnitude) / timeToDecay;
        while (_frequency > defaultFrequency)
        {
            _frequency -= valueToDecreaseFreq * Time.deltaTime;
            yield return null;
        }
        while (Trauma > defaultTrauma)
        {
            // Going through the setter clamps the final step, so with a default of 0 trauma stops
            // at exactly 0 and the loop ends.
            Trauma -= valueToDecreaseTrauma * Time.deltaTime;
            yield return null;
        }
        while (_translationMasterMagnitude > defaultMagnitude)
        {
            _translationMasterMagnitude -= valueToDecreaseMagnitude * Time.deltaTime;
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// If the default trauma is above zero, this starts a new shake job when none is running.
    /// </summary>
    public void RestartTrauma()
    {
        Trauma = defaultTrauma;
    }

    /// <summary>
    /// Zero trauma sends a running job into its return phase, which then ends it.
    /// </summary>
    public void StopTrauma()
    {
        Trauma = 0f;
    }

    /// <summary>
    /// Example: noise 0.5, master magnitude 1, trauma 0.8 and multiplier 1 give an offset of 0.4
    /// units.
    /// </summary>
    private float TranslationOffset(float seed, float multiplier)
    {
        return GetPerlin(seed) * _translationMasterMagnitude * _trauma * multiplier;
    }

    /// <summary>
    /// Example: noise 0.5, master magnitude 15, trauma 0.8 and multiplier 1 give an offset of 6
    /// degrees.
    /// </summary>
    private float RotationOffset(float seed, float multiplier)
    {
        return GetPerlin(seed) * _rotationMasterMagnitude * _trauma * multiplier;
    }

    public void FrequencyToZero(float startValue, float time)
    {
        StartCoroutine(FadeFrequencyToZero(startValue, time));
    }

    /// <summary>
    /// Linear fade from startValue to 0; on the last frame timer/time reaches at least 1, which
    /// Lerp clamps, so frequency ends at exactly 0. If time is zero or less, the loop never runs
    /// and frequency stays unchanged.
    /// </summary>
    private IEnumerator FadeFrequencyToZero(float startValue, float time)
    {
        float timer = 0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            _frequency = Mathf.Lerp(startValue, 0f, timer / time);
            yield return null;
        }
    }
}
