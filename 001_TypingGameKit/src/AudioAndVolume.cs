using System;

[Serializable]
public class AudioAndVolume
{
}
