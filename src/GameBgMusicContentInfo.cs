// One background music: the AudioClip resource name and the volume it plays at.
using System;

[Serializable]
public class GameBgMusicContentInfo
{
    public string BgMusicName;
    public float BgMusicVolum = 1.0f;
}
