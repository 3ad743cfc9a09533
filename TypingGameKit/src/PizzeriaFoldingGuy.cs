/*
 * Drives a clickable pizzeria NPC through a dialogue and controls where its head and arms point. A
 * click calls TriggerOrderConversation, which starts a Dialogue System conversation, pauses the
 * pizza boxes, switches the player and UI into talking mode and freezes the Animator.
 * ExitConversation undoes each of those steps. Head and arm poses are set by blending
 * animation-rigging Rig weights in coroutines. When a blend asks for it, the Animator is switched
 * off, the current bone angles are saved, and Update then adds Perlin-noise sway on top of those
 * angles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class PizzeriaFoldingGuy : MonoBehaviour, Iinteractable
{

    private Animator animator;
    
    public float amplitudeX = 1f;
    public float frequencyX = 1f;
    public float amplitudeY = 1f;
    public float frequencyY = 1f;

    public float amplitudeHeadX = 1f;
    public float frequencyHeadX = 1f;
    public float amplitudeHeadY = 1f;
    public float frequencyHeadY = 1f;
    public float amplitudeArmX = 1f;
    public float frequencyArmX = 1f;
    public float amplitudeArmY = 1f;
    public float frequencyArmY = 1f;

    /// <summary>
    /// Sent to the dialogue database before the conversation starts, so the conversation can branch
    /// on it.
    /// </summary>
    public int conversationaNumber;

    GameObject Iinteractable.gameObject => this.gameObject;

    public bool inConversation;

    [SerializeField]
    private Rig headRigPlayer;

    [SerializeField]
    private Rig headRigOther;
    [SerializeField]
    private Rig headRigOther2;
    [SerializeField]
    private Rig headRigOther3;

    [SerializeField]
    private PizzeriaPlayerController pizzeriaPlayerController;

    [SerializeField]
    private PizzaBoxesManager pizzaBoxesManager;

    [SerializeField]
    private PizzerriaUIManager pizzerriaUIManager;

    public Transform playerLookHere;

    public PizzeriaNPCOther pizzeriaNPCOther;

    [SerializeField]
    private Rig rightHandRig;

    public Transform headPosition;
    public Transform arm1;
    public Transform arm2;
    public Vector3 refAngleHead;
    public Vector3 refAngleArm1;
    public Vector3 refAngleArm2;

    public bool applyHeadMovement = false;

    void Start()
    {
        animator = GetComponent<Animator>();
    }


    void Update()
    {
        if (applyHeadMovement)
        {
            HeadMovement();
        }
    }
    void Iinteractable.Clicked(System.Action removedFromHand)
    {
        TriggerOrderConversation();
    }

    public void TriggerOrderConversation()
    {
        // The inConversation guard stops a second click from starting a dialogue that is already
        // running.
        if (!pizzaBoxesManager.CanInteract || inConversation) { return; }

        inConversation = true;
        pizzaBoxesManager.PauseAnimation();

        PixelCrushers.DialogueSystem.DialogueLua.SetVariable("PizzeriaCivilianConversation", conversationaNumber);

        PixelCrushers.DialogueSystem.DialogueManager.StartConversation("Pizzeria Civilian");

        LookAtPlayer();

        pizzeriaPlayerController.StartTalking();

        pizzerriaUIManager.dialogueCamera.SetActive(true);
        pizzerriaUIManager.DisableControlTextAndItemUse(true);
        pizzerriaUIManager.inCoversation = true;

        pizzeriaPlayerController.lookHere = playerLookHere;

        pizzeriaPlayerController.firstPersonController.enabled = false;

        // Speed 0 holds the current pose without disabling the Animator, which the rig blends
        // below still need.
        animator.speed = 0;

    }

    public void ExitConversation()
    {
        inConversation = false;

        animator.speed = 1;

        LookReset();


        pizzeriaPlayerController.firstPersonController.enabled = true;

        pizzeriaPlayerController.EndTalking();

        pizzerriaUIManager.dialogueCamera.SetActive(false);
        pizzerriaUIManager.EnableControlTextAndItemUse();
        pizzerriaUIManager.inCoversation = false;



        // Cleared at the top as well, so this second assignment makes no difference.
        inConversation = false;

        if (pizzeriaNPCOther != null) 
        {
            pizzeriaNPCOther.ExitConversation();
        }


        pizzaBoxesManager.ResumeAnimation();


    }

    public void LookAtPlayer()
    {
        // Passing true means that once the weight reaches 1, the Animator is turned off and idle
        // sway begins.
        UpdateHeadRig(headRigPlayer, 1f, 0.5f, true);
    }

    public void LookAtOther()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 1f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 0f, 0.5f));
    }

    public void LookBackAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigPlayer, 1f, 0.5f));
    }

    public void LookReset()
    {
        UpdateHeadRig(headRigPlayer, 0f, 0.5f);
    }

    public void LookAtPlayerSitting()
    {
        
        // Halts any blend still in progress, including ones started by UpdateHeadRig, so their
        // weights stay wherever they stopped.
        StopAllCoroutines();
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 1f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther3, 0f, 0.5f));
        Debug.Log("LookAtPlayerSitting");
    }

    public void LookAwayAndDown()
    {
        StopAllCoroutines();
        StartCoroutine(_LookAwayAndDown());
    }

    public void ResetAllHeadRigs()
    {
        StopAllCoroutines();
        headRigOther.weight = 0f;
        headRigOther2.weight = 0f;
        headRigOther3.weight = 0f;
    }

    public void UpdateArmRig(float weight)
    {
        rightHandRig.weight = weight;
    }

    public void UpdateArmRigLerp(float weight)
    {
        // Blends over 0.2 s; the arm rig uses the same coroutine as the head rigs.
        StartCoroutine(_UpdateHeadRig(rightHandRig, weight, 0.2f));
    }

    public void UpdateHeadRig(Rig head, float weight, float duration, bool disableAnim = false)
    {
        StartCoroutine(_UpdateHeadRig(head, weight, duration, disableAnim));
    }
    private IEnumerator _UpdateHeadRig(Rig head, float weight, float duration, bool disableAnim = false)
    {

        // If the Animator was off, this turns it back on and stops the sway so the noise does not
        // fight the animation. Because animatorWasOn is then false, disableAnim will not switch it
        // off again. For example, LookReset after LookAtPlayer re-enables the Animator for good.
        bool animatorWasOn = true;
        if (!animator.enabled)
        {
            animator.enabled = true;
            animatorWasOn = false;
            applyHeadMovement = false;
        }

        float timer = 0f;
        float initialWeight = head.weight;

        while (timer < duration)
        {
            timer += Time.deltaTime;
            // Linear blend. From 0 to 1 over 0.5 s, a timer of 0.25 s gives a weight of 0.5.
            float currentWeight = Mathf.Lerp(initialWeight, weight, timer / duration);
            head.weight = currentWeight;
            yield return null;
        }
        // The loop can stop just short of the target, so this sets the exact final weight.
        head.weight = weight;

        if (disableAnim)
        {
            if(animatorWasOn)
            {
                animator.enabled = false;
                applyHeadMovement = true;

                // These angles are the base that HeadMovement adds noise to, so they must be saved
                // after the blend has settled the pose.
                refAngleHead = headPosition.localEulerAngles;
                refAngleArm1 = arm1.localEulerAngles;
                refAngleArm2 = arm2.localEulerAngles;
            }
        }



}

private IEnumerator _LookAwayAndDown()
    {
        Debug.Log("LookAwayAndDown");

        // Turns one pose off and another on together over 0.25 s. After one second it moves on to
        // a third pose.
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther, 0f, 0.25f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 1f, 0.25f));

        yield return new WaitForSeconds(1f);

        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther2, 0f, 0.5f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigOther3, 1f, 0.5f));


    }

    public void HeadMovement()
    {

        // PerlinNoise gives roughly 0 to 1. Subtracting 0.5 centres it on zero, so an amplitude of
        // 1 sways about ±0.5 degrees around the saved angle.
        float noiseX = amplitudeHeadX * (Mathf.PerlinNoise(Time.time * frequencyHeadX, 1) - 0.5f);
        float noiseY = amplitudeHeadY * (Mathf.PerlinNoise(1, Time.time * frequencyHeadY) - 0.5f);
        // This takes the same amplitude, frequency and sample point as noiseY, so the Z offset
        // always equals the Y offset.
        float noiseZ = amplitudeHeadY * (Mathf.PerlinNoise(1, Time.time * frequencyHeadY) - 0.5f);


        Vector3 newEulerAngleHead = new Vector3(refAngleHead.x + noiseX, refAngleHead.y +  noiseY, refAngleHead.z + noiseZ);

        headPosition.localRotation = Quaternion.Euler(newEulerAngleHead.x, newEulerAngleHead.y, newEulerAngleHead.z);


        noiseX = amplitudeArmX * (Mathf.PerlinNoise(Time.time * frequencyArmX, 1) - 0.5f);
        noiseY = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - 0.5f);
        noiseZ = amplitudeArmY * (Mathf.PerlinNoise(1, Time.time * frequencyArmY) - 0.5f);


        Vector3 newEulerAngleArm = new Vector3(refAngleArm1.x + noiseX, refAngleArm1.y + noiseY, refAngleArm1.z + noiseZ);

        arm1.localRotation = Quaternion.Euler(newEulerAngleArm.x, newEulerAngleArm.y, newEulerAngleArm.z);


        // arm2 reuses arm1's noise offsets, so both arm bones sway together, each around its own
        // saved angle.
        newEulerAngleArm = new Vector3(refAngleArm2.x + noiseX, refAngleArm2.y + noiseY, refAngleArm2.z + noiseZ);

        arm2.localRotation = Quaternion.Euler(newEulerAngleArm.x, newEulerAngleArm.y, newEulerAngleArm.z);

    }
}
