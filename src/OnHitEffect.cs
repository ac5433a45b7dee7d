/*
 * Briefly tints the materials of an object's direct children with EffectColor, then restores their
 * saved colors after EffectTime seconds and removes itself. Attach adds the component, or restarts
 * the timer of one already present.
 */
using UnityEngine;
using System.Collections.Generic;

public class OnHitEffect : MonoBehaviour
{
    public Color EffectColor = new Color(0.2f, 0.2f, 0.2f);
    public float EffectTime = 0.2f;

    private List<KeyValuePair<Material, Color>> mBaseColor = new List<KeyValuePair<Material, Color>>();
    void Start()
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Transform trans = gameObject.transform.GetChild(i);
            Renderer render = trans.GetComponent<Renderer>();
            if (!render)
                continue;
            // Renderer.materials yields per-renderer instances, and each original color is saved
            // before tinting so Finished can restore it.
            foreach (var each in render.materials)
            {           
                mBaseColor.Add(new KeyValuePair<Material, Color>(each, each.color));               
                each.color = EffectColor;
            }
        }

        Invoke("Finished", EffectTime);
    }

    void Finished()
    {
        foreach (KeyValuePair<Material, Color> pair in mBaseColor)
        {
            pair.Key.color = pair.Value;
        }
        // Only this component is destroyed, and the object stays.
        Destroy(this);
    }

    public void Reset()
    {
        // Cancelling first leaves only one pending Finished call.
        CancelInvoke();
        Invoke("Finished", EffectTime);
    }

    public static void Attach(GameObject obj)
    {
        if (!obj)
            return;
        OnHitEffect p = obj.GetComponent<OnHitEffect>();
        if (p)
        {
            p.Reset();
            return;
        }

        obj.AddComponent<OnHitEffect>();
    }
};
