/*
 * Runs one toilet visit. A click passes only when peeing is allowed, the seat is down and the door
 * is shut. The first of these checks that fails shows a subtitle instead. After the checks,
 * MoveToToilet blocks the door, hides UI, fades, and in the middle of the fade swaps to the
 * sitting camera and starts peeing. Peeing clears canPee, drives a draining bar and tells the
 * all-toilets manager. After the clip plus half a second, it hooks MoveToFPC to the get-up input,
 * which fades back to walking and unhooks itself.
 */
using System.Collections;
using UnityEngine;

public class OfficeToiletManager : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private AllOfficeToiletsManager allOfficeToiletsManager;
    [SerializeField] private OfficeLayoutGameManager officeLayoutGameManager;
    [SerializeField] private OfficeLayoutUIManager officeLayoutUIManager;

    [Space(4)]
    [SerializeField] private GameObject sittingCameraParent;
    [SerializeField] private SittingCameraV2 sittingCam;
    [SerializeField] private FovZoom fovZoom;
    [SerializeField] private OfficeToiletLid toiletLid;
    [SerializeField] private OfficeToiletSeat toiletSeat;
    [SerializeField] private OfficeToiletClick toiletClick;
    public SphereCollider toiletClickSphereCollider;

    public bool canPee = false;
    public bool peeingDone = false;

    [SerializeField] private AudioSource peeAS;
    [SerializeField] private OneSidedDoor toiletDoor;
    private BoxCollider toiletDoorBoxCollider;

    void Start()
    {
        if (officeLayoutGameManager == null)
        {
            officeLayoutGameManager = FindObjectOfType<OfficeLayoutGameManager>();
        }

        // This matches the lid's own rule: the toilet can be clicked only while the lid is open
        // and the seat is down.
        if (toiletLid.isOpen && !toiletSeat.isOpen)
        {
            toiletClickSphereCollider.enabled = true;
        }

        toiletDoorBoxCollider = toiletDoor.GetComponent<BoxCollider>();
    }

    public void ToiletClicked()
    {
        // The checks run in this order and stop at the first failure, so only one subtitle appears
        // per click.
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

    public void MoveToFPC()
    {
        StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, 1f, () =>
        {
            officeLayoutGameManager.playerController.firstPersonController.gameObject.SetActive(true);
            // MoveToFPC removes itself here, so get-up input during or after the fade does not
            // trigger it again.
            officeLayoutGameManager.inputManager.OnGetUp -= MoveToFPC;
            sittingCameraParent.SetActive(false);
            officeLayoutUIManager.EnableControlTextAndItemUse();
            officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.Walking);
        }));

        // The door collider is re-enabled as soon as the fade is requested, not when the fade
        // callback runs.
        toiletDoorBoxCollider.enabled = true;
    }

    public void MoveToToilet()
    {
        // The door collider stays off for the whole stay on the toilet and is restored only by
        // MoveToFPC.
        toiletDoorBoxCollider.enabled = false;
        officeLayoutUIManager.DisableControlTextAndItemUse(true);
        StartCoroutine(officeLayoutGameManager.RequestFadeInAndFadeOut(0.5f, 0.5f, 1f, () =>
        {
            officeLayoutGameManager.playerController.firstPersonController.gameObject.SetActive(false);
            sittingCameraParent.SetActive(true);
            officeLayoutGameManager.ChangePlayerState(OfficeLayoutGameManager.PlayerState.OnToilet);
            sittingCam.enabled = true;
            fovZoom.enabled = true;
            StartPeeing();
        }));
    }

    public void StartPeeing()
    {
        StartCoroutine(_StartPeeing());
    }

    private IEnumerator _StartPeeing()
    {
        // canPee is cleared at once, so a second click during the 1.5-second wait is refused with
        // the NoPee subtitle.
        canPee = false;

        yield return new WaitForSeconds(1.5f);

        // The preference defaults to 1 when it is unset. The waits below still use the clip length
        // when the sound is muted, so the timing is the same either way.
        if (PlayerPrefs.GetInt(PlayerPrefKeys.TOILET_SOUNDS, 1) == 1)
        {
            peeAS.Play();
        }

        StartCoroutine(PeeingBar());
        allOfficeToiletsManager.SaveIndexAndDisableAllToilets(this);

        yield return new WaitForSeconds(peeAS.clip.length);
        yield return new WaitForSeconds(0.5f);
        // Getting up becomes possible only after the clip length plus 0.5 seconds. With a 5-second
        // clip, that is 5.5 seconds after the sound starts.
        officeLayoutGameManager.inputManager.OnGetUp += MoveToFPC;
        officeLayoutGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "SpaceGetUp"));
        peeingDone = true;
    }

    private IEnumerator PeeingBar()
    {
        officeLayoutUIManager.peeingParent.SetActive(true);
        yield return new WaitForSeconds(.25f);
        float timer = 0;

        while (timer < peeAS.clip.length)
        {
            timer += Time.deltaTime;

            // The fill goes linearly from 1 to 0 over the clip length. With a 5-second clip it
            // passes 0.6 at 2 seconds, which is when the branch below starts running.
            officeLayoutUIManager.greenBar.fillAmount = Mathf.Lerp(1, 0, timer / peeAS.clip.length);

            if (officeLayoutUIManager.greenBar.fillAmount < 0.6f)
            {
                allOfficeToiletsManager.officeJanitor.StartJanitorSequence();
                if (ChecklistAccess.IsGlobalTestingEnabled())
                {
                    OfficeLayoutChecklist.GetInstance().testingToilets = false;
                }
                allOfficeToiletsManager.DisableAllToilets();
            }

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        officeLayoutUIManager.peeingParent.SetActive(false);
    }

    public void TestingPeeingDone()
    {
        peeingDone = true;
        canPee = false;
    }
}
