/*
 * Turns a point light on and off and raises or lowers the fridge hum as the door opens or closes,
 * through one handler on both door events. keepLightOn leaves the light lit after closing until
 * TurnLightOff clears it. OpenAjar tilts the door and queues a creepy sound for the next opening.
 */
using UnityEngine;

public class CabinDoorWithLight : CabinDoor
{
    [SerializeField] private Light pointLight;

    [SerializeField] public AudioSource fridgeRunningAS;
    [SerializeField] private bool keepLightOn = false;
    [SerializeField] public AudioSource fridgeOpenCreepyAS;
    void Awake()
    {
        // Both events call HandleLight, which reads IsOpen rather than which event fired.
        OnDoorOpened += HandleLight;
        OnDoorClosed += HandleLight;
    }

    void HandleLight()
    {
        if(IsOpen)
        {
            pointLight.enabled = true;
            if(fridgeRunningAS != null)
            {
                fridgeRunningAS.volume = 1f;
            }
        }
        else
        {
            if(!keepLightOn)
                pointLight.enabled = false;

            if (fridgeRunningAS != null)
            {
                fridgeRunningAS.volume = 0.5f;
            }
        }
    }

    public void SetKeepLightOnAfterClosingDoor(bool value)
    {
        keepLightOn = value;
    }

    public void TurnLightOn() => pointLight.enabled = true;

    public void TurnLightOff()
    {
        keepLightOn = false;
        pointLight.enabled = false;
    }

    public void OpenAjar()
    {
        TurnLightOn();
        transform.localEulerAngles = new Vector3(-90, -26, 90);
        // PlayCreepyAudio unsubscribes itself, so it plays only on the next opening.
        OnDoorOpened += PlayCreepyAudio;
    }
    public void PlayCreepyAudio()
    {
        fridgeOpenCreepyAS.Play();

        OnDoorOpened -= PlayCreepyAudio;
    }
}
