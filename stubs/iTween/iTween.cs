// Stands in for iTween, the tweening library: moves, scales and rotates a GameObject over game time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween, carried as a component of the object it animates. The static methods take
/// the argument table the way iTween does (keys in any case; numbers as int, float or double):
/// x, y, z, position / scale / rotation (Vector3), path (Vector3[], MoveTo only), time (default 1),
/// delay, islocal, easetype (default easeOutExpo), oncomplete and oncompletetarget (default the
/// tweened object). Start values are read when the delay has passed; a tween that starts stops
/// the running tween of the same kind on its object. At the end the object is set exactly to the
/// target, the component removes itself and oncomplete is sent by SendMessage.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeOutQuad,
        easeInOutQuad,
        easeInOutCubic,
        easeOutExpo,
        easeInCirc,
        easeOutCirc,
        easeOutBounce,
        easeInBack,
        easeOutBack,
        easeInOutBack
    }

    private enum Kind
    {
        Move,
        Scale,
        Rotate
    }

    private Kind kind;
    private Hashtable args;
    private bool isLocal;
    private float time;
    private float delay;
    private EaseType easeType;
    private float elapsed;
    private bool running;
    private bool finished;
    private Vector3 from;
    private Vector3 to;
    private Vector3[] spline;

    #region Public API

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2)
        {
            table.Add(args[i], args[i + 1]);
        }
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        LaunchFrom(target, args, Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        LaunchFrom(target, args, Kind.Scale);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Rotate);
    }

    public static void RotateFrom(GameObject target, Hashtable args)
    {
        LaunchFrom(target, args, Kind.Rotate);
    }

    /// <summary>
    /// Removes every tween on the object (not on its children).
    /// </summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in TweensOn(target))
        {
            tween.Dispose();
        }
    }

    #endregion

    #region Launching

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = Clean(args);
        tween.isLocal = tween.args.Contains("islocal") && (bool)tween.args["islocal"];
        tween.time = GetFloat(tween.args, "time", 1f);
        tween.delay = GetFloat(tween.args, "delay", 0f);
        tween.easeType = tween.args.Contains("easetype") ? (EaseType)tween.args["easetype"] : EaseType.easeOutExpo;
    }

    /// <summary>
    /// Puts the object at once where the arguments say and tweens it back to where it was.
    /// </summary>
    private static void LaunchFrom(GameObject target, Hashtable args, Kind kind)
    {
        Hashtable clean = Clean(args);
        bool local = clean.Contains("islocal") && (bool)clean["islocal"];
        Vector3 original = Read(target.transform, kind, local);
        Write(target.transform, kind, local, Target(clean, kind, original));

        clean.Remove("x");
        clean.Remove("y");
        clean.Remove("z");
        clean[VectorKey(kind)] = original;
        Launch(target, clean, kind);
    }

    /// <summary>
    /// The tweens carried by the object itself.
    /// </summary>
    private static List<iTween> TweensOn(GameObject target)
    {
        List<iTween> tweens = new List<iTween>();
        foreach (iTween tween in target.GetComponentsInChildren<iTween>(true))
        {
            if (tween.gameObject == target)
            {
                tweens.Add(tween);
            }
        }
        return tweens;
    }

    /// <summary>
    /// Copies the table with lower-case keys, so the caller's table is never changed.
    /// </summary>
    private static Hashtable Clean(Hashtable args)
    {
        Hashtable clean = new Hashtable(args.Count);
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return clean;
    }

    private static float GetFloat(Hashtable args, string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private static string VectorKey(Kind kind)
    {
        switch (kind)
        {
            case Kind.Move:
                return "position";
            case Kind.Scale:
                return "scale";
            default:
                return "rotation";
        }
    }

    /// <summary>
    /// The target value: the whole vector under position/scale/rotation, or the current value
    /// with the x, y and z given replaced.
    /// </summary>
    private static Vector3 Target(Hashtable args, Kind kind, Vector3 current)
    {
        string key = VectorKey(kind);
        if (args.Contains(key))
        {
            return (Vector3)args[key];
        }
        Vector3 target = current;
        target.x = GetFloat(args, "x", current.x);
        target.y = GetFloat(args, "y", current.y);
        target.z = GetFloat(args, "z", current.z);
        return target;
    }

    private static Vector3 Read(Transform transform, Kind kind, bool local)
    {
        switch (kind)
        {
            case Kind.Move:
                return local ? transform.localPosition : transform.position;
            case Kind.Scale:
                return transform.localScale;
            default:
                return local ? transform.localEulerAngles : transform.eulerAngles;
        }
    }

    private static void Write(Transform transform, Kind kind, bool local, Vector3 value)
    {
        switch (kind)
        {
            case Kind.Move:
                if (local)
                {
                    transform.localPosition = value;
                }
                else
                {
                    transform.position = value;
                }
                break;
            case Kind.Scale:
                transform.localScale = value;
                break;
            default:
                if (local)
                {
                    transform.localEulerAngles = value;
                }
                else
                {
                    transform.eulerAngles = value;
                }
                break;
        }
    }

    #endregion

    #region Running

    private void Update()
    {
        if (finished)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!running)
        {
            Begin();
        }

        float t = time <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / time);
        Apply(Ease(easeType, t));
        if (t >= 1f)
        {
            Complete();
        }
    }

    private void Begin()
    {
        running = true;
        foreach (iTween other in TweensOn(gameObject))
        {
            if (other != this && other.running && !other.finished && other.kind == kind)
            {
                other.Dispose();
            }
        }

        from = Read(transform, kind, isLocal);
        if (kind == Kind.Move && args.Contains("path"))
        {
            spline = Spline(from, (Vector3[])args["path"]);
            return;
        }
        to = Target(args, kind, from);
        if (kind == Kind.Rotate)
        {
            // Each angle turns the short way round, as iTween does.
            from = new Vector3(Repeat(from.x), Repeat(from.y), Repeat(from.z));
            to = new Vector3(Shortest(from.x, to.x), Shortest(from.y, to.y), Shortest(from.z, to.z));
        }
    }

    private void Apply(float e)
    {
        Vector3 value;
        if (spline != null)
        {
            value = Interp(spline, Math.Max(0f, Math.Min(1f, e)));
        }
        else
        {
            value = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        }
        Write(transform, kind, isLocal, value);
    }

    private void Complete()
    {
        Dispose();
        if (!args.Contains("oncomplete"))
        {
            return;
        }
        GameObject target = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
        if (target != null)
        {
            target.SendMessage((string)args["oncomplete"], SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Dispose()
    {
        if (finished)
        {
            return;
        }
        finished = true;
        Destroy(this);
    }

    private static float Shortest(float start, float end)
    {
        return start + Repeat(end - start + 180f) - 180f;
    }

    /// <summary>
    /// The angle brought into 0..360.
    /// </summary>
    private static float Repeat(float angle)
    {
        return angle - (float)Math.Floor(angle / 360f) * 360f;
    }

    #endregion

    #region Path

    /// <summary>
    /// Catmull-Rom control points through the path, starting from the current position when the
    /// path does not already start there, with one extra point mirrored at each end.
    /// </summary>
    private static Vector3[] Spline(Vector3 current, Vector3[] path)
    {
        bool addStart = path[0].x != current.x || path[0].y != current.y || path[0].z != current.z;
        int count = path.Length + (addStart ? 1 : 0);
        Vector3[] points = new Vector3[count + 2];
        int offset = 1;
        if (addStart)
        {
            points[1] = current;
            offset = 2;
        }
        Array.Copy(path, 0, points, offset, path.Length);
        points[0] = Mirror(points[1], points[2]);
        points[count + 1] = Mirror(points[count], points[count - 1]);
        return points;
    }

    private static Vector3 Mirror(Vector3 end, Vector3 next)
    {
        return new Vector3(2f * end.x - next.x, 2f * end.y - next.y, 2f * end.z - next.z);
    }

    private static Vector3 Interp(Vector3[] points, float t)
    {
        int sections = points.Length - 3;
        int current = Math.Min((int)Math.Floor(t * sections), sections - 1);
        float u = t * sections - current;
        Vector3 a = points[current];
        Vector3 b = points[current + 1];
        Vector3 c = points[current + 2];
        Vector3 d = points[current + 3];
        return new Vector3(CatmullRom(a.x, b.x, c.x, d.x, u), CatmullRom(a.y, b.y, c.y, d.y, u), CatmullRom(a.z, b.z, c.z, d.z, u));
    }

    private static float CatmullRom(float a, float b, float c, float d, float u)
    {
        return 0.5f * ((-a + 3f * b - 3f * c + d) * u * u * u + (2f * a - 5f * b + 4f * c - d) * u * u + (-a + c) * u + 2f * b);
    }

    #endregion

    #region Easing

    /// <summary>
    /// Progress for the time fraction t (0..1), by the usual easing formulas.
    /// </summary>
    private static float Ease(EaseType type, float t)
    {
        const float back = 1.70158f;
        const float backInOut = back * 1.525f;
        switch (type)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad:
                return t < 0.5f ? 2f * t * t : 1f - Pow(-2f * t + 2f, 2) / 2f;
            case EaseType.easeInOutCubic:
                return t < 0.5f ? 4f * t * t * t : 1f - Pow(-2f * t + 2f, 3) / 2f;
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
            case EaseType.easeInCirc:
                return 1f - (float)Math.Sqrt(1.0 - t * t);
            case EaseType.easeOutCirc:
                return (float)Math.Sqrt(1.0 - (t - 1f) * (t - 1f));
            case EaseType.easeOutBounce:
                return Bounce(t);
            case EaseType.easeInBack:
                return t * t * ((back + 1f) * t - back);
            case EaseType.easeOutBack:
                return 1f + (back + 1f) * Pow(t - 1f, 3) + back * Pow(t - 1f, 2);
            case EaseType.easeInOutBack:
                return t < 0.5f
                    ? Pow(2f * t, 2) * ((backInOut + 1f) * 2f * t - backInOut) / 2f
                    : (Pow(2f * t - 2f, 2) * ((backInOut + 1f) * (2f * t - 2f) + backInOut) + 2f) / 2f;
            default:
                return t;
        }
    }

    private static float Bounce(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
        {
            return n * t * t;
        }
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }

    private static float Pow(float value, int power)
    {
        float result = 1f;
        for (int i = 0; i < power; i++)
        {
            result *= value;
        }
        return result;
    }

    #endregion
}
