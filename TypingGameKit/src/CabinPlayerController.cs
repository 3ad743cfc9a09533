using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The cabin player: sits on the sittable places with the sitting camera rig, sits at the fishing spot
/// with the locked fishing look, washes the two plates at the sink, and gets up with the get-up input.
/// Also carries the fishing rod's rope, the plate and ingredient checks of the kitchen, and the cabin
/// location that the doors read.
/// </summary>
public class CabinPlayerController : PlayerController
{
    public enum PlayerLocation { PlayerOutside, PlayerInside, PlayerDeepInside }

    /// <summary>
    /// From the player's general position in CabinPosition: outside, the basement (deep inside), or
    /// anywhere else in the house. Outside when there is no cabin.
    /// </summary>
    public static PlayerLocation playerLocation
    {
        get
        {
            if (CabinPosition.instance == null) return PlayerLocation.PlayerOutside;
            switch (CabinPosition.instance.playerGeneralPosition)
            {
                case CabinPosition.GeneralPosition.Outside: return PlayerLocation.PlayerOutside;
                case CabinPosition.GeneralPosition.Basement: return PlayerLocation.PlayerDeepInside;
                default: return PlayerLocation.PlayerInside;
            }
        }
    }

    public LockCameraMovement lockCameraMovement;
    public FishingRod fishingRod;
    public CameraShake cameraShake;
    /// <summary>
    /// The sitting camera; its playerBody is the rig that is put on a sit point.
    /// </summary>
    public SittingCam sittingCam;
    public FovZoom sittingCamFov;
    /// <summary>
    /// Where the hooked fish is; the view turns to it while inFishCaught.
    /// </summary>
    public Vector3 fishingHitPoint;
    public bool inFishCaught;
    /// <summary>
    /// True while a sit-down or get-up fade runs.
    /// </summary>
    public bool inTransition;
    public Holdable currentSecondHoldingObject;

    [SerializeField] private CabinGameManager cabinGameManager;
    [SerializeField] private Transform fishingSitPoint;
    [SerializeField] private Transform bedSleepPoint;
    [SerializeField] private Transform hostFixingToiletLookAt;
    [SerializeField] private Sink sink;
    [SerializeField] private Holdable fishPlateFull;
    [SerializeField] private RopePrefab ropePrefab;

    [Header("Sitting camera field of view")]
    [SerializeField] private float normalSittingFOV = 60f;
    [SerializeField] private float boardGameFOV = 45f;
    [SerializeField] private float jengaDragFOV = 35f;
    [SerializeField] private float conversationFOV = 50f;

    private const float washingSeconds = 16f;
    private bool sittingFishing;
    private bool sleeping;
    private RopePrefab rope;
    private Coroutine fovChange;

    protected override Transform View => firstPersonController.gameObject.activeInHierarchy ? base.View : sittingCam.transform;

    protected override bool InControl()
    {
        return base.InControl() || (sittingCam != null && sittingCam.isActiveAndEnabled)
            || (lockCameraMovement != null && lockCameraMovement.isActiveAndEnabled);
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (inFishCaught && !InControl()) TurnView(fishingHitPoint);
    }

    /// <summary>
    /// A stackable plate taken while holding one goes on as the second plate.
    /// </summary>
    public override void HoldObject(Holdable item, bool activate = true)
    {
        if (currentSecondHoldingObject == null && IsStackablePlate(currentHoldingObject) && IsStackablePlate(item))
        {
            currentSecondHoldingObject = item;
            PutInHand(item, leftHand, activate);
            return;
        }
        base.HoldObject(item, activate);
    }

    private static bool IsStackablePlate(Holdable item)
    {
        CasseroleIngredientObject ingredient = item != null ? item.GetComponent<CasseroleIngredientObject>() : null;
        return ingredient != null && ingredient.IngredientType == CasseroleRecipie.StackablePlate;
    }

    public CasseroleIngredientObject GetCurrentHoldingCasseroleIngredient()
    {
        return currentHoldingObject != null ? currentHoldingObject.GetComponent<CasseroleIngredientObject>() : null;
    }

    public MarinadeIngredientObject GetCurrentHoldingMarinadeIngredient()
    {
        return currentHoldingObject != null ? currentHoldingObject.GetComponent<MarinadeIngredientObject>() : null;
    }

