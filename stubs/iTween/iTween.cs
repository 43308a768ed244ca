// Stand-in for the iTween plug-in: ValueTo really moves a value from "from" to "to" over "time"
// seconds (after "delay"), linearly, sending it by name ("onupdate") to the target object each
// frame; Stop ends the tweens on an object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>().args = args;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
    }

    static float Get(Hashtable args, string key, float byDefault)
    {
        return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : byDefault;
    }

    void Update()
    {
        bool unscaled = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        float delay = Get(args, "delay", 0f), time = Get(args, "time", 1f);
        if (elapsed < delay) return;
        float t = time <= 0f ? 1f : Mathf.Clamp01((elapsed - delay) / time);
        float value = Mathf.Lerp(Get(args, "from", 0f), Get(args, "to", 0f), t);
        if (args.ContainsKey("onupdate")) gameObject.SendMessage((string)args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
        if (t >= 1f) Destroy(this);
    }
}
