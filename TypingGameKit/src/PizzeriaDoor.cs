/*
 * A door that opens or closes on click only while isInteractible is set. Each swing clears that
 * flag and moves the door to its custom layer for the one-second rotation, and the tween's
 * completion restores both, except in OpenDoorNotInteractible. Opening sets the outside ambience;
 * a finished close picks inside or outside from playerIn, which the trigger methods keep current.
 */
using System;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class PizzeriaDoor : MonoBehaviour, Iinteractable {

    public bool isOpen = false;
    public bool isInteractible = false;
    public bool playerIn = false;
    public AudioSource doorAS;
    [SerializeField] private AudioClip doorOpenSound;
    [SerializeField] private AudioClip doorCloseSound;
    [SerializeField] private float closeSoundDelay = 0.7f;
    [SerializeField] private SwitchObjectLayer switchObjectLayer;

    [SerializeField] private GameObject[] mikeDoorGameobjects = new GameObject[5];

    void Start() {
        switchObjectLayer.SwitchToCustomLayer();

        // In the testing mode that starts inside without Mike, the door is clickable from the
        // start and each object in the Mike door list is hidden.
        if(ChecklistAccess.IsGlobalTestingEnabled()) {
            if(PizzeriaChecklist.GetInstance().testingMode == PizzeriaChecklist.TestingMode.StartInsideWithoutMike) {
                isInteractible = true;
                switchObjectLayer.SwitchToOriginalLayer();
                foreach(GameObject go in mikeDoorGameobjects) {
                    go.SetActive(false);
                }
            }
        }
    }

    void Iinteractable.Clicked(Action removedFromHand) {
        if(isInteractible) {
            if(isOpen) {
                Close();
            } else {
                OpenDoor();
            }
        }
    }
    public void OpenDoor() {
        doorAS.PlayOneShot(doorOpenSound);
        isOpen = true;
        isInteractible = false;
        switchObjectLayer.SwitchToCustomLayer();
        transform.DOLocalRotate(new Vector3(0, -90, 0), 1.0f).onComplete = InteractibleTrue;
        AmbPlayerOutside();
    }
    //only open door without changing ambience
    public void OpenDoorWithoutAffectingAmb() {
        doorAS.PlayOneShot(doorOpenSound);
        isOpen = true;
        isInteractible = false;
        switchObjectLayer.SwitchToCustomLayer();
        transform.DOLocalRotate(new Vector3(0, -90, 0), 1.0f).onComplete = InteractibleTrue;
    }

    /// <summary>
    /// There is no completion callback here, so the door stays unclickable on its custom layer
    /// until InteractibleTrue is called elsewhere.
    /// </summary>
    public void OpenDoorNotInteractible() {
        doorAS.PlayOneShot(doorOpenSound);
        AmbPlayerOutside();
        isOpen = true;
        isInteractible = false;
        switchObjectLayer.SwitchToCustomLayer();
        transform.DOLocalRotate(new Vector3(0, -90, 0), 1.0f);
    }

    public void Close() {
        isOpen = false;
        isInteractible = false;
        switchObjectLayer.SwitchToCustomLayer();
        // The ambience is chosen only once the door is fully shut, and then clicks and the
        // original layer come back.
        transform.DOLocalRotate(new Vector3(0, 0, 0), 1.0f).onComplete = () => { AmbSet(); InteractibleTrue(); };
        StartCoroutine(_Close());
    }
    /// <summary>
    /// The close sound waits closeSoundDelay, 0.7 seconds by default, into the one-second swing,
    /// while the open sound plays at once.
    /// </summary>
    private IEnumerator _Close() {
        yield return new WaitForSeconds(closeSoundDelay);
        doorAS.PlayOneShot(doorCloseSound);
    }

    /// <summary>
    /// This also sets isInteractible but leaves the layer unchanged.
    /// </summary>
    public void AmbSet() {
        isInteractible = true;
        if(playerIn == true) {
            AudioMixerManager.PlayerInside();
        } else {
            AudioMixerManager.PlayerOutside();
        }
    }

    public void AmbPlayerOutside() {
        AudioMixerManager.PlayerOutside();
    }

    public void InteractibleTrue() {
        isInteractible = true;
        switchObjectLayer.SwitchToOriginalLayer();
    }
    public void PlayerInTrigger() {
        playerIn = true;
    }
    public void PlayerOutsideTrigger() {
        playerIn = false;
    }
    GameObject Iinteractable.gameObject { get { return base.gameObject; } }
}
