using System;
using UnityEngine;

/// <summary>
/// One source of IndoorAudioHandler with its volume inside and outside the room.
/// </summary>
[Serializable]
public class AudioData
{
    public AudioSource audioSource;
    public float insideVolume;
    public float outsideVolume;
}
