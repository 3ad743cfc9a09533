/*
 * Plays random door sounds. On Start it subscribes to each assigned CabinDoor's OnDoorPlaySound
 * event. Each event looks up the entries for that door type and plays one random open or close
 * clip through the door's own AudioSource at the given volume.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorAudioManager : MonoBehaviour
{
    [SerializeField]
    private List<DoorAudios> doorAudios;
    [SerializeField]
    private CabinDoor[] doors;

    private void Start()
    {
        foreach (var door in doors)
        {
            door.OnDoorPlaySound += PlayDoorSoundEffect;
        }
    }

    /// <summary>
    /// Every entry with a matching type plays, so two entries for one type give two overlapping
    /// clips. Empty clip arrays are skipped, and the int form of Random.Range excludes its upper
    /// bound, so the index stays between 0 and Length-1.
    /// </summary>
    private void PlayDoorSoundEffect(AudioSource audioSource, DoorType doorType, DoorInteraction doorInteraction, float volume)
    {
        foreach (var doorAudio in doorAudios)
        {
            if(doorAudio.doorType == doorType)
            {
                switch (doorInteraction)
                {
                    case DoorInteraction.Open:
                        if(doorAudio.openSoundList.Length > 0)
                            audioSource.PlayOneShot(doorAudio.openSoundList[Random.Range(0, doorAudio.openSoundList.Length)], volume);
                        break;
                    case DoorInteraction.Close:
                        if(doorAudio.closeSoundList.Length > 0)
                            audioSource.PlayOneShot(doorAudio.closeSoundList[Random.Range(0, doorAudio.closeSoundList.Length)], volume);
                        break;
                }
            }
        }
    }
}

[System.Serializable]
public class DoorAudios {
    public DoorType doorType; // The type of door
    public AudioClip[] openSoundList; // sound effects for opening
    public AudioClip[] closeSoundList; // sound effects for closing
}
