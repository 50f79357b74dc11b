using System;

public static class DelayInvoke
{
    /// <summary>
    /// Calls action after the given seconds, with an empty tween as the timer.
    /// </summary>
    public static void delayDo(Action action, float seconds)
    {
        Go.to(action, seconds, new GoTweenConfig()).setOnCompleteHandler((c) => action());
    }
}
