// Stand-in for the iTween plug-in: ValueTo really moves a value from "from" to "to" over "time"
// seconds (after "delay"), linearly, sending it by name ("onupdate") to the target object each
// frame; FadeTo really moves the alpha of the object's renderers (children too) to "alpha"; Stop ends
// the tweens on an object.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Hashtable args;
    float elapsed;
    Renderer[] faded;
    float[] fadeFrom;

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

    public static void FadeTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.faded = target.GetComponentsInChildren<Renderer>();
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
        if (faded != null)
        {
            Fade(t);
            if (t >= 1f) Destroy(this);
            return;
        }
        float value = Mathf.Lerp(Get(args, "from", 0f), Get(args, "to", 0f), t);
        if (args.ContainsKey("onupdate")) gameObject.SendMessage((string)args["onupdate"], value, SendMessageOptions.DontRequireReceiver);
        if (t >= 1f) Destroy(this);
    }

    // The start alphas are read when the fade begins (after its delay), as a queued fade starts
    // from where the one before it ended.
    void Fade(float t)
    {
        if (fadeFrom == null)
        {
            fadeFrom = new float[faded.Length];
            for (int i = 0; i < faded.Length; i++) fadeFrom[i] = FadedMaterial(i) != null ? FadedMaterial(i).color.a : 0f;
        }
        float alpha = Get(args, "alpha", 0f);
        for (int i = 0; i < faded.Length; i++)
        {
            Material material = FadedMaterial(i);
            if (material == null) continue;
            Color color = material.color;
            color.a = Mathf.Lerp(fadeFrom[i], alpha, t);
            material.color = color;
        }
    }

    Material FadedMaterial(int i)
    {
        return faded[i] != null ? faded[i].material : null;
    }
}
