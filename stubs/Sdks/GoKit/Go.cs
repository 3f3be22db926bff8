// Stand-in for GoKit (tweening library): Go.to starts a tween that moves a target's property over time, run by a hidden engine object.
using System.Collections.Generic;
using UnityEngine;

public class Go : MonoBehaviour
{
    private static Go instance;
    private readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config, false);
        Add(tween);
        return tween;
    }

    public static GoTween from(object target, float duration, GoTweenConfig config)
    {
        var tween = new GoTween(target, duration, config, true);
        Add(tween);
        return tween;
    }

    private static void Add(GoTween tween)
    {
        if (instance == null)
        {
            var holder = new GameObject("GoKit");
            DontDestroyOnLoad(holder);
            instance = holder.AddComponent<Go>();
        }
        instance.tweens.Add(tween);
    }

    /// <summary>
    /// Tweens advance only in Update by scaled deltaTime. GoKit can also run them in LateUpdate,
    /// FixedUpdate or unscaled time.
    /// </summary>
    private void Update()
    {
        foreach (var tween in this.tweens.ToArray())
        {
            if (tween.Advance(Time.deltaTime))
            {
                this.tweens.Remove(tween);
            }
        }
    }
}
