/*
 * Switches the office player between walking in first person and sitting at the desk, and from the
 * desk into the computer or a phone call. Each switch toggles the first-person controller against
 * the table camera rig, the sitting camera scripts, the table, monitor and phone click triggers,
 * the layers of nearby pickables and two light beams, and reports the new state to the office game
 * manager. Getting up works by subscribing MoveToFPC to the input manager's get-up event after a
 * delay, and unsubscribing it whenever the computer, a call or the scene end takes over. The
 * public flags gate which action a click may start.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PixelCrushers.DialogueSystem;
using UnityEngine;


public class TableManager : MonoBehaviour
{ 
    
    /// <summary>
    /// Rate used by Oncall each frame to ease the camera's field of view and rotation toward the
    /// phone.
    /// </summary>
    [SerializeField]private float lerpSpeed = 3f;
    
    [Header("Intro Fade and after intro get up related")]
    [SerializeField, Range(2f,10f)] private float disableGetUpOnStartForSeconds = 4;
    [Header("'Intro Fade Duration' needs to be smaller than 'Disable Get Up On Start For Seconds' otherwise fade jitter will occur")]
    public float introFadeDuration = 3;
    [Header("Script References")]
    [SerializeField] private OfficeLayoutGameManager officeLayoutGameManager;
    [SerializeField] private InputManager inputManager;
    [SerializeField] private ComputerManager computerManager;
    public FirstPersonController firstPersonController;
    [SerializeField] private OfficeLayoutUIManager officeLayoutUIManager;
    [SerializeField] private GameObject tableCameraHolder;
    [SerializeField] private SittingCam sittingCam;
    [SerializeField] private FovZoom fovZoom;
    [SerializeField] private SwitchRotation switchChairRotation;
    [SerializeField] private PhoneNoBattery phoneNoBatteryUI;

    public SwitchObjectLayer monitorLayer;
    /// <summary>
    /// Objects moved to a custom layer while seated and back to their original layer when standing
    /// up.
    /// </summary>
    [SerializeField] private List<SwitchObjectLayer> pickablesDisabledWhenSitting;

    /// <summary>
    /// Triggers that start sitting down; hidden while seated so the table cannot be clicked again.
    /// </summary>
    public GameObject[] tableClickTriggers;
    public GameObject monitorTrigger;
    public GameObject telephoneTrigger;

    public OfficePhone officePhone;
    public GameObject phoneLookAt;
    public GameObject DialogueCam;
    /// <summary>
    /// Together with usedRestroom, picks which reminder subtitle MoveToTable shows.
    /// </summary>
    public bool coffeeDone;
    public bool usedRestroom;
    public bool isSitting;
    public bool usingComputer;
    public bool usingTelephone;
    /// <summary>
    /// Set when the ringing phone is answered; together with remindedPlayerAboutBookingACabin it
    /// schedules a one-time booking reminder after getting up.
    /// </summary>
    public bool mikeCalled;
    public bool remindedPlayerAboutBookingACabin;
    public VLB.VolumetricLightBeam volumetricLightBeamTable;
    public VLB.VolumetricLightBeam volumetricLightBeamRoof;


    private void Awake()
    {
        // Lowers the fade to one second under the get-up delay when it is not already smaller. For
        // example, a fade of 5 with a delay of 4 becomes 3, and a fade of 3 with a delay of 4 is
        // left alone. Because the delay's range starts at 2, a lowered fade is at least 1.
        if (introFadeDuration >= disableGetUpOnStartForSeconds)
        {
            Debug.Log("PLEASE KEEP THE 'Intro Fade Duration' BIGGER THAN 'Disable Get Up On Start For Seconds' ");
            introFadeDuration = disableGetUpOnStartForSeconds - 1;
        }
    }

    public void Update()
    {
        // Polled every frame; Oncall does nothing unless the player state is OnCall.
        Oncall();
    }
    
    /// <summary>
    /// Seats the player. It returns early when already seated, unless the computer manager reports
    /// the player just left the computer; in that case the seating setup is redone and that flag is
    /// cleared. The monitor and phone triggers and the get-up binding come back only 1.5 s later.
    /// </summary>
    public  void MoveToTable() {
        
        if (isSitting && !computerManager.justExitedComputer) {
            return;
        }

        isSitting = true;
        computerManager.justExitedComputer = false;
        monitorTrigger.SetActive(false);
        telephoneTrigger.SetActive(false);

        foreach (var trigger in tableClickTriggers)
        {
            trigger.SetActive(false);
        }

        foreach (var sLayer in pickablesDisabledWhenSitting)
        {
            sLayer.SwitchToCustomLayer();
        }

        switchChairRotation.SwitchToCustomRotation();

        // Once MonitorClicked has switched the monitor's layer, the controls text is only cleared;
        // otherwise control text and item use are disabled.
        if (monitorLayer.switched)
        {
            officeLayoutUIManager.ClearControlsText();
        }
        else
        {
            officeLayoutUIManager.DisableControlTextAndItemUse(true);
        }
        

        firstPersonController.gameObject.SetActive(false);
        tableCameraHolder.SetActive(true);
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Sitting);
        sittingCam.enabled = true;
        fovZoom.enabled = true;
        officeLayoutUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));

        // Beams are off while seated; MoveToFPC and StartAsFPC turn them back on.
        volumetricLightBeamTable.enabled = false;
        volumetricLightBeamRoof.enabled = false;

        // The coffee reminder comes first, the restroom reminder only once coffee is done, and
        // with both done no subtitle is shown.
        if (!coffeeDone) {
            // The float overload of Random.Range includes both ends, so values above 0.5 pick the
            // first line and the rest, including exactly 0.5, pick the second.
            if (Random.Range(0f, 1f)>0.5f) {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCoffee1"), 5f);
            }
            else {
                SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NeedCoffee2"), 5f);
            }
        }
        else if (!usedRestroom) {
            ShowRandomRestRoomSub();
        }
        
        // The delay keeps an immediate get-up press from cutting into the sit-down.
        StartCoroutine(ExecuteAfterSeconds(1.5f, () =>
        {
            inputManager.OnGetUp += MoveToFPC;
            monitorTrigger.SetActive(true);
            telephoneTrigger.SetActive(true);
        }));
    }

    /// <summary>
    /// Seats the player directly, with no fade or subtitle, for a scene that begins at the desk.
    /// The get-up binding, its controls hint and the monitor and phone triggers are held back for
    /// disableGetUpOnStartForSeconds, 4 s by default.
    /// </summary>
    public void StartAtTheTable()
    {
        
        switchChairRotation.SwitchToCustomRotation();
        firstPersonController.gameObject.SetActive(false);
        tableCameraHolder.SetActive(true);
        
        foreach (var trigger in tableClickTriggers)
        {
            trigger.SetActive(false);
        }

        foreach (var sLayer in pickablesDisabledWhenSitting)
        {
            sLayer.SwitchToCustomLayer();
        }
        
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Sitting);
        volumetricLightBeamTable.enabled = false;
        volumetricLightBeamRoof.enabled = false;
        
        // The phone trigger stays hidden until the delayed callback; the monitor trigger is not
        // touched before then.
        telephoneTrigger.SetActive(false);
        
        sittingCam.enabled = true;
        isSitting = true;
        fovZoom.enabled = true;
        
        

        StartCoroutine(ExecuteAfterSeconds(disableGetUpOnStartForSeconds, () =>
        {
            officeLayoutUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));
            inputManager.OnGetUp += MoveToFPC;
            monitorTrigger.SetActive(true);
            telephoneTrigger.SetActive(true);
        }));

        
    }

    /// <summary>
    /// Switches to the seated camera and state only; triggers, pickable layers, lights and the
    /// get-up binding are left unchanged.
    /// </summary>
    public  void MoveToTablePrinter() {
        firstPersonController.gameObject.SetActive(false);
        tableCameraHolder.SetActive(true);
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Sitting);
        sittingCam.enabled = true;
        isSitting = true;
        fovZoom.enabled = true;
    }

    /// <summary>
    /// Stands the player up. It is ignored while the computer or phone is in use, when not seated,
    /// or when the first-person controller is already active, which blocks a second run after the
    /// fade callback.
    /// </summary>
    public  void MoveToFPC() {
        if (usingComputer || usingTelephone || !isSitting) {
            return;
        }
        
        if (firstPersonController.gameObject.activeSelf) {
            return;
        }

        // Unbinding first makes further get-up presses during the fade do nothing.
        inputManager.OnGetUp -= MoveToFPC;

        monitorTrigger.SetActive(false);

        // The fade callback performs the visible swap back to walking.
        StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f,0.5f, 1f,
            () =>
            {
                switchChairRotation.SwitchToOriginalRotation();
                officeLayoutUIManager.EnableControlTextAndItemUse();
                firstPersonController.gameObject.SetActive(true);
                tableCameraHolder.SetActive(false);
                
                officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
                
                volumetricLightBeamTable.enabled = true;
                volumetricLightBeamRoof.enabled = true;
            }));

        // isSitting stays true until this callback, so MoveToTable and TableClicked still return
        // early during these 1.5 s unless justExitedComputer is set.
        StartCoroutine(ExecuteAfterSeconds(1.5f, () =>
        {
            foreach (var trigger in tableClickTriggers)
            {
                trigger.SetActive(true);
            }

            isSitting = false;

            // The reminder is scheduled once: the flag is set at once, and 20 s later (about 21.5
            // s after getting up) the subtitle shows only if the computer, dialogue camera and
            // phone are all free. Otherwise it is skipped and not retried.
            if (mikeCalled && !remindedPlayerAboutBookingACabin) {
                remindedPlayerAboutBookingACabin = true;
                StartCoroutine(ExecuteAfterSeconds(20f, () =>
                {
                    if (!usingComputer && !DialogueCam.activeSelf && !usingTelephone) {
                        SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "BookReminder"), 5f);
                    }
                    
                }));
            }

            foreach (var sLayer in pickablesDisabledWhenSitting)
            {
                sLayer.SwitchToOriginalLayer();
            }

        }));
    }
    /// <summary>
    /// Starts the scene standing, like the end state of MoveToFPC but with no fade or delay; the
    /// monitor trigger is hidden while the table triggers are shown.
    /// </summary>
    public void StartAsFPC()
    { officeLayoutUIManager.ClearControlsText();
        inputManager.OnGetUp -= MoveToFPC;
        firstPersonController.gameObject.SetActive(true);
        tableCameraHolder.SetActive(false);
        
        
        foreach (var trigger in tableClickTriggers)
        {
            trigger.SetActive(true);
        }
        monitorTrigger.SetActive(false);
        officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
        volumetricLightBeamTable.enabled = true;
        volumetricLightBeamRoof.enabled = true;


        foreach (var sLayer in pickablesDisabledWhenSitting)
        {
            sLayer.SwitchToOriginalLayer();
        }
    }

    /// <summary>
    /// Click handler for the table triggers, with the same guard as MoveToTable. It hides the
    /// triggers and moves the pickables at once so nothing can be clicked during the fade.
    /// MoveToTable then runs inside the fade callback, where isSitting is still false, so its guard
    /// passes.
    /// </summary>
    public void TableClicked()
    {
        
        if (isSitting && !computerManager.justExitedComputer)
        {
            return;
        }
        

        foreach (var sLayer in pickablesDisabledWhenSitting)
        {
            sLayer.SwitchToCustomLayer();
        }

        monitorTrigger.SetActive(false);
        telephoneTrigger.SetActive(false);
        
        foreach (var trigger in tableClickTriggers)
        {
            trigger.SetActive(false);
        }


        StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f,0.5f, 1f,
            () => {MoveToTable();}));
    }

    /// <summary>
    /// Enters the computer from the seat. It is refused when not seated, when the phone UI is in
    /// use, or when already on the computer. usingComputer is set before the fade, so repeated
    /// clicks are refused.
    /// </summary>
    public  void MonitorClicked() {
        if (!isSitting || phoneNoBatteryUI.UsingPhone || usingComputer) {
            return;
        }
        
        monitorLayer.SwitchToCustomLayer();

        usingComputer = true;
        
        monitorTrigger.SetActive(false);
        officeLayoutUIManager.ClearControlsText();
        // Runs alongside the fade, so exiting the computer is blocked for its first 2.2 s.
        StartCoroutine(AllowComputerExitAfterSeconds());
        StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f,0.5f, 1f,
            () =>
            {
                // Unbinding get-up keeps the seat from being left while on the computer; the
                // sitting camera scripts are stopped so the computer view has the camera.
                inputManager.OnGetUp -= MoveToFPC;
                sittingCam.enabled = false;
                isSitting = true;
                fovZoom.enabled = false;
                computerManager.InitComputer();
                officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.InComputer);
                
            }));
    }

    /// <summary>
    /// Clears canExit, then sets it again after 2.2 s of scaled time.
    /// </summary>
    IEnumerator AllowComputerExitAfterSeconds()
    {
        computerManager.canExit = false;
        yield return new WaitForSeconds(2.2f);
        computerManager.canExit = true;
    }

    /// <summary>
    /// Answers the desk phone. The flags and the get-up unbinding are applied before the state
    /// check, and a conversation starts only when the game manager reports Sitting.
    /// </summary>
    public void PhonePicked() {
        if (!isSitting || phoneNoBatteryUI.UsingPhone || usingTelephone) {
            return;
        }

        usingTelephone = true;
        officeLayoutUIManager.ClearControlsText();
        officeLayoutUIManager.inCoversation = true;
        isSitting = true;

        inputManager.OnGetUp -= MoveToFPC;
        if (officeLayoutGameManager.currentPlayerState == OfficeLayoutGameManager.PlayerState.Sitting)
        {
            // A ringing phone starts the real call: it sets the Dialogue System Lua variable,
            // starts the conversation and sets mikeCalled, which MoveToFPC reads for the reminder.
            if (officePhone.isPhoneRinging) {
                officePhone.StopPhoneRinging();
                officeLayoutUIManager.SetGreenDialogueCanvas();
                DialogueLua.SetVariable("OfficeConversations",1);
                DialogueManager.StartConversation("First Conversation at Office");
                DialogueCam.SetActive(true);
                // Setting OnCall makes Oncall, via Update, start turning the camera toward the
                // phone.
                officeLayoutGameManager.currentPlayerState = OfficeLayoutGameManager.PlayerState.OnCall;
                sittingCam.enabled = false;
                fovZoom.enabled = false;
                mikeCalled = true;

            }
            else {
                // A phone that isn't ringing plays the pickup and beep sounds and a fallback
                // conversation; EndCall stops the beep.
                officePhone.phonePickupAS.Play();
                officePhone.phoneBeepAS.Play();
                officeLayoutUIManager.SetGreenDialogueCanvas();
                DialogueManager.StartConversation("Phone No Answer");
                DialogueCam.SetActive(true);
                officeLayoutGameManager.currentPlayerState = OfficeLayoutGameManager.PlayerState.OnCall;
                sittingCam.enabled = false;
                fovZoom.enabled = false;
            }
        }
    }

    /// <summary>
    /// Each frame during a call, it unbinds get-up again and eases the field of view toward 40 and
    /// the sitting camera's parent toward phoneLookAt. The fraction deltaTime*lerpSpeed gives an
    /// exponential approach: at 60 fps with lerpSpeed 3, t is about 0.05, so a field of view of 60
    /// becomes 59 on the first frame and 58.05 on the next.
    /// </summary>
    public void Oncall() {

        // Get ready for the call
        if (officeLayoutGameManager.currentPlayerState == OfficeLayoutGameManager.PlayerState.OnCall) {
            inputManager.OnGetUp -= MoveToFPC;
            isSitting = true;

            // Make camera look towards the phone
            Camera.main.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, 40, Time.deltaTime * lerpSpeed);

            // The direction is measured from the parent's position because the parent is what gets
            // rotated.
            Vector3 targetDirection = phoneLookAt.transform.position - sittingCam.transform.parent.position;
            sittingCam.transform.parent.rotation = Quaternion.Lerp(sittingCam.transform.parent.rotation, Quaternion.LookRotation(targetDirection), Time.deltaTime * lerpSpeed);
        }
    }

    /// <summary>
    /// Undoes PhonePicked. The Sitting state stops Oncall, the field of view snaps back to 60, and
    /// get-up is rebound with its hint. usingTelephone is cleared so MoveToFPC is allowed again,
    /// and the computer manager is told the call is done.
    /// </summary>
    public void EndCall() {
        Debug.Log("End call is CALLED");
        DialogueCam.SetActive(false);
        officeLayoutUIManager.inCoversation = false;
        officeLayoutGameManager.currentPlayerState = OfficeLayoutGameManager.PlayerState.Sitting;
        officePhone.phoneHangupAS.Play();
        officePhone.phoneBeepAS.Stop();
        officePhone.EndCall();
        sittingCam.enabled = true;
        fovZoom.enabled = true;
        Camera.main.fieldOfView = 60;
        computerManager.callDone = true;

        inputManager.OnGetUp += MoveToFPC;
        officeLayoutUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "GetUp"));
        usingTelephone = false;
    }

    /// <summary>
    /// Removes the get-up binding and hides the monitor and phone triggers, leaving the camera and
    /// state as they are.
    /// </summary>
    public void EndSceneBeforeDelay() {
        Debug.Log("EndSceneBeforeDelay");
        inputManager.OnGetUp -= MoveToFPC;
        monitorTrigger.SetActive(false);
        telephoneTrigger.SetActive(false);
    }

    /// <summary>
    /// Hides the triggers and stops the sitting camera scripts; clearing isSitting makes MoveToFPC,
    /// MonitorClicked and PhonePicked return early.
    /// </summary>
    public void EndScene() {
        Debug.Log("EndScene");
        monitorTrigger.SetActive(false);
        telephoneTrigger.SetActive(false);
        sittingCam.enabled = false;
        isSitting = false;
        fovZoom.enabled = false;
    }

    /// <summary>
    /// Waits the given seconds in scaled time, then invokes the callback if it isn't null; as a
    /// coroutine it runs on this component.
    /// </summary>
    IEnumerator ExecuteAfterSeconds(float seconds, System.Action callBack) {
        yield return new WaitForSeconds(seconds);
        callBack?.Invoke();
    }

    /// <summary>
    /// The int overload of Random.Range excludes the upper bound, so it returns 0 or 1 with equal
    /// odds.
    /// </summary>
    private void ShowRandomRestRoomSub() {
        if (Random.Range(0, 2) == 1) {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "UseRestroom1"), 5f);
        }
        else {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "UseRestroom2"), 5f);
        }
    }
}
