using System;

[Serializable]
public class AudioData
{
}