    /// <summary>
    /// The empty plate in hand is served: it is swapped for the full fish plate.
    /// </summary>
    public void EnableFishPlateFull()
    {
        Holdable emptyPlate = currentHoldingObject;
        currentHoldingObject = null;
        emptyPlate.gameObject.SetActive(false);
        HoldObject(fishPlateFull);
    }

    /// <summary>
    /// Puts a new rope (with float, lure, baits and fish models) on the fishing rod and hands its parts
    /// to the rod; an earlier rope is removed.
    /// </summary>
    public void CreateRopeAndItems()
    {
        if (rope != null) Destroy(rope.gameObject);
        rope = Instantiate(ropePrefab, fishingRod.transform);
        fishingRod.particleAttachment = rope.particleAttachment;
        fishingRod.lureTransform = rope.lureTransform;
        fishingRod.lureRb = rope.lureRb;
        fishingRod.floater = rope.floater;
        fishingRod.floaterTransform = rope.floaterTransform;
        fishingRod.floaterRb = rope.floaterRb;
        fishingRod.rope = rope.rope;
        fishingRod.solver = rope.solver;
        fishingRod.stream = rope.stream;
        fishingRod.hook = rope.hook;
        fishingRod.lure = rope.lure;
        fishingRod.maggots = rope.maggots;
        fishingRod.corn = rope.corn;
        fishingRod.cheese = rope.cheese;
        fishingRod.prawn = rope.prawn;
        fishingRod.fishLureNorthernPike = rope.fishLureNorthernPike;
        fishingRod.fishLureLargeMouthBass = rope.fishLureLargeMouthBass;
        fishingRod.fishLureSmallMouthBass = rope.fishLureSmallMouthBass;
        fishingRod.fishLureYellowPerch = rope.fishLureYellowPerch;
        fishingRod.fishLureWalleye = rope.fishLureWalleye;
        fishingRod.fishHookGoldfish = rope.fishHookGoldfish;
        fishingRod.fishHookCommonDace = rope.fishHookCommonDace;
        fishingRod.fishHookCommonCarp = rope.fishHookCommonCarp;
        fishingRod.fishHookChub = rope.fishHookChub;
        fishingRod.fishHookBrookTrout = rope.fishHookBrookTrout;
        fishingRod.fishHookBluegill = rope.fishHookBluegill;
        fishingRod.fishHookNorthernPike = rope.fishHookNorthernPike;
        fishingRod.fishHookLargemouthBass = rope.fishHookLargemouthBass;
        fishingRod.fishHookSmallmouthBass = rope.fishHookSmallmouthBass;
        fishingRod.fishHookYellowPerch = rope.fishHookYellowPerch;
        fishingRod.fishHookWalleye = rope.fishHookWalleye;
    }

    #region Sitting
    public void MoveToCouch(Transform sitPoint) => SitAt(sitPoint, false);

    public void MoveToDiningTable(Transform sitPoint) => SitAt(sitPoint, false);

    public void MoveToBasementTable(Transform sitPoint) => SitAt(sitPoint, false);

    public void SitOnBed(Transform sitPoint) => SitAt(sitPoint, false);

    /// <summary>
    /// Lies down on the bed and closes the eyes; getting up opens them.
    /// </summary>
    public void SleepOnBed() => SitAt(bedSleepPoint, true);

