// Stands in for NGUI's tweens: UITweener and TweenPosition, TweenRotation, TweenAlpha.
using UnityEngine;

/// <summary>
/// Only a linear tween played once, with no delay, curve, loop or ping-pong style and no onFinished
/// callbacks, all of which NGUI's UITweener has.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public float tweenFactor;

    float direction = 1f;

    public void PlayForward()
    {
        Play(1f);
    }

    public void PlayReverse()
    {
        Play(-1f);
    }

    void Play(float dir)
    {
        direction = dir;
        enabled = true;
        Update();
    }

    // An enabled tween advances each frame and stops itself at the end it plays toward.
    protected void Update()
    {
        tweenFactor += direction * Time.deltaTime / duration;
        if (direction > 0f ? tweenFactor >= 1f : tweenFactor <= 0f)
        {
            tweenFactor = System.Math.Clamp(tweenFactor, 0f, 1f);
            enabled = false;
        }
        OnUpdate(tweenFactor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = from + (to - from) * factor;
    }
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = from + (to - from) * factor;
    }
}
