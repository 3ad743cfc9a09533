/*
 * Runs the toilet sequence. A click passes three checks, then the player fades into a seated
 * camera, pees while a bar drains, texts from the phone, and finally may get up. Peeing and
 * texting can finish in either order. StartPeeingCo and SendMessage each check the other's flag,
 * and whichever finishes second subscribes MoveToFPC to the get-up input. MoveToFPC then
 * unsubscribes itself and restores the first-person controller.
 */
using System.Collections;
using UnityEngine;

public class ToiletManager : MonoBehaviour
{
    [SerializeField]
    private CabinGameManager cabinGameManager;
    [SerializeField]
    private GameObject sittingCameraParent;
    [SerializeField]
    private SittingCam sittingCam;
    [SerializeField]
    private FovZoom fovZoom;

    [SerializeField]
    private ToiletLid toiletLid;
    [SerializeField]
    private ToiletSeat toiletSeat;
    [SerializeField]
    private ToiletClick toiletClick;
    public SphereCollider toiletClickSphereCollider;

    public bool canPee;
    public bool peeingDone;

    [SerializeField]
    private AudioSource peeAS;

    bool textSent;

    [SerializeField]
    private CabinDoor toiletDoor;

    /// <summary>
    /// The checks run in order, each with its own subtitle: peeing must be allowed, the seat must
    /// be closed (not isOpen), and the door must be shut.
    /// </summary>
    public void ToiletClicked()
    {
        if (!canPee)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "NoPee"), 5f);
            return;
        }

        if (toiletSeat.isOpen)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "ToiletSeat"), 5f);
            return;
        }

        if (toiletDoor.IsOpen)
        {
            SubTextManager.GetInstance().ShowSubText(F2FLocalizedText.GetLocalizedText("ep5_subs", "CloseDoor"), 5f);
            return;
        }

        MoveToToilet();
    }

    /// <summary>
    /// The switch back happens in the callback handed to the fade coroutine. Removing itself from
    /// OnGetUp stops a later get-up press from running it again.
    /// </summary>
    public void MoveToFPC()
    {
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
    {
        cabinGameManager.uiManager.ClearControlsText();
        cabinGameManager.inputManager.OnGetUp -= MoveToFPC;
        cabinGameManager.playerController.firstPersonController.gameObject.SetActive(true);
        sittingCameraParent.SetActive(false);
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);
    }));
    }
    /// <summary>
    /// Inside the fade callback, hides the first-person rig, shows the seated camera and enables
    /// its look and zoom scripts, then starts peeing.
    /// </summary>
    public void MoveToToilet()
    {
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
    {
        cabinGameManager.playerController.firstPersonController.gameObject.SetActive(false);
        sittingCameraParent.SetActive(true);

        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.OnToilet);
        sittingCam.enabled = true;
        fovZoom.enabled = true;
        StartPeeing();
    }));
    }

    public void StartPeeing()
    {
        cabinGameManager.mikeCabin.TeleportToPostPeeingPoint();
        StartCoroutine(StartPeeingCo());
    }


    /// <summary>
    /// canPee is cleared first, so a second click shows the NoPee subtitle. Sound starts 1.5 s in.
    /// The text prompt and the OpenPhone subscription come 2 s after that.
    /// </summary>
    private IEnumerator StartPeeingCo()
    {
        canPee = false;
        cabinGameManager.cabinHouseManager.triggerExitToiletMikeConversation.SetActive(true);
        cabinGameManager.mikeCabin.doDialogueAfterPeeing = true;
        yield return new WaitForSeconds(1.5f);

        if (PlayerPrefs.GetInt(PlayerPrefKeys.TOILET_SOUNDS, 1) == 1)
        {
            peeAS.Play();
        }

        StartCoroutine(PeeingBar());

        yield return new WaitForSeconds(2f);

        cabinGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "TextRick"));
        UIManager.OpenPhone += SendMessage;


        // Together with the earlier 2 s and the next 0.5 s, this wait ends 0.5 s after the clip's
        // length. For example, a 10 s clip gives 2 + 8 + 0.5 = 10.5 s after play starts.
        yield return new WaitForSeconds(peeAS.clip.length - 2f);

        yield return new WaitForSeconds(.5f);
        // No yield comes between this check and setting peeingDone, so exactly one of this block
        // or SendMessage's peeingDone branch subscribes MoveToFPC.
        if (textSent)
        {
            cabinGameManager.inputManager.OnGetUp += MoveToFPC;
            cabinGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "SpaceGetUp"));
        }

        peeingDone = true;

    }
    /// <summary>
    /// After a 0.25 s delay, the green bar drains linearly from 1 to 0 over the clip length. For an
    /// 8 s clip it reads 0.5 at 4 s. The panel hides 0.5 s after the bar empties.
    /// </summary>
    private IEnumerator PeeingBar()
    {
        (cabinGameManager.uiManager as CabinUIManager).peeingParent.SetActive(true);
        yield return new WaitForSeconds(.25f);
        float timer = 0f;
        while (timer < peeAS.clip.length)
        {
            timer += Time.deltaTime;
            (cabinGameManager.uiManager as CabinUIManager).greenBar.fillAmount = Mathf.Lerp(1, 0, timer / peeAS.clip.length);
            yield return null;
        }
        yield return new WaitForSeconds(.5f);
        (cabinGameManager.uiManager as CabinUIManager).peeingParent.SetActive(false);
    }
    /// <summary>
    /// Runs once, on the first OpenPhone after the prompt, because it unsubscribes itself. If
    /// peeing has already finished, it enables getting up here.
    /// </summary>
    private void SendMessage()
    {
        (cabinGameManager.uiManager as CabinUIManager).phoneUI.notifSystem.LoadReply(0, 0, true);
        cabinGameManager.uiManager.ClearControlsText();
        UIManager.OpenPhone -= SendMessage;
        textSent = true;
        if (peeingDone)
        {
            cabinGameManager.inputManager.OnGetUp += MoveToFPC;
            cabinGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "SpaceGetUp"));
        }
    }

    /// <summary>
    /// Sets the flags as if both peeing and texting had finished, without moving the player or
    /// hooking the get-up input.
    /// </summary>
    public void TestingPeeingDone()
    {
        textSent = true;
        (cabinGameManager.uiManager as CabinUIManager).phoneUI.notifSystem.LoadReply(0, 0, false);
        peeingDone = true;
        canPee = false;
    }
}
