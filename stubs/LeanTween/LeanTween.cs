// Stand-in for LeanTween: tweens on GameObjects, advanced with linear easing each frame by a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LTDescr
{
    internal readonly GameObject target;
    readonly float duration;
    readonly Func<float, Vector2> vector2;
    readonly Func<float, Color> color;
    Action<float> apply;
    float passed;
    int pingPongs;

    internal LTDescr(GameObject target, float duration, Action<float> apply, Func<float, Vector2> vector2 = null, Func<float, Color> color = null)
    {
        this.target = target;
        this.duration = duration;
        this.apply = apply;
        this.vector2 = vector2;
        this.color = color;
    }

    public LTDescr setLoopPingPong(int loops)
    {
        pingPongs = loops;
        return this;
    }

    public LTDescr setOnUpdate(Action<Vector2> onUpdate)
    {
        apply = t => onUpdate(vector2(t));
        return this;
    }

    public LTDescr setOnUpdateColor(Action<Color> onUpdate)
    {
        apply = t => onUpdate(color(t));
        return this;
    }

    internal bool Step(float deltaTime)
    {
        passed += deltaTime;
        if (passed >= duration * (pingPongs > 0 ? 2 * pingPongs : 1))
        {
            apply(pingPongs > 0 ? 0 : 1);
            return true;
        }
        float phase = passed / duration;
        int run = (int)phase;
        apply(run % 2 == 1 ? 1 - (phase - run) : phase - run);
        return false;
    }
}

public class LeanTween : MonoBehaviour
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTween runner;

    public static bool isTweening(GameObject gameObject) => tweens.Exists(d => d.target == gameObject);

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var from = gameObject.transform.position;
        return Add(new LTDescr(gameObject, time, t => gameObject.transform.position = Vector3.Lerp(from, to, t)));
    }

    /// <summary>
    /// Only a SpriteRenderer is faded in this stub, and without one the tween runs but changes
    /// nothing; LeanTween also fades the material colours of other renderers.
    /// </summary>
    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        var sprite = gameObject.GetComponent<SpriteRenderer>();
        float from = sprite != null ? sprite.color.a : to;
        return Add(new LTDescr(gameObject, time, t =>
        {
            if (sprite != null)
            {
                var c = sprite.color;
                c.a = from + (to - from) * t;
                sprite.color = c;
            }
        }));
    }

    public static LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time) =>
        Add(new LTDescr(gameObject, time, t => { }, t => Vector2.Lerp(from, to, t)));

    public static LTDescr value(GameObject gameObject, Color from, Color to, float time) =>
        Add(new LTDescr(gameObject, time, t => { }, null, t => new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t)));

    static LTDescr Add(LTDescr tween)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            DontDestroyOnLoad(go);
            runner = go.AddComponent<LeanTween>();
        }
        tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in tweens.ToArray())
        {
            if (tween.target == null || tween.Step(Time.deltaTime))
            {
                tweens.Remove(tween);
            }
        }
    }
}
