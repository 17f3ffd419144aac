// Stand-in for iTween and its SerialPlay add-on: scale and punch-rotation tweens on game time,
// with loop types, played one after another by SerialPlay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void iTweenAction(GameObject target, Hashtable args);

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutSine }
    public enum LoopType { none, loop, pingPong }

    enum Kind { Scale, Punch }
    Kind kind;
    Vector3 from, to;
    Quaternion baseRotation;
    float duration = 1f, delay, elapsed;
    EaseType ease = EaseType.linear;
    LoopType loop = LoopType.none;
    bool reverse, stopped;
    internal Action onComplete;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[(string)args[i]] = args[i + 1];
        return h;
    }

    static float Get(Hashtable h, string key, float fallback) => h.ContainsKey(key) ? Convert.ToSingle(h[key]) : fallback;

    static iTween Add(GameObject target, Hashtable args, Kind kind)
    {
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.duration = Get(args, "time", 1f);
        t.delay = Get(args, "delay", 0f);
        // Ease defaults to linear and easetype must be the enum; iTween defaults to easeOutExpo
        // and also accepts the name as a string.
        if (args.ContainsKey("easetype")) t.ease = (EaseType)args["easetype"];
        if (args.ContainsKey("looptype")) t.loop = (LoopType)args["looptype"];
        // An oncomplete key is ignored; only SerialPlay sets onComplete.
        return t;
    }

    /// <summary>
    /// Only the x, y and z keys are read; iTween's scale key for ScaleTo and ScaleFrom and its
    /// amount key for PunchRotation are ignored here.
    /// </summary>
    static Vector3 Target(Hashtable args, Vector3 current) =>
        new Vector3(Get(args, "x", current.x), Get(args, "y", current.y), Get(args, "z", current.z));

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var t = Add(target, args, Kind.Scale);
        t.from = target.transform.localScale;
        t.to = Target(args, t.from);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        var t = Add(target, args, Kind.Scale);
        t.to = target.transform.localScale;
        t.from = Target(args, t.to);
        target.transform.localScale = t.from;
    }

    public static void PunchRotation(GameObject target, Hashtable args)
    {
        var t = Add(target, args, Kind.Punch);
        t.baseRotation = target.transform.localRotation;
        t.to = Target(args, Vector3.zero);
    }

    public static void Stop(GameObject target)
    {
        foreach (var t in target.GetComponents<iTween>()) { t.stopped = true; Destroy(t); }
    }

    static float Eased(EaseType e, float x) => e == EaseType.easeOutSine ? (float)Math.Sin(x * Math.PI / 2) : x;

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float x = duration <= 0 ? 1f : Mathf.Clamp01((elapsed - delay) / duration);
        float p = reverse ? 1f - x : x;
        if (kind == Kind.Scale)
            transform.localScale = Vector3.Lerp(from, to, Eased(ease, p));
        else
        {
            float wave = (float)(Math.Sin(p * Math.PI * 4) * (1 - p));
            transform.localRotation = baseRotation * Quaternion.Euler(to * wave);
        }
        if (x < 1f) return;
        if (loop == LoopType.none) { stopped = true; Destroy(this); onComplete?.Invoke(); return; }
        elapsed = delay;
        if (loop == LoopType.pingPong) reverse = !reverse;
    }
}

public static class iTweenExtention
{
    /// <summary>Plays (action, hash) pairs one after another on the object.</summary>
    public static void SerialPlay(this GameObject obj, params object[] args)
    {
        if (args.Length < 2) return;
        var action = (iTweenAction)args[0];
        var hash = (Hashtable)args[1];
        action(obj, hash);
        var started = obj.GetComponents<iTween>().LastOrDefault();
        if (started != null && args.Length > 2) started.onComplete = () => obj.SerialPlay(args.Skip(2).ToArray());
    }
}
