using System.Collections.Generic;

/// <summary>
/// Keeps the set of sounds now playing; there is no sound device to play them on here.
/// </summary>
public class AudioPlayer
{
    public static readonly AudioPlayer Instance = new AudioPlayer();

    public readonly HashSet<string> playing = new HashSet<string>();

    public void playSound(string name)
    {
        playing.Add(name);
    }

    public void stopSound(string name)
    {
        playing.Remove(name);
    }
}
