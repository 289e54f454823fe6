// Stand-in for the iTween tweening library: MoveBy, MoveTo, ScaleTo and Hash, as a MonoBehaviour added to
// the moved object that moves its transform frame by frame and removes itself when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    enum Kind { MoveBy, MoveTo, ScaleTo }

    Kind kind;
    Hashtable args;
    bool isLocal;
    float time = 1f, delay, elapsed;
    string easeType = "easeoutexpo", loopType = "none";
    Vector3 from, to;
    bool begun;
    int direction = 1;

    /// <summary>
    /// An odd trailing argument is silently dropped here, whereas iTween logs an error and returns
    /// null for an odd count.
    /// </summary>
    public static Hashtable Hash(params object[] pairs)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < pairs.Length; i += 2) h[pairs[i]] = pairs[i + 1];
        return h;
    }

    public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, Kind.MoveBy);
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.MoveTo);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.ScaleTo);

    /// <summary>
    /// Only isLocal, time, delay, easeType, loopType and x, y, z are read here; other iTween keys
    /// such as oncomplete are ignored.
    /// </summary>
    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.isLocal = Bool(args, "isLocal");
        t.time = Number(args, "time") ?? 1f;
        t.delay = Number(args, "delay") ?? 0f;
        t.easeType = (Text(args, "easeType") ?? t.easeType).ToLowerInvariant();
        t.loopType = (Text(args, "loopType") ?? t.loopType).ToLowerInvariant();
        if (t.delay <= 0) t.Begin();
    }

    static object Get(Hashtable h, string key)
    {
        foreach (DictionaryEntry e in h)
            if (string.Equals(e.Key as string, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }
    static float? Number(Hashtable h, string key) => Get(h, key) is object o && !(o is string) ? Convert.ToSingle(o) : (float?)null;
    static string Text(Hashtable h, string key) => Get(h, key)?.ToString();
    static bool Bool(Hashtable h, string key) => Get(h, key) is bool b && b;

    Vector3 Current
    {
        get => kind == Kind.ScaleTo ? transform.localScale : isLocal ? transform.localPosition : transform.position;
        set
        {
            if (kind == Kind.ScaleTo) transform.localScale = value;
            else if (isLocal) transform.localPosition = value;
            else transform.position = value;
        }
    }

    void Begin()
    {
        begun = true;
        from = Current;
        Vector3 amount = new Vector3(Number(args, "x") ?? 0, Number(args, "y") ?? 0, Number(args, "z") ?? 0);
        to = kind == Kind.MoveBy
            ? from + amount
            : new Vector3(Number(args, "x") ?? from.x, Number(args, "y") ?? from.y, Number(args, "z") ?? from.z);
    }

    void Update()
    {
        if (!begun)
        {
            delay -= Time.deltaTime;
            if (delay > 0) return;
            Begin();
        }
        elapsed += Time.deltaTime;
        float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
        float e = Ease(direction > 0 ? t : 1 - t);
        Current = Vector3.LerpUnclamped(from, to, e);
        if (t < 1f) return;
        if (loopType == "pingpong") { direction = -direction; elapsed = 0; }
        else if (loopType == "loop") { elapsed = 0; Current = from; }
        else Destroy(this);
    }

    /// <summary>
    /// Only linear, easeInOutExpo and easeInOutSine have their own curve here; any other name runs
    /// as easeOutExpo, unlike iTween.
    /// </summary>
    float Ease(float t)
    {
        switch (easeType)
        {
            case "linear": return t;
            case "easeinoutexpo":
                if (t <= 0 || t >= 1) return t;
                return t < 0.5f ? Mathf.Pow(2, 20 * t - 10) / 2 : (2 - Mathf.Pow(2, -20 * t + 10)) / 2;
            case "easeinoutsine": return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
            default: return t >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * t);
        }
    }
}
