/*
 * Coordinates parking-lot story beats. It switches the player state for talking through
 * ParkingLotGameManager, sends Mike's phone notification once after a delay, and shows Mike's
 * truck 3.5 seconds after it is requested. The notification path creates the phone notification
 * and may show a controls hint. It opens Mike's chat window when a dock manager exists, and runs a
 * five-second timer that keeps notificationOnScreen true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UIElements;

public class ParkingLotManager : MonoBehaviour
{
    [Header("Script References")]
    [SerializeField] ElevatorStranger elevatorStranger;
    [SerializeField] ParkingLotUIManager parkingLotUIManager;
    [SerializeField] ParkingLotGameManager parkingLotGameManager;
    [SerializeField] ParkingLotPlayerController parkingLotPlayerController;

    public bool notificationOnScreen;

    public GameObject mikeTruck;



    public bool talkingToStranger;
    private bool called;

    Coroutine phoneControlTextCoroutine;

    public void StartTalking()
    {
        parkingLotGameManager.ChangePlayerState(ParkingLotGameManager.PlayerState.Talking);

    }


    public void EndTalking()
    {
        parkingLotGameManager.ChangePlayerState(ParkingLotGameManager.PlayerState.Normal);

    }


    public void TriggerMikeText(float waitBeforeNotif)
    {
        // The called flag turns every later call into a no-op, so the notification and its timer
        // run at most once per instance.
        if (called) return;

        called = true;

        StartCoroutine(_TriggerMikeText(waitBeforeNotif));

      
    }


    IEnumerator _TriggerMikeText(float waitBeforeNotif)
    {

        yield return new WaitForSeconds(waitBeforeNotif);

        parkingLotUIManager.phoneUI.notifSystem.CreateNotif(0,0, F2FLocalizedText.GetLocalizedText("ep5_chats", "PullGarage"));



        // Text
        if (!parkingLotUIManager.inCoversation && !parkingLotUIManager.phoneUI.isPaused)
        {
            // The controls hint is skipped while a conversation is active or the phone UI is
            // paused, though the notification itself is still created.
            parkingLotUIManager.ShowControlsText(F2FLocalizedText.GetLocalizedText("ep5_controls", "Esc"));
        }

        StartCoroutine(KeepTrackOfNotifOpenDuration());

        if (parkingLotUIManager.dockManager != null)
        {
            parkingLotUIManager.dockManager.OpenChatWindow(ChatWindowType.Mike);
        }
    }

    public void TriggerMikeTruck()
    {
        StartCoroutine(ShowMikeTruckDelayed());
    }


    IEnumerator KeepTrackOfNotifOpenDuration()
    {
        float timer = 0;
        float notifDuration = 5.0f;
        notificationOnScreen = true;

        // Counts frame time each frame; the flag stays true for about five seconds after the
        // notification appears.
        while (timer < notifDuration)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        notificationOnScreen = false;
    }

    private IEnumerator ShowMikeTruckDelayed()
    {
        yield return new WaitForSeconds(3.5f);
        mikeTruck.SetActive(true);
    }
}
