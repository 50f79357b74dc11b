// Stand-in for GoKit, the tween library: a tween here is a timer on a target that calls its
// onUpdate each frame and its complete handler once its duration is reached. Go.update() is the
// engine's per-frame tick.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbstractGoTween
{
}

public class GoTween : AbstractGoTween
{
    internal object target;
    internal float duration;
    internal float elapsed;
    internal Action<AbstractGoTween> onUpdate;
    internal Action<AbstractGoTween> onComplete;

    public GoTween setOnCompleteHandler(Action<AbstractGoTween> onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public class GoTweenConfig
{
    internal Action<AbstractGoTween> onUpdateHandler;

    public GoTweenConfig onUpdate(Action<AbstractGoTween> onUpdate)
    {
        onUpdateHandler = onUpdate;
        return this;
    }
}

public static class Go
{
    private static readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        GoTween tween = new GoTween { target = target, duration = duration, onUpdate = config.onUpdateHandler };
        tweens.Add(tween);
        return tween;
    }

    /// <summary>
    /// Drops the target's tweens without completing them.
    /// </summary>
    public static void killAllTweensWithTarget(object target)
    {
        tweens.RemoveAll(t => t.target == target);
    }

    public static void update()
    {
        foreach (GoTween tween in tweens.ToArray())
        {
            // A handler earlier in this frame may have killed it.
            if (!tweens.Contains(tween))
            {
                continue;
            }
            tween.elapsed += Time.deltaTime;
            tween.onUpdate?.Invoke(tween);
            if (tween.elapsed >= tween.duration)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke(tween);
            }
        }
    }
}
