/*
 * Drives a worker's endless box-folding cycle and builds stacks of folded boxes. One coroutine
 * steps through the fetch, fold, stack and idle states, and each state sets the animators and the
 * time to wait. After folding, a hidden dummy box is placed on top of the stack; it becomes the
 * hand rig target and the goal of the animated box's lerp. When the stack is full, its boxes are
 * grouped and handed to StackingWorker. Pressing K while canInteract is set pauses the animators,
 * the sound and the cycle's timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PizzaBoxesManager : MonoBehaviour
{
    #region Nested Class

    /// <summary>
    /// The order matches the cycle run by FoldPizzaBoxesStack.
    /// </summary>
    public enum BoxFoldingWorkerState
    {
        Fetch,
        Fold,
        Stack,
        Idle
    }
    #endregion

    #region Inspector Attributes

    [Header("References")]
    [SerializeField] private Transform animatedPizzaBox;
    [SerializeField] private Animator animatedPizzaBoxAnimator;
    [SerializeField] private GameObject foldedPizzaBoxPrefab;
    [SerializeField] private Animator workerAnimator;
    [SerializeField] private Rig rightHandRig;
    [SerializeField] private Transform rightHandTargetPosition;
    [SerializeField] private Transform newBoxPositionTransform;
    [SerializeField] private AudioSource foldingAS;
    [SerializeField] private StackingWorker stackingWorker;

    [SerializeField] private List<GameObject> foldedPizzaBoxes;
    [SerializeField] private Transform foldedStacksPosition;

    private float currentStateAnimLength;
    private bool foldingBoxes;

    [Header("Stack Data")]

    [SerializeField]
    [Tooltip("Height of a single folded box")]
    private float heightOffset = 0.066f;
    [SerializeField] private int maxFoldedBoxes = 10;

    //Last folded box used to update new spawned boxes position and rotation
    private GameObject latestFoldedBox;
    /// <summary>
    /// Pose of the newest dummy box, set in AddFoldedDummyBoxToStackAndHide and read by the lerp
    /// and the gizmo.
    /// </summary>
    private Vector3 newBoxPos;
    private Quaternion newBoxRot;

    //Changes in the folded pizza boxes stack
    [SerializeField] 
    [Tooltip("Seconds to lerp from top of the stack to new folded position")]
    private float foldedBoxLerpTime = 1.5f;

    //random rotation for new folded boxes for variety for stack and for adding a randomness to hand rig target for a more dynamic hand movement
    [Header("Folded Stack random Y rotation settings")]
    [SerializeField] private float minRandomRotationValue = -10;
    [SerializeField] private float maxRandomRotationValue = 10;

    //Animation lengths
    [Header("Animation lengths")]
    [SerializeField] private float fetchingAnimLength = 3.27f;
    [SerializeField] private float foldingAnimLength = 5.25f; 
    [SerializeField] private float stackingAnimLength = 2.34f;

    [SerializeField] 
    [Tooltip("Seconds in idle before folding another box")]
    private float postBoxCompletionIdleTime = 4f; //from when stack is stacked to when new folding starts after fetching
    [SerializeField]
    [Tooltip("Seconds in idle before preparing another stack")]
    private float postStackCompletionIdleTime = 10f; //from completion of stack spawning to new folding starts after fetching

    private BoxFoldingWorkerState currentAnimationState = BoxFoldingWorkerState.Idle;

    /// <summary>
    /// Hashes of the worker animator's integer parameters. state takes 1 to 4 for Fetch, Fold,
    /// Stack and Idle, and idleIndex takes 0 or 1.
    /// </summary>
    private int stateHash = Animator.StringToHash("state");
    private int idleIndexHash = Animator.StringToHash("idleIndex");
    /// <summary>
    /// canInteract is true only during the fold wait and the two idle waits, whose timers honour a
    /// pause.
    /// </summary>
    private bool canInteract;
    public bool CanInteract { get { return canInteract; } }
    private bool playerIsInteracting;
    private bool animationPaused;

    [Header("Cache Animations")]
    [SerializeField] private AnimationClip unfoldedBoxIdleAnim;
    [SerializeField] private AnimationClip boxUnfoldedToBenchAnim;
    [SerializeField] private AnimationClip boxFoldingAnim;
    [SerializeField] private AnimationClip boxFoldedToStackAnim;
    #endregion

    public BoxFoldingWorkerState CurrentAnimationState { get { return currentAnimationState; } }
    private void Start()
    {
        canInteract = false;
        StartFoldingStacks();
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.K))
        {
            if (canInteract)
            {
                ToggleAnimation();
                return;
            }
            Debug.Log("Can't talk right now. Worker is busy :o");
        }
    }

    public void ToggleAnimation()
    {
        if (!animationPaused)
        {
            PauseAnimation();
            animationPaused = true;
        }
        else
        {
            ResumeAnimation();
            animationPaused = false;
        }
    }
    public void PauseAnimation()
    {
        // Setting playerIsInteracting stops the fold and idle timers in FoldPizzaBoxesStack, while
        // speed 0 freezes both animators, so the cycle continues from the same point on resume.
        workerAnimator.speed = 0;
        animatedPizzaBoxAnimator.speed = 0;
        playerIsInteracting = true;
        foldingAS.Pause();
    }
    public void ResumeAnimation()
    {
        workerAnimator.speed = 1;
        animatedPizzaBoxAnimator.speed = 1;
        playerIsInteracting = false;
        foldingAS.Play();
    }

    #region Stack Preparation Logic

    /// <summary>
    /// Starts logic of fetching pizza boxes and stacking them
    /// </summary>
    public void StartFoldingStacks()
    {
        StartCoroutine(FoldPizzaBoxesStack());
    }

    private IEnumerator FoldPizzaBoxesStack()
    {
        // The flag makes a second StartFoldingStacks call exit at once, so only one cycle
        // coroutine runs. Nothing ever clears it.
        if (foldingBoxes)
            yield break;
        foldingBoxes = true;
        while (true)
        {
            float timer = 0f;
            while (foldedPizzaBoxes.Count < maxFoldedBoxes)
            {
                //fetch animation start
                canInteract = false;
                ChangeAnimationState(BoxFoldingWorkerState.Fetch);
                // The fetch and stack waits are fixed WaitForSeconds that run with canInteract
                // false, so a pause from K cannot fall inside them.
                yield return new WaitForSeconds(currentStateAnimLength);

                //folding started
                ChangeAnimationState(BoxFoldingWorkerState.Fold);
                timer = 0f;

                //Wait for folding animation to end
                canInteract = true;
                // Counting deltaTime only while no one is interacting stretches the wait by the
                // paused time. For example, a 5.25 s fold paused for 3 s ends about 8.25 s after
                // it began.
                while (timer < currentStateAnimLength)
                {
                    if (!playerIsInteracting)
                    {
                        timer += Time.deltaTime;
                    }
                    yield return null;
                }

                //Folding completed, trying to lerp and stack start
                canInteract = false;
                // The dummy is created and the hand target moved before the Stack state starts, so
                // the stacking animation reaches for the new top position.
                AddFoldedDummyBoxToStackAndHide();
                ChangeAnimationState(BoxFoldingWorkerState.Stack);

                //Wait for stacking animation to end
                yield return new WaitForSeconds(currentStateAnimLength);

                //Stack completed, idling now
                latestFoldedBox.SetActive(true);
                ChangeAnimationState(BoxFoldingWorkerState.Idle);

                //Wait preset amount of time in idle
                timer = 0f;
                canInteract = true;
                while (timer < postBoxCompletionIdleTime)
                {
                    if (!playerIsInteracting)
                    {
                        timer += Time.deltaTime;
                    }
                    yield return null;
                }
                canInteract = false; //Reset
            }

            // Reached when the list holds maxFoldedBoxes, for example after the tenth box with the
            // default of 10.
            OnStackCompletion();
            timer = 0f;

            //Wait preset amount of time in idle and then start again
            canInteract = true;
            while (timer < postStackCompletionIdleTime)
            {
                if (!playerIsInteracting)
                {
                    timer += Time.deltaTime;
                }
                yield return null;
            }
            canInteract = false; //Reset
        }

    }

    private void ChangeAnimationState(BoxFoldingWorkerState newState)
    {
        currentAnimationState = newState;
        switch (newState)
        {
            case BoxFoldingWorkerState.Fetch:
                Fetch();
                break;
            case BoxFoldingWorkerState.Fold:
                Fold();
                break;
            case BoxFoldingWorkerState.Stack:
                Stack();
                break;
            case BoxFoldingWorkerState.Idle:
                Idle();
                break;
        }
    }

    private void Fetch()
    {
        // The folding sound starts with the fetch and is stopped only in Idle, so it covers the
        // fetch, fold and stack states.
        foldingAS.Play();
        workerAnimator.SetInteger(stateHash, 1);

        animatedPizzaBox.gameObject.SetActive(true);
        animatedPizzaBoxAnimator.Play(boxUnfoldedToBenchAnim.name);

        currentStateAnimLength = fetchingAnimLength;
    }

    private void Fold()
    {
        workerAnimator.SetInteger(stateHash, 2);

        animatedPizzaBoxAnimator.Play(boxFoldingAnim.name);
        currentStateAnimLength = foldingAnimLength;
    }

    private void Stack()
    {
        workerAnimator.SetInteger(stateHash, 3);

        animatedPizzaBoxAnimator.Play(boxFoldedToStackAnim.name);
        currentStateAnimLength = stackingAnimLength;
    }

    private void Idle()
    {
        foldingAS.Stop();
        workerAnimator.SetInteger(stateHash, 4);

        PlayRandomIdleAnimation();

        animatedPizzaBoxAnimator.Play(unfoldedBoxIdleAnim.name);
        // Infinity marks idle as open-ended; the coroutine times idle with
        // postBoxCompletionIdleTime instead.
        currentStateAnimLength = float.PositiveInfinity;
    }

    private void OnStackCompletion()
    {
        PlayRandomIdleAnimation();

        // The new parent sits at the local origin of foldedStacksPosition. Reparenting keeps each
        // box's world pose, and clearing the list makes the next stack count from zero again.
        GameObject stackParent = new GameObject("FoldedPizzaStack");
        stackParent.transform.SetParent(foldedStacksPosition, false);
        foreach (GameObject go in foldedPizzaBoxes)
        {
            go.transform.SetParent(stackParent.transform);
        }
        foldedPizzaBoxes.Clear();

        stackingWorker.StartStackingSequence(stackParent);
        Debug.Log("One Stack prepared");
    }

    private void PlayRandomIdleAnimation()
    {
        int randomIdleIndex = Random.Range(0, 2);
        workerAnimator.SetInteger(idleIndexHash, randomIdleIndex);
    }
    #endregion

    #region Unfolded Box to Folded Box Position and Rotation Transition

    public void AddFoldedDummyBoxToStackAndHide()
    {
        latestFoldedBox = Instantiate(foldedPizzaBoxPrefab, foldedStacksPosition.position, foldedStacksPosition.rotation, foldedStacksPosition);
        foldedPizzaBoxes.Add(latestFoldedBox);
        // Height uses the count after adding, so the first box sits one heightOffset above the
        // base. With 0.066, the third box is at 0.198.
        float heightValue = foldedPizzaBoxes.Count * heightOffset;
        Vector3 pos = foldedStacksPosition.position + new Vector3(0, heightValue, 0);
        latestFoldedBox.transform.position = pos;

        Vector3 rot = latestFoldedBox.transform.rotation.eulerAngles;
        // Y is randomised within the min and max offsets around the base's Y rotation. With the
        // defaults, 30 becomes a value between 20 and 40.
        rot.y = Random.Range(rot.y + minRandomRotationValue, rot.y + maxRandomRotationValue);
        latestFoldedBox.transform.rotation = Quaternion.Euler(rot);
        newBoxPos = pos;
        newBoxRot = Quaternion.Euler(rot);
        latestFoldedBox.SetActive(false);
        rightHandTargetPosition.position = newBoxPos;

    }

    /// <summary>
    /// Called through BoxAnimEventCall. AddFoldedDummyBoxToStackAndHide must have run first, so
    /// that newBoxPos and latestFoldedBox refer to the current box.
    /// </summary>
    public void LerpAnimatedBox()
    {
        StartCoroutine(LerpAnimatedBoxAndShowDummyBox());
    }

    private IEnumerator LerpAnimatedBoxAndShowDummyBox()
    {
        float timer = 0f;
        // The animator is off during the lerp so that it does not overwrite the transform being
        // moved.
        animatedPizzaBoxAnimator.enabled = false;
        while (timer < foldedBoxLerpTime)
        {
            // Each frame lerps from the current pose rather than a fixed start, so the box closes
            // a growing share of the remaining gap. Halfway through the time, it moves half of
            // what is left.
            animatedPizzaBox.position = Vector3.Lerp(animatedPizzaBox.position, newBoxPos, timer / foldedBoxLerpTime);
            animatedPizzaBox.rotation = Quaternion.Slerp(animatedPizzaBox.rotation, newBoxRot, timer / foldedBoxLerpTime);
            timer += Time.deltaTime;
            yield return null;
        }
        animatedPizzaBox.position = newBoxPos;
        animatedPizzaBox.rotation = newBoxRot;

        latestFoldedBox.SetActive(true);

        animatedPizzaBoxAnimator.enabled = true;
        animatedPizzaBoxAnimator.Play(unfoldedBoxIdleAnim.name);

        yield return new WaitForEndOfFrame();
        animatedPizzaBox.gameObject.SetActive(false);
    }

    private void OnDrawGizmos()
    {
        if (newBoxPositionTransform == null)
        {
            return;
        }

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(newBoxPos, 0.05f);
        // Moves the marker transform to the latest dummy pose whenever gizmos are drawn, so it
        // follows newBoxPos in the scene view.
        newBoxPositionTransform.position = newBoxPos;
        newBoxPositionTransform.rotation = newBoxRot;
    }
    #endregion
}
