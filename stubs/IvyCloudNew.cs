// Stand-in for the game's server: the server time it answers is this machine's clock.
using System;

public class IvyCloudNew
{
    public static readonly IvyCloudNew Instance = new IvyCloudNew();

    public void RequestServerSecTime(Action<string> callback)
    {
        callback(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
    }
}
