// Stand-in for the iTween plug-in: ScaleTo scales a game object over the engine's frames, then sends
// the oncomplete message to it. Written from what the game calls, not iTween's code.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;
    string oncomplete;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = new Vector3((float)args["x"], (float)args["y"], tween.from.z);
        tween.time = (float)args["time"];
        tween.oncomplete = args["oncomplete"] as string;
    }

    public static void Stop(GameObject target)
    {
        iTween tween;
        while ((tween = target.GetComponent<iTween>()) != null)
            Destroy(tween);
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.localScale = from + (to - from) * Mathf.Min(elapsed / time, 1);
        if (elapsed < time)
            return;
        Destroy(this);
        if (oncomplete != null)
            SendMessage(oncomplete);
    }
}
