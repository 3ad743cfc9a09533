/*
 * Runs a vending machine the player buys a soda from through a dialogue. InteractorClicked freezes
 * the player, hides the click trigger and starts the conversation, while Update keeps turning and
 * zooming the player camera toward the machine as long as selectingDrink is set. The dialogue
 * calls DropSelectedCan with a prefab index, whose coroutine restores the camera and controls,
 * then spawns the can either onto the floor after dropTime or sliding into the slot. The inUse
 * flag blocks a second purchase until the floor drop's timeout ends or, for the slot method, until
 * SlotClicked releases the can.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;

public class VendingMachineManager : MonoBehaviour
{
    /// <summary>
    /// ToFloor spawns the can after a delay and lets it fall under physics; ToSlot slides a
    /// kinematic can into the slot and waits for a click.
    /// </summary>
    public enum DropMethods { ToFloor, ToSlot };


    [Header("Script References")]
    public FirstPersonController firstPersonController;
    [SerializeField] private PixelCrushers.DialogueSystem.Wrappers.DialogueSystemController dialogueManager;
    [SerializeField] public GameObject dialogueCamera;
    [SerializeField] public Camera playerCamera;
    [SerializeField] private Animator inHandAnimator;
    [SerializeField] private UIManager currentSceneUIManager;

    [Header("Soda Machine")]
    [SerializeField] private DropMethods dropMethods;
    [SerializeField] private GameObject machineClickTrigger;
    [SerializeField] private GameObject[] sodaCanPrefabs;
    [SerializeField] private string conversationName = "Vending Machine Office";
    [SerializeField] private float dropTime = 4.0f;
    [Tooltip("Place from where the can will fall from inside the machine")]
    [SerializeField] private Transform dropStartLocation;
    [Tooltip("Time after which player can buy another drink")]
    [SerializeField] private float timeOutSeconds = 4.0f;
    [SerializeField] private Transform slot;
    [SerializeField] private GameObject slidingCollider;
    /// <summary>
    /// Set when a drop coroutine starts; cleared after timeOutSeconds for ToFloor, or only by
    /// SlotClicked for ToSlot.
    /// </summary>
    public bool inUse = false;
    public bool selectingDrink = false;

    [Header("Sounds")]
    [SerializeField] private AudioSource machineAudioSource;
    [SerializeField] private AudioClip coinSfx;
    [SerializeField] private AudioClip hummingLoopAmbience;
    [SerializeField] private AudioClip dropToFloorClip;
    [SerializeField] private AudioClip dropToSlotClip;

    /// <summary>
    /// The can that slid into the slot; SlotClicked reads it, so DropCanToSlot must have set it
    /// first.
    /// </summary>
    private GameObject currentSodaCan;



    //Looking into the soda machine codes
    private float originalFov = 60f;
    private float zoomedFOV = 40f;
    /// <summary>
    /// Overwritten on every look-at frame with the camera angles from just before that frame's
    /// turn, and written back by ResetPlayerCamera.
    /// </summary>
    Vector3 lastCamRotation;

    private void Awake()
    {
        currentSceneUIManager = FindAnyObjectByType<UIManager>();
    }
    private void Start()
    {
        // The slot starts hidden in both modes and only appears once a can finishes sliding into
        // it; the sliding collider is kept only for floor drops.
        if (dropMethods == DropMethods.ToSlot)
        {
            slidingCollider.SetActive(false);
            slot.gameObject.SetActive(false);
        }
        else
        {
            slidingCollider.SetActive(true);
            slot.gameObject.SetActive(false);
        }

        machineAudioSource.clip = hummingLoopAmbience; // Set the clip
        machineAudioSource.loop = true;                // Enable looping
        machineAudioSource.Play();                     // Start playing
    }
    private void Update()
    {
        if (selectingDrink)
        {
            PlayerCameraLookAt(machineClickTrigger.transform.position);
        }
    }

    public void InteractorClicked()
    {
        firstPersonController.enabled = false;
        selectingDrink = true;
        dialogueCamera.SetActive(true);
        machineClickTrigger.SetActive(false);

        currentSceneUIManager.SetGreenDialogueCanvas();
        currentSceneUIManager.inCoversation = true;

        //This snippet disables player controlls text when in an conversation with npc
        if (currentSceneUIManager is PizzerriaUIManager manager) { manager.DisableControlTextAndItemUse(rememberClearedText: true); }
        else if (currentSceneUIManager is OfficeLayoutUIManager officeManager) { officeManager.DisableControlTextAndItemUse(rememberClearedText: true); }

        machineAudioSource.PlayOneShot(coinSfx);

        if (currentSceneUIManager is OfficeLayoutUIManager Manager) { Manager.SetGreenDialogueCanvas(); }

        DialogueManager.StartConversation(conversationName);

    }

    /// <summary>
    /// Releases the can held in the slot: physics takes over again, the can is handed its slot
    /// pickup, and the machine is re-armed for another purchase.
    /// </summary>
    public void SlotClicked()
    {
        slot.gameObject.SetActive(false);
        currentSodaCan.GetComponent<Rigidbody>().isKinematic = false;
        currentSodaCan.GetComponent<SodaPickable>().ClickedViaSlot();
        inUse = false;
        machineClickTrigger.SetActive(true); //Resetting soda machine can be used again
    }


    //This is being called via dialog system within the canvas's canvas under the vending machine
    public void DropSelectedCan(int canIndex)
    {
        if (dropMethods == DropMethods.ToFloor)
        {
            StartCoroutine(DropCanToFloor(canIndex));
        }
        else
        {
            StartCoroutine(DropCanToSlot(canIndex));
        }
    }



    /// <summary>
    /// With dropTime 4 and timeOutSeconds 4, the can appears 4 seconds after the choice and the
    /// machine can be used again 8 seconds after it.
    /// </summary>
    private IEnumerator DropCanToFloor(int index)
    {
        // Checked before any yield, so a second selection during a running drop exits at once
        // without touching camera or controls.
        if (inUse == true)
        {
            yield break;
        }


        inUse = true;
        selectingDrink = false;
        // Player control and camera are restored right away, before the delay, so the player can
        // move while the can is still on its way.
        ResetPlayerCamera(originalFov);
        firstPersonController.enabled = true;
        currentSceneUIManager.inCoversation = false;
        currentSceneUIManager.SetYellowDialogueCanvas();
        dialogueCamera.SetActive(false);

        if (currentSceneUIManager is PizzerriaUIManager pizzeriaUIManager) { pizzeriaUIManager.EnableControlTextAndItemUse(); }
        else if (currentSceneUIManager is OfficeLayoutUIManager officeUIManager) { officeUIManager.EnableControlTextAndItemUse(); }


        machineAudioSource.PlayOneShot(dropToFloorClip);

        yield return new WaitForSeconds(dropTime);
        GameObject sodaCan = Instantiate(sodaCanPrefabs[index], dropStartLocation.position, dropStartLocation.rotation);
        SodaPickable sodaPickable = sodaCan.GetComponent<SodaPickable>();
        sodaPickable.handAnimator = inHandAnimator;
        sodaPickable.currentSceneUIManager = currentSceneUIManager;
        sodaPickable.firstPersonController = firstPersonController;

        yield return new WaitForSeconds(timeOutSeconds);
        machineClickTrigger.SetActive(true); //Resetting soda machine can be used again
        inUse = false;
    }

    private IEnumerator DropCanToSlot(int index)
    {
        if (inUse == true)
        {
            yield break;
        }

        inUse = true;
        selectingDrink = false;
        ResetPlayerCamera(originalFov);
        firstPersonController.enabled = true;
        currentSceneUIManager.inCoversation = false;
        dialogueCamera.SetActive(false);

        if (currentSceneUIManager is PizzerriaUIManager pizzeriaUIManager) { pizzeriaUIManager.EnableControlTextAndItemUse(); }
        else if (currentSceneUIManager is OfficeLayoutUIManager officeUIManager) { officeUIManager.EnableControlTextAndItemUse(); }

        machineAudioSource.PlayOneShot(dropToSlotClip);


        // Spawned immediately at the drop point, unlike the floor method, which waits dropTime
        // first.
        currentSodaCan = Instantiate(sodaCanPrefabs[index], dropStartLocation.position, dropStartLocation.rotation);
        currentSodaCan.GetComponent<SodaPickable>().handAnimator = inHandAnimator;
        currentSodaCan.GetComponent<SodaPickable>().currentSceneUIManager = currentSceneUIManager;
        currentSodaCan.GetComponent<SodaPickable>().firstPersonController = firstPersonController;
        // Kinematic so gravity and collisions do not disturb the scripted slide; SlotClicked turns
        // physics back on.
        currentSodaCan.GetComponent<Rigidbody>().isKinematic = true;

        float timer = 0f;
        while (timer < dropTime)
        {
            // Example: with dropTime 4 and timer 2, the can sits halfway between the drop point
            // and the slot.
            currentSodaCan.transform.position = Vector3.Lerp(dropStartLocation.position, slot.position, timer / dropTime);
            timer += Time.deltaTime;
            yield return null; // Wait until the next frame
        }
        currentSodaCan.transform.position = slot.position;
        slot.gameObject.SetActive(true);
    }

    void PlayerCameraLookAt(Vector3 destination)
    {
        lastCamRotation = playerCamera.transform.eulerAngles;//store eulerAngle vector

        Quaternion targetRotation = Quaternion.LookRotation(destination - playerCamera.transform.position);
        playerCamera.transform.rotation = Quaternion.Slerp(playerCamera.transform.rotation, targetRotation, 3f * Time.deltaTime);
        // Each frame covers 3 × deltaTime of the remaining gap; at 60 fps that is 0.05, so from a
        // 60-degree view the first frame moves to 59 degrees.
        playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, zoomedFOV, 3f * Time.deltaTime);
    }

    void ResetPlayerCamera(float fieldOfView)
    {
        playerCamera.transform.eulerAngles = lastCamRotation; //retrieve eulerAngle vector
        playerCamera.fieldOfView = fieldOfView;
    }

    //Has to be called in the very end of conversation, so this function in referenced in the dialouge after the last node before closing
    public void DisableNPCText()
    {
        dialogueManager.GetComponentInChildren<DialogueNPCName>().gameObject.SetActive(false);
    }
}
