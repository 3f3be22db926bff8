// Stand-in for GoKit's tween types: one tween eases each configured property from its start to its end value.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public enum GoEaseType
{
    Linear,
    BackOut,
    AnimationCurve
}

public abstract class AbstractGoTween
{
    protected Action<AbstractGoTween> onComplete;

    public bool isComplete { get; protected set; }

    public void setOnCompleteHandler(Action<AbstractGoTween> handler)
    {
        this.onComplete = handler;
    }
}

public class GoTweenConfig
{
    internal readonly List<KeyValuePair<string, object>> properties = new List<KeyValuePair<string, object>>();
    internal readonly List<bool> relative = new List<bool>();
    internal float delay;
    internal GoEaseType easeType = GoEaseType.Linear;
    internal Action<AbstractGoTween> onCompleteHandler;

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return this.Property("localPosition", endValue, isRelative);
    }

    public GoTweenConfig anchoredPosition(Vector2 endValue, bool isRelative = false)
    {
        return this.Property("anchoredPosition", endValue, isRelative);
    }

    public GoTweenConfig setDelay(float seconds)
    {
        this.delay = seconds;
        return this;
    }

    public GoTweenConfig setEaseType(GoEaseType ease)
    {
        this.easeType = ease;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> handler)
    {
        this.onCompleteHandler = handler;
        return this;
    }

    private GoTweenConfig Property(string name, object endValue, bool isRelative)
    {
        this.properties.Add(new KeyValuePair<string, object>(name, endValue));
        this.relative.Add(isRelative);
        return this;
    }
}

public class GoTween : AbstractGoTween
{
    private readonly object target;
    private readonly float duration;
    private readonly GoTweenConfig config;
    private readonly bool isFrom;
    private PropertyInfo[] props;
    private object[] starts;
    private object[] ends;
    private float elapsed;

    public GoEaseType easeType;
    public AnimationCurve easeCurve;

    public GoTween(object target, float duration, GoTweenConfig config, bool isFrom)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
        this.isFrom = isFrom;
        this.easeType = config.easeType;
        this.onComplete = config.onCompleteHandler;
    }

    /// <summary>
    /// Empty in this stub, so the tween moves only through Advance whether or not play is called,
    /// while in GoKit play starts or resumes a paused tween.
    /// </summary>
    public void play()
    {
    }

    /// <summary>Moves time on; true once the tween is done.</summary>
    internal bool Advance(float deltaTime)
    {
        if (this.target is UnityEngine.Object && (UnityEngine.Object)this.target == null)
        {
            return true;
        }
        this.elapsed += deltaTime;
        float t = this.elapsed - this.config.delay;
        if (t < 0f)
        {
            return false;
        }
        if (this.props == null)
        {
            this.Begin();
        }
        float p = this.duration <= 0f ? 1f : Mathf.Clamp01(t / this.duration);
        float eased = this.Ease(p);
        for (int i = 0; i < this.props.Length; i++)
        {
            this.props[i].SetValue(this.target, Lerp(this.starts[i], this.ends[i], eased), null);
        }
        if (p >= 1f)
        {
            this.isComplete = true;
            if (this.onComplete != null)
            {
                this.onComplete(this);
            }
            return true;
        }
        return false;
    }

    private void Begin()
    {
        int count = this.config.properties.Count;
        this.props = new PropertyInfo[count];
        this.starts = new object[count];
        this.ends = new object[count];
        for (int i = 0; i < count; i++)
        {
            var pair = this.config.properties[i];
            this.props[i] = this.target.GetType().GetProperty(pair.Key);
            object current = this.props[i].GetValue(this.target, null);
            object other = this.config.relative[i] ? Add(current, pair.Value) : pair.Value;
            this.starts[i] = this.isFrom ? other : current;
            this.ends[i] = this.isFrom ? current : other;
        }
    }

    private float Ease(float p)
    {
        switch (this.easeType)
        {
            case GoEaseType.AnimationCurve:
                return this.easeCurve != null ? this.easeCurve.Evaluate(p) : p;
            case GoEaseType.BackOut:
                const float s = 1.70158f;
                float q = p - 1f;
                return q * q * ((s + 1f) * q + s) + 1f;
            default:
                return p;
        }
    }

    private static object Add(object a, object b)
    {
        if (a is Vector2)
        {
            return (Vector2)a + (Vector2)b;
        }
        return (Vector3)a + (Vector3)b;
    }

    private static object Lerp(object a, object b, float t)
    {
        if (a is Vector2)
        {
            return Vector2.LerpUnclamped((Vector2)a, (Vector2)b, t);
        }
        return Vector3.LerpUnclamped((Vector3)a, (Vector3)b, t);
    }
}
