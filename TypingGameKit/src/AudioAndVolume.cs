using System;
using UnityEngine;

/// <summary>
/// A clip with the volume it is played at.
/// </summary>
[Serializable]
public class AudioAndVolume
{
    public AudioClip audioClip;
    public float volume = 1f;
}
