// Stand-in for the iTween package: MoveTo with x, y, z, time or speed (units a second) and
// easeType really moves the object, frame by frame, then removes itself.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 start, end;
    float duration, elapsed;
    string easeType;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        Vector3 p = target.transform.position;
        tween.start = p;
        tween.end = new Vector3(Get(args, "x", p.x), Get(args, "y", p.y), Get(args, "z", p.z));
        tween.duration = args.ContainsKey("speed") ? Vector3.Distance(p, tween.end) / Get(args, "speed", 1) : Get(args, "time", 1);
        tween.easeType = args.ContainsKey("easeType") ? args["easeType"].ToString() : "linear";
    }

    static float Get(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
        transform.position = Vector3.LerpUnclamped(start, end, uTools.Easing.Evaluate(easeType, k));
        if (k >= 1) Destroy(this);
    }
}