    private void SitAt(Transform sitPoint, bool sleep)
    {
        inTransition = true;
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
        {
            PlaceSittingRig(sitPoint);
            sleeping = sleep;
            if (sleep) (cabinGameManager.uiManager as CabinUIManager).eyesUI.CloseEyes();
            ShowControls(LocalizationKeys.GET_UP);
            inputManager.OnGetUp += GetUp;
            inTransition = false;
        }));
    }

    private void PlaceSittingRig(Transform point)
    {
        firstPersonController.gameObject.SetActive(false);
        Transform rig = sittingCam.playerBody;
        rig.SetParent(point, false);
        rig.localPosition = Vector3.zero;
        rig.localRotation = Quaternion.identity;
        sittingCam.xRotation = 0f;
        sittingCam.yRotation = 0f;
        rig.gameObject.SetActive(true);
        sittingCam.enabled = true;
        sittingCamFov.enabled = true;
        cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.SittingAtSittablePlace);
    }

    /// <summary>
    /// Sits at the fishing spot: the body stays, walking stops and the camera takes the locked look.
    /// </summary>
    public void MoveToFishingSitting()
    {
        inTransition = true;
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
        {
            firstPersonController.transform.SetPositionAndRotation(fishingSitPoint.position, fishingSitPoint.rotation);
            firstPersonController.enabled = false;
            lockCameraMovement.enabled = true;
            sittingFishing = true;
            cabinGameManager.isSittingFishing = true;
            ShowControls(LocalizationKeys.CAST_GET_UP);
            inputManager.OnGetUp += GetUp;
            inTransition = false;
        }));
    }

    /// <summary>
    /// Takes both plates to the sink and washes them; the player stands up when the washing is done.
    /// </summary>
    public void MoveToSink()
    {
        inTransition = true;
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
        {
            foreach (Holdable plate in new[] { currentHoldingObject, currentSecondHoldingObject })
            {
                plate.SetForUse();
                plate.gameObject.SetActive(false);
            }
            currentHoldingObject = null;
            currentSecondHoldingObject = null;
            PlaceSittingRig(sink.cameraMovePoint);
            sink.StartWashing();
            sink.StartCoroutine(sink.HoverPlates());
            (cabinGameManager.uiManager as CabinUIManager).dishWashingSlider.Slider(washingSeconds);
            inTransition = false;
            StartCoroutine(StandUpAfter(washingSeconds));
        }));
    }

    private IEnumerator StandUpAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        StandUp();
    }

    /// <summary>
    /// Not while a fade runs or during a conversation.
    /// </summary>
    private void GetUp()
    {
        if (inTransition || cabinGameManager.playerTalking) return;
        inputManager.OnGetUp -= GetUp;
        StandUp();
    }

    private void StandUp()
    {
        inTransition = true;
        StartCoroutine(cabinGameManager.RequestFadeInAndFadeOut(.5f, .5f, 1f, () =>
        {
            if (sittingFishing)
            {
                lockCameraMovement.enabled = false;
                firstPersonController.enabled = true;
                sittingFishing = false;
                cabinGameManager.isSittingFishing = false;
            }
            else
            {
                sittingCam.playerBody.gameObject.SetActive(false);
                firstPersonController.gameObject.SetActive(true);
            }
            if (sleeping) (cabinGameManager.uiManager as CabinUIManager).eyesUI.OpenEyes();
            sleeping = false;
            cabinGameManager.ChangePlayerState(CabinGameManager.PlayerState.Normal);
            ClearControlsText();
            inTransition = false;
        }));
    }
    #endregion

    #region Controls text
    public void ShowSitOnBedControlsText() => ShowControls(LocalizationKeys.SIT);

    public void ShowSleepOnBedControlsText() => ShowControls(LocalizationKeys.SLEEP);

    public void ClearControlsText()
    {
        cabinGameManager.uiManager.ClearControlsText();
    }

    private void ShowControls(string key)
    {
        cabinGameManager.uiManager.ShowControlsText(F2FLocalizedText.GetLocalizedText(LocalizationKeys.EP5_CONTROLS, key));
    }
    #endregion

    #region Camera
    /// <summary>
    /// Eases the sitting camera to the preset's field of view (NormalInstant sets it at once); only the
    /// normal presets leave the right-click zoom on.
    /// </summary>
    public void SetSittingCameraFOV(CameraFOVPreset preset)
    {
        Camera cam = sittingCam.GetComponent<Camera>();
        float fov = preset switch
        {
            CameraFOVPreset.PlayingBoardGame => boardGameFOV,
            CameraFOVPreset.DraggingOutJenga => jengaDragFOV,
            CameraFOVPreset.InConversation => conversationFOV,
            _ => normalSittingFOV,
        };
        if (fovChange != null) StopCoroutine(fovChange);
        sittingCamFov.enabled = preset == CameraFOVPreset.Normal || preset == CameraFOVPreset.NormalInstant;
        if (preset == CameraFOVPreset.NormalInstant) cam.fieldOfView = fov;
        else fovChange = StartCoroutine(EaseFieldOfView(cam, fov));
    }

    private IEnumerator EaseFieldOfView(Camera cam, float fov)
    {
        while (Mathf.Abs(cam.fieldOfView - fov) > 0.1f)
        {
            cam.fieldOfView = Mathf.Lerp(cam.fieldOfView, fov, 5f * Time.deltaTime);
            yield return null;
        }
        cam.fieldOfView = fov;
        fovChange = null;
    }

    public void LookAtHostFixingToilet()
    {
        lookAt = hostFixingToiletLookAt;
    }
    #endregion
}
