/*
 * Runs a pair of linked closet doors. Each click or scripted call opens or closes this door and
 * its partner together. Tweens block interaction until they finish, and the player's hiding state,
 * mic UI, door materials and audio mixer follow whether the player is inside.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class CabinClosetDoor : MonoBehaviour, Iinteractable
{
    public CabinGameManager cabinGameManager;

    public AudioClip[] openClips;
    public AudioClip[] closeClips;

    public bool isOpen;
    public Vector3 openVector;
    public Vector3 closeVector;

    public AudioSource doorCloseAS;
    public AudioSource doorOpenAS;

    public CabinClosetDoor otherCloset;

    public bool playerInside;
    public bool playerHidingInside;

    public MeshRenderer doorMeshRenderer;
    public Material doorNormal;
    public Material doorFade;

    public CabinDoor bedroomDoor;

    public bool isInteractible = true;

    public event Action OnDoorOpened;
    public event Action OnDoorClosed;

    /// <summary>
    /// The removedFromHand callback is ignored. Clicks do nothing while a tween is running or while
    /// the player is talking.
    /// </summary>
    void Iinteractable.Clicked(Action removedFromHand)
    {
        if (isInteractible && !cabinGameManager.playerTalking)
        {
            if (isOpen == true)
            {
                doorCloseAS.clip = closeClips[UnityEngine.Random.Range(0, closeClips.Length)];
                doorCloseAS.Play();
                Close();
                otherCloset.Close();
            }
            else
            {
                doorOpenAS.clip = openClips[UnityEngine.Random.Range(0, openClips.Length)];
                doorOpenAS.Play();
                OpenDoor();
                otherCloset.OpenDoor();
            }
        }
    }

    GameObject Iinteractable.gameObject => base.gameObject;

    /// <summary>
    /// Inside-player handling runs before the tween starts. Interaction returns, and OnDoorOpened
    /// fires, only once the 0.5-second swing completes.
    /// </summary>
    public void OpenDoor()
    {
        HandlePlayerInsideOpened();
        isOpen = true;
        isInteractible = false;
        transform.DOLocalRotate(openVector, 0.5f).SetEase(Ease.OutQuad).onComplete = InteractibleTrue;
    }

    /// <summary>
    /// Has no completion callback, so the door stays non-interactable after this call.
    /// </summary>
    public void OpenDoorNotInteractible()
    {
        isOpen = true;
        isInteractible = false;
        transform.DOLocalRotate(openVector, 0.5f).SetEase(Ease.OutQuad);
    }

    /// <summary>
    /// Plays the close sound itself. The inside-player hiding setup waits until the 0.5-second
    /// swing has finished.
    /// </summary>
    public void Close()
    {
        isOpen = false;
        transform.DOLocalRotate(closeVector, 0.5f).SetEase(Ease.InQuad).onComplete = AmbSet;
        isInteractible = false;
        doorCloseAS.Play();
    }

    public void InteractibleTrue()
    {
        isInteractible = true;
        OnDoorOpened?.Invoke();
    }

    public void AmbSet()
    {
        isInteractible = true;
        HandlePlayerInsideClosed();
    }

    /// <summary>
    /// Every step is skipped unless the player is marked inside this door's trigger. The mixer
    /// state depends on whether the bedroom door is open.
    /// </summary>
    public void HandlePlayerInsideOpened()
    {
        if (playerInside)
        {
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(false);
            DoorUnfade();
            otherCloset.DoorUnfade();
            if (bedroomDoor.IsOpen)
            {
                AudioMixerManager.PlayerInside();
            }
            else
            {
                AudioMixerManager.PlayerDeepInside();
            }
            playerHidingInside = false;
            if (cabinGameManager.currentCabinSceneType == CabinGameManager.CabinSceneType.CabinSceneDark)
            {
                cabinGameManager.MicHidingDisableEndgameCloset();
            }
        }
    }

    /// <summary>
    /// Fades both doors' materials and marks the player as hiding. In the dark cabin scene, it also
    /// sets up the mic-hiding endgame.
    /// </summary>
    public void HandlePlayerInsideClosed()
    {
        if (playerInside)
        {
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(true);
            DoorFade();
            otherCloset.DoorFade();
            AudioMixerManager.PlayerDeepInside();
            playerHidingInside = true;
            if (cabinGameManager.currentCabinSceneType == CabinGameManager.CabinSceneType.CabinSceneDark)
            {
                cabinGameManager.MicHidingSetupEndgameCloset();
            }
        }
    }

    public void SetPlayerInside(bool inside)
    {
        playerInside = inside;
    }

    public void DoorFade()
    {
        doorMeshRenderer.material = doorFade;
    }

    public void DoorUnfade()
    {
        doorMeshRenderer.material = doorNormal;
    }

    /// <summary>
    /// Does nothing if the door is already open. Only this door's hiding flag is cleared.
    /// </summary>
    public void OpenClosetNPC()
    {
        if (!(isOpen))
        {
            doorOpenAS.clip = openClips[UnityEngine.Random.Range(0, openClips.Length)];
            doorOpenAS.Play();
            OpenDoor();
            otherCloset.OpenDoor();
            playerHidingInside = false;
        }
    }

    /// <summary>
    /// Closes both doors only when this one is open.
    /// </summary>
    public void CloseClosetTrigger()
    {
        if (isOpen)
        {
            doorCloseAS.clip = closeClips[UnityEngine.Random.Range(0, closeClips.Length)];
            doorCloseAS.Play();
            Close();
            otherCloset.Close();
        }
    }
}
