/*
 * Moves the character while the player hides. If the shed manager reports the player inside the
 * shed, it walks by navmesh to the basement door; otherwise it deactivates at once. During the
 * walk, Update records in hostSeen whether playerLookHere passed near the screen centre. On
 * arrival within 0.1 units it restores the normal material and deactivates. Talking always starts
 * the post-jumpscare dialogue with index 2.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using PixelCrushers.DialogueSystem;
using System;
/// <summary>
/// The Iinteractable click handler does nothing; talking goes through PlayerTalkToHost.
/// </summary>
public class HostDuringHiding : MonoBehaviour, Iinteractable
{
    [SerializeField] CabinGameManager cabinGameManager;
    public NavMeshAgent navMeshAgent;
    public Animator animator;

    public Rig headRig;
    public Rig headRigMike;

    public enum State
    {
        Idle,
        GoToBasement
    }
    public int maxAnimations = 2;


    public Transform playerLookHere;
    bool go;
    public bool moving;
    Vector3 lookPos;
    Vector3 navTarget;


    public SkinnedMeshRenderer meshRenderer;
    public Material normalMaterial;
    public Transform waypointBasementDoor;
    /// <summary>
    /// Set to true once playerLookHere has been centred on screen during the walk. This class never
    /// clears it.
    /// </summary>
    public bool hostSeen;

    public State state;

        public void Start()
    {
        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
    }

    public void Update()
    {
        if(state == State.GoToBasement)
        {
            if (!hostSeen)
            {
                Vector3 screenPoint = Camera.main.WorldToViewportPoint(playerLookHere.position);
                // Viewport coordinates run from 0 to 1 across the screen, and z > 0 means the
                // point is in front of the camera. Only the central 0.45 to 0.55 square counts.
                // Example: (0.5, 0.5, 3) counts, but (0.6, 0.5, 3) does not.
                bool onScreen = screenPoint.z > 0f && screenPoint.x > 0.45f && screenPoint.x < 0.55f && screenPoint.y > 0.45f && screenPoint.y < 0.55f;
                if (onScreen)
                {
                    hostSeen = true;
                }
            }

            // Arrival puts the character in Idle and swaps back to the normal material before
            // deactivating.
            if (Vector3.Distance(navTarget, transform.position) <= 0.1f)
            {
                moving = false;
                go = false;
                animator.SetInteger("State", 1);
                state = State.Idle;
                SetNormalMaterial();
                gameObject.SetActive(false);
            }
        }
    }

    void Iinteractable.Clicked(Action removedFromHand)
    {

    }

    /// <summary>
    /// Reads playerInsideShed once, at call time; if the player leaves the shed later, the walk
    /// continues.
    /// </summary>
    public void GoToBasementDoorIfPlayerHiding()
    {
        if (!cabinGameManager.cabinHouseManager.shedManager.playerInsideShed)
        {
            gameObject.SetActive(false);
            return;
        }
        state = State.GoToBasement;
        SetDestination(waypointBasementDoor);
    }

    public void LookAtMike()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 1f));
    }
    public void LookAtPlayer()
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRigMike, 0f));
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f));
    }

    public void SetNormalMaterial()
    {
        meshRenderer.material = normalMaterial;
    }

   
    void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 3f * Time.deltaTime);
    }

    /// <summary>
    /// Same as in Host: animator State 0 while walking, and lookPos one unit along the waypoint's
    /// forward axis.
    /// </summary>
    void SetDestination(Transform target)
    {
        go = true;
        moving = true;
        lookPos = target.position + target.forward;
        animator.SetInteger("State", 0);
        navTarget = target.position;
        navMeshAgent.SetDestination(navTarget);
    }

 
    /// <summary>
    /// Unlike Host, this has no state branches; it always sets HostPostJumpscareIndex to 2.
    /// </summary>
    public void PlayerTalkToHost()
    {
        (cabinGameManager.playerController as CabinPlayerController).lookAt = playerLookHere;
        cabinGameManager.playerTalking = true;
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 1f, 1f));
        DialogueLua.SetVariable("HostPostJumpscareIndex", 2);
        DialogueManager.StartConversation("Creepy Man Nodes");

        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Talking);
        cabinGameManager.uiManager.inCoversation = true;

        cabinGameManager.uiManager.ClearControlsText();
        SubTextManager.GetInstance().HideSubText();
    }

    public void EndConvo(Action firstConvoOver)
    {
        StartCoroutine(RigUtility.UpdateHeadRig(headRig, 0f, 1f));
    }
    
}
