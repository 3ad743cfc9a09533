/*
 * Drives an animated car through a reverse then forward sequence by setting the animator's integer
 * state parameter. StartCarAndReverse switches on the engine sound, headlights, emissive material
 * and anti-player trigger. Update waits for the reverse animation to finish, then switches to
 * forward, which deactivates the car after 11 seconds. While reversing, GraduallyStopTheVehicle
 * slows the animator to zero and starts a repeating horn, and GraduallyStartTheVehicle ramps the
 * speed back to 1. These coroutines share animator.speed and the isReversing flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StrangerCar : MonoBehaviour
{
    [SerializeField] private Animator animator;
    public Transform carModel;
    private int stateParam;
    private int currentState;
    public AudioSource engineIdleAS;
    public AudioSource hornAS;
    public bool hornPlayed;
    public GameObject headLights;
    [SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Material carNormalMaterial;
    [SerializeField] private Material carEmissiveMaterial;
    public float animatorSpeed = 1;
    public bool isReversing;
    public bool isMovingForwad;
    public bool playerBlockingPath;
    public GameObject antiPlayerTrigger;
    [Header("Horn")]
    [SerializeField] private AudioSource honkAS;
    [SerializeField] private float delayAfterHonk = 3;
    [SerializeField] private AudioClip honkingClip;

    void Start() {
        meshRenderer.material = carNormalMaterial;
        // stateParam holds the hash of "state" only once Start has run, so StartCarAndReverse is
        // expected after Start.
        stateParam = Animator.StringToHash("state");
        antiPlayerTrigger.SetActive(false);
    }

    void Update() {
        if (isReversing) {
            // normalizedTime >= 1 means the current state has played through once. Requiring no
            // transition keeps the time of the state being left from ending the reverse early.
            if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 && !animator.IsInTransition(0)) {
                isReversing = false;
                StartMovingForward();
            }
        }
    }

    public void StartCarAndReverse() {
        isReversing = true;
        isMovingForwad = false;
        animator.SetInteger(stateParam, (int)StrangerCarAnimatorState.Reversing);
        engineIdleAS.Play();
        headLights.SetActive(true);
        meshRenderer.material = carEmissiveMaterial;
        antiPlayerTrigger.SetActive(true);
    }

    public void StartMovingForward() {
        isReversing = false;
        animator.SetInteger(stateParam, (int)StrangerCarAnimatorState.MovingForward);
        isMovingForwad = true;
        StartCoroutine(DisableCarAfterSeconds());
    }

    private IEnumerator DisableCarAfterSeconds() {
        yield return new WaitForSeconds(11);
        gameObject.SetActive(false);
    }

    private IEnumerator PauseBeforeTransition() {
        isReversing = false;
        yield return new WaitForSeconds(1);
        StartMovingForward();
    }

    public void GraduallyStopTheVehicle(float seconds) {
        // Acts only while reversing. StopAllCoroutines cancels a running start ramp or honk loop
        // before the slowdown begins.
        if (!isReversing) {
            return;
        }
        StopAllCoroutines();
        StartCoroutine(StopVehicleInSeconds(seconds));
    }

    private IEnumerator StopVehicleInSeconds(float seconds) {
        if (!isReversing) {
            yield break;
        }
        // Clearing isReversing stops Update from switching to forward while the car is held, and
        // blocks a second stop request.
        isReversing = false;
        playerBlockingPath = true;
        float thisTimer = 0;
        float initialSpeed = animator.speed;
        
        while (thisTimer < seconds) {
            // Linear ramp down. For example, with initialSpeed 1 and seconds 2, the speed at
            // thisTimer 0.5 is 1 - 0.5/2 = 0.75.
            animator.speed = initialSpeed - (initialSpeed * thisTimer) / seconds;
            thisTimer += Time.deltaTime;
            yield return null;
        }

        // The loop exits on its last value above zero, so speed is pinned to exactly 0 before
        // honking starts.
        animator.speed = 0;
        StartCoroutine(HonkCoroutine());
    }

    public void GraduallyStartTheVehicle(float seconds) {
        playerBlockingPath = false;
        // Cancels the honk loop and any stop ramp still running.
        StopAllCoroutines();
        StartCoroutine(StartVehicleInSeconds(seconds));
    }
    
    private IEnumerator StartVehicleInSeconds(float seconds) {
        StopCoroutine(HonkCoroutine());
        isReversing = false;
        float thisTimer = 0;
        float initialSpeed = animator.speed;

        // Lerp from the held speed back to 1. For example, from 0 over 2 seconds, the speed is 0.5
        // after one second. The loop ends once t reaches 1.
        while (animator.speed < 1) {
            animator.speed = Mathf.Lerp(initialSpeed, 1, thisTimer / seconds);
            thisTimer += Time.deltaTime;
            yield return null;
        }

        animator.speed = 1;
        // Setting isReversing again lets Update detect the end of the reverse clip and lets
        // GraduallyStopTheVehicle act again.
        isReversing = true;
    }

    /// <summary>
    /// Honks until the coroutines are stopped. Each cycle lasts the clip length plus
    /// delayAfterHonk, so a 1.5-second clip with the default 3 repeats every 4.5 seconds.
    /// </summary>
    private IEnumerator HonkCoroutine() {
        while (true) {
            honkAS.Play();
            
            // Wait for the clip's length plus an extra delay
            yield return new WaitForSeconds(honkAS.clip.length + delayAfterHonk);
        }
    }
}
