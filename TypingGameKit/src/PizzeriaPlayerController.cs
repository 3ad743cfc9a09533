using System;
using UnityEngine;

/// <summary>
/// The pizzeria player: talks standing or sitting at the table (the view turns to lookHere while
/// talking or eating, and the scene's player state follows), eats the pizza slices, throws the box
/// in the trash, and turns the truck camera toward Mike or the pizzeria during the drive.
/// </summary>
public class PizzeriaPlayerController : PlayerController
{
    public MikePizzeria mike;
    public PizzeriaFoldingGuy boxFoldingGuy;
    public PizzeriaNPC currentPizzeriaNPC;
    public FovZoom fovZoomPizzeria;
    public Transform firstPersonCam;
    public Camera sittingDownCamera;
    public GameObject pizzaOnTable;
    public GameObject playerSitdownPizzeria;
    public AudioSource trashCan;

    [SerializeField] private PizzeriaGameManager pizzeriaGameManager;
    [SerializeField] private Transform mikeLookHere;
    [SerializeField] private Transform cashierLookHere;
    [SerializeField] private Transform hikerLookHere;
    [SerializeField] private Transform hoboLookHere;
    [SerializeField] private Transform testingStartOutside;
    [SerializeField] private Transform testingStartInside;

    private bool eating;

    public Transform lookHere
    {
        get { return lookAt; }
        set { lookAt = value; }
    }

    protected override Transform View => firstPersonController.gameObject.activeInHierarchy ? base.View : sittingDownCamera.transform;

    protected override bool ShouldTurn()
    {
        return talking || eating;
    }

    #region Talking
    public override void StartTalking()
    {
        base.StartTalking();
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.Talking);
    }

    public void EndTalking()
    {
        ResetZoom();
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.Normal);
    }

    public void TriggerTalkingSitting()
    {
        base.StartTalking();
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.TalkingSitting);
    }

    public void TriggerTalkingSittingCashier()
    {
        TriggerTalkingSitting();
        LookHereCashier();
    }

    public void EndTalkingSitting()
    {
        ResetZoom();
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.Sitting);
    }

    public void LookHereMike() => lookAt = mikeLookHere;

    public void LookHereCashier() => lookAt = cashierLookHere;

    public void LookHereHiker() => lookAt = hikerLookHere;

    public void LookHereHobo() => lookAt = hoboLookHere;
    #endregion

    #region Eating
    /// <summary>
    /// Looks at the pizza while a slice is eaten at the table.
    /// </summary>
    public void TriggerEating(Transform pizza)
    {
        eating = true;
        lookAt = pizza;
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.Consuming);
    }

    public void ExitEating()
    {
        eating = false;
        pizzeriaGameManager.ChangePlayerState(PizzeriaGameManager.PlayerState.Sitting);
    }

    /// <summary>
    /// The held box goes into the trash can, which plays its sound.
    /// </summary>
    public void ThrowPizzaBox()
    {
        currentHoldingObject.SetForUse();
        trashCan.Play();
    }
    #endregion

    #region Camera
    /// <summary>
    /// Freezes the look input while the phone is open: the truck camera during the drive, otherwise
    /// the walking controller.
    /// </summary>
    public void ToggleCameraInput(bool phoneOpen)
    {
        if (drivingCam != null && drivingCam.isActiveAndEnabled) drivingCam.FreezeCam = phoneOpen;
        else firstPersonController.enabled = !phoneOpen;
    }

    public void SetCameraForPlayer(LookAtFromCar.CameraLookAtItems item, Action onLooked, bool releaseAfterLook, float seconds = 1f, bool followTarget = false)
    {
        TurnCameraTo(item, onLooked, releaseAfterLook, seconds, followTarget);
    }

    public void ResumeCameraControlFrom(LookAtFromCar.CameraLookAtItems item)
    {
        ResumeCamera(item);
    }
    #endregion

    #region Testing
    public void TestingModeStartOutsideAwake() => StartWalkingAt(testingStartOutside);

    public void TestingModeStartInsideWithoutMike() => StartWalkingAt(testingStartInside);

    private void StartWalkingAt(Transform point)
    {
        playerSitdownPizzeria.SetActive(false);
        firstPersonController.gameObject.SetActive(true);
        firstPersonController.transform.SetPositionAndRotation(point.position, point.rotation);
        firstPersonController.enabled = true;
    }
    #endregion
}
