// Stand-in for the iTween tweening library: real linear tweens of position, scale and alpha, and
// shakes, with the name, delay and start/complete callbacks that src/ uses; written from the
// scripts' calls. A tween runs as a script on its object, so it pauses while the object is inactive.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string kind;
    Hashtable args;
    Vector3 from, home;
    float elapsed;
    bool running;

    /// Keys ignore case: the scripts write both "time" and "Time".
    public static Hashtable Hash(params object[] pairs)
    {
        var hash = new Hashtable(System.StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < pairs.Length; i += 2) hash[pairs[i]] = pairs[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Add(target, "position", args);
    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Add(target, "scale", args);
    public static void FadeTo(GameObject target, Hashtable args) => Add(target, "alpha", args);
    public static void FadeTo(GameObject target, float alpha, float time) => FadeTo(target, Hash("alpha", alpha, "time", time));
    /// Shakes by up to amount each way, then puts the object back where it stood when called.
    public static void ShakePosition(GameObject target, Vector3 amount, float time) => Add(target, "amount", Hash("amount", amount, "time", time));

    public static void StopByName(string name)
    {
        foreach (var tween in Engine.objects.SelectMany(g => g.components).OfType<iTween>().ToList())
            if (name == tween.args["name"] as string) tween.Stop();
    }

    /// The kind is the key of the tween's goal; a tween identical to one that runs or waits on the
    /// object is dropped.
    static void Add(GameObject target, string kind, Hashtable args)
    {
        if (target.components.OfType<iTween>().Any(t => t.enabled && t.kind == kind && t.args.Count == args.Count
                && args.Keys.Cast<object>().All(k => Equals(args[k], t.args[k])))) return;
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.home = target.transform.position;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float delay = Number("delay"), time = Number("time");
        if (elapsed < delay) return;
        if (!running)
        {
            // A tween that starts stops a running one of the same kind on its object.
            foreach (var tween in gameObject.components.OfType<iTween>().Where(t => t.running && t.kind == kind).ToList()) tween.Stop();
            running = true;
            from = kind == "scale" ? transform.localScale : kind == "alpha" ? new Vector3(renderer.alpha, 0, 0) : transform.position;
            Callback("onstart");
        }
        float done = time > 0 ? System.Math.Min(1f, (elapsed - delay) / time) : 1f;
        var goal = kind == "alpha" ? new Vector3(Number("alpha"), 0, 0) : (Vector3)args[kind];
        var now = kind != "amount" ? (done < 1 ? Vector3.Lerp(from, goal, done) : goal)
            : done < 1 ? home + Vector3.Scale(goal, new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f))) : home;
        if (kind == "scale") transform.localScale = now;
        else if (kind == "alpha") renderer.alpha = now.x;
        else transform.position = now;
        if (done >= 1)
        {
            Stop();
            Callback("oncomplete");
        }
    }

    float Number(string key) => System.Convert.ToSingle(args[key]);

    void Callback(string when)
    {
        if (args[when] is string method)
            (args[when + "target"] as GameObject ?? gameObject).SendMessage(method, args[when + "params"]);
    }

    void Stop()
    {
        enabled = false;
        Destroy(this);
    }
}
