/*
 * Endgame variant of the under-stairs hiding door. It handles open and close the same way while
 * playerInside is set, but every close starts the endgame basement mic hiding and every open ends
 * it, with no one-time teleport. Closing also starts an out-of-breath sound at zero volume and
 * fades it; any opening stops it. The latest instance is published in a static field.
 * TestingPlayerInside applies the hidden state directly, without any door event.
 */
using UnityEngine;

public class UnderStairsDoorDark : CabinDoor
{
    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one stored; this class never
    /// clears the field.
    /// </summary>
    public static UnderStairsDoorDark instance;
    public bool playerInside;
    public GameObject hidingLight;
    public GameObject[] disableOnHidden;
    public MeshRenderer doorMeshRenderer;
    public Material doorNormal;
    public Material doorFade;
    public CabinDoor basementDoor;
    public bool hidingSeqStarted;
    public bool mikeTeleported;
    public bool playerHidingInside;

    void Awake()
    {
        instance = this;
        OnDoorOpened += HandlePlayerInsideOpened;
        OnDoorClosed += HandlePlayerInsideClosed;
    }

    public void HandlePlayerInsideOpened()
    {
        if (playerInside)
        {
            doorMeshRenderer.material = doorNormal;
            hidingLight.SetActive(false);

            foreach (GameObject obj in disableOnHidden)
            {
                obj.SetActive(true);
            }
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(false);

            if (basementDoor.IsOpen)
            {
                AudioMixerManager.PlayerInside();
            }
            else
            {
                AudioMixerManager.PlayerDeepInside();
            }

            //Reset Player Hiding inside
            playerHidingInside = false;

            // Unlike the first door, this runs on every open while the player is inside, with no
            // sequence or stairs checks.
            cabinGameManager.MicHidingDisableEndgameBasement();
        }

        // Sits outside the playerInside check, so any opening stops the breathing sound.
        GenericAudioReferences.instance.outOfBreath.Stop();
    }

    public void HandlePlayerInsideClosed()
    {
        if (playerInside)
        {
            doorMeshRenderer.material = doorFade;
            hidingLight.SetActive(true);

            foreach (GameObject obj in disableOnHidden)
            {
                obj.SetActive(false);
            }
            (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(true);
            AudioMixerManager.PlayerDeepInside();

            //Has player hidden inside the basement
            playerHidingInside = true;

            GenericAudioReferences.instance.outOfBreath.Play();
            // Starting at volume 0 keeps the clip from playing at its earlier volume before the
            // fade toward 0.25 begins.
            GenericAudioReferences.instance.outOfBreath.volume = 0f;
            StartCoroutine(FadeAudioSource.StartFade(GenericAudioReferences.instance.outOfBreath, 2f, 0.25f, 0f));

            //Here we start the hiding seq again
            cabinGameManager.MicHidingSetupEndgameBasement();
        }
    }


    public void SetPlayerInside(bool inside)
    {
        this.playerInside = inside;
    }

    /// <summary>
    /// Repeats the close handler's hiding steps and sets playerInside, without needing a door
    /// event; the door's open state is left untouched.
    /// </summary>
    public void TestingPlayerInside()
    {
        playerInside = true;
        doorMeshRenderer.material = doorFade;
        hidingLight.SetActive(true);

        foreach (GameObject obj in disableOnHidden)
        {
            obj.SetActive(false);
        }
        (cabinGameManager.uiManager as CabinUIManager).micUI.SetActive(true);
        AudioMixerManager.PlayerDeepInside();

        //Has player hidden inside the basement
        playerHidingInside = true;

        GenericAudioReferences.instance.outOfBreath.Play();
        GenericAudioReferences.instance.outOfBreath.volume = 0f;
        StartCoroutine(FadeAudioSource.StartFade(GenericAudioReferences.instance.outOfBreath, 2f, 0.25f, 0f));

        //Here we start the hiding seq again
        cabinGameManager.MicHidingSetupEndgameBasement();
    }

}
