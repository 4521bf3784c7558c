// Stand-in for the iTween tween library: linear scale, move and rotate-add tweens that really move
// the values over the frames, looping where asked.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    string kind;
    Hashtable args;
    Vector3 from, to;
    float time, elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time)); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args, target.transform.localScale); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args, target.transform.position); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "rotateadd", args, new Vector3()); }

    public static void Stop(GameObject target)
    {
        // Stop here also removes tweens on the target's children, which iTween.Stop(GameObject)
        // does not.
        foreach (var t in target.GetComponentsInChildren<iTween>(true)) Destroy(t);
    }

    static void Launch(GameObject target, string kind, Hashtable args, Vector3 from)
    {
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = args;
        t.from = from;
        t.to = new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
        t.time = Get(args, "time", 1);
    }

    static float Get(Hashtable args, string key, float otherwise)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : otherwise;
    }

    void Update()
    {
        float step = Mathf.Abs(time - elapsed) < Time.deltaTime ? time - elapsed : Time.deltaTime;
        elapsed += step;
        float t = time > 0 ? elapsed / time : 1;
        // Every tween here runs linearly whatever easetype the hash holds, whereas iTween eases
        // with easeOutExpo by default.
        if (kind == "scale") transform.localScale = from + (to - from) * t;
        else if (kind == "move") transform.position = from + (to - from) * t;
        else transform.Rotate(to * (time > 0 ? step / time : 1), Space.Self);
        if (t >= 1)
        {
            if (System.Convert.ToString(args["loopType"] ?? args["looptype"]) == "loop") elapsed = 0;
            else Destroy(this);
        }
    }
}
