/*
 * Extension helpers for GameObject: scheduling or cancelling a PActionDestroy component, finding
 * or adding components, and switching activity, visibility, alpha, animators, particles, layers
 * and render order across an object and its children, plus simple per-frame movement. Most
 * hierarchy helpers call GetComponentsInChildren, whose result lists obj itself first, so loops
 * starting at index 1 touch only descendants. SetRawImageRound depends on DODestroyComponent
 * removing the Image at once, then on PUGUIExtend.SetButtonRound giving the RawImage a new
 * material before its textures are set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public static class PGameObjectExtend {

    public static void DODestroy(this GameObject obj) {
        if (obj != null) {
            // DOAddComponentOnce reuses an existing PActionDestroy, so calling again leaves one
            // component and only passes the newest delay to SetDelay.
            PActionDestroy actionDestroy = DOAddComponentOnce<PActionDestroy>(obj);
            actionDestroy.SetDelay(0f);
        }
    }

    public static void DODestroy(this GameObject obj, float delayTime) {
        if ( obj != null ) {
            PActionDestroy actionDestroy = DOAddComponentOnce<PActionDestroy>(obj);

            actionDestroy.SetDelay(delayTime);
        }
    }

    public static void DoDestroyCancel(this GameObject obj)
    {
        if (obj != null)
        {
            // Removes a pending PActionDestroy right away; with none added nothing happens.
            DODestroyComponent<PActionDestroy>(obj);
        }     
    }

    public static T DOAddComponentOnce<T>(this GameObject obj) where T : UnityEngine.Component {
        // Looks only at obj itself, not its children, and adds a T only when none exists, so
        // repeated calls never stack duplicates.
        T com = obj.GetComponent<T>();
        if (com == null) {
            com = obj.AddComponent<T>();
        }

        return com;
    }

    public static bool DOIsHaveComponent<T>(this GameObject obj) where T : UnityEngine.Component
    {
        // True when obj itself carries at least one T; children are not searched.
        T[] com = obj.GetComponents<T>();
        if (com.Length == 0)
        {
            return false;
        }

        return true;
    }

    public static void DODestroyComponent<T>(this GameObject obj) where T : UnityEngine.Component {
        if (obj.GetComponent<T>() != null)
        {
            // DestroyImmediate rather than Destroy, so the component is gone before the caller's
            // next line; SetRawImageRound needs this to add a RawImage where an Image was.
            GameObject.DestroyImmediate(obj.GetComponent<T>());
        }
    }

    //物体显示
    public static void GSetActive(this GameObject obj, bool active)
    {
        // Compares activeSelf, the object's own flag, so an object under an inactive parent still
        // counts as active and no redundant SetActive call is made.
        if (obj.activeSelf != active)
        {
            obj.SetActive(active);
        }
    }

    public static void PSetActive(this GameObject obj, bool active) { obj.GSetActive(active); }

    public static void GsetActiveInverse(this GameObject obj) {
        obj.SetActive(!obj.activeSelf);
    }

    //兼容3d2d
    public static void GSetVisible(this GameObject obj, bool visible, bool iskeepscale = false)
    {
        // Called without arguments, GetComponentsInChildren skips inactive children, so they keep
        // their enabled state.
        Renderer[] rContainer = obj.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rContainer.Length; ++i )
        {
            rContainer[i].enabled = visible;
        }

        Image[] iContainer = obj.GetComponentsInChildren<Image>();
        for (int i = 0; i < iContainer.Length; ++i)
        {
            iContainer[i].enabled = visible;
        }

        Text[] tContainer = obj.GetComponentsInChildren<Text>();
        for (int i = 0; i < tContainer.Length; ++i)
        {
            tContainer[i].enabled = visible;
        }

        // Unless iskeepscale is true, hiding also collapses the scale to zero and showing forces
        // it back to one, discarding any custom scale.
        if ( !iskeepscale )
        {
            if (visible)
            {
                obj.transform.localScale = Vector3.one;
            }
            else
            {
                obj.transform.localScale = Vector3.zero;
            }
        }
    }

    //兼容3d2d
    public static void GSetAlpha(this GameObject obj, float val)
    {
        Color c = Color.red;
        
        Renderer[] rContainer = obj.GetComponentsInChildren<Renderer>();
        for ( int i = 0; i < rContainer.Length; ++i )
        {
            //跳过遮罩
            if (rContainer[i].gameObject.GetComponent<Mask>() != null)
            {
                continue;
            }
            c = rContainer[i].material.color;
            c.a = val;
            rContainer[i].material.color = c;
        }

        Image[] iContainer = obj.GetComponentsInChildren<Image>();
        for (int i = 0; i < iContainer.Length; ++i)
        {
            //跳过遮罩
            if (iContainer[i].gameObject.GetComponent<Mask>() != null)
            {
                continue;
            }
            c = iContainer[i].color;
            c.a = val;
            iContainer[i].color = c;
        }

        Text[] tContainer = obj.GetComponentsInChildren<Text>();
        for (int i = 0; i < tContainer.Length; ++i)
        {
            c = tContainer[i].color;
            c.a = val;
            tContainer[i].color = c;
        }
    }

    public static void GCopyLocalTransform(this GameObject obj, GameObject toObj) {
        toObj.transform.localPosition = obj.transform.localPosition;
        toObj.transform.localEulerAngles = obj.transform.localEulerAngles;
        toObj.transform.localScale = obj.transform.localScale;
    }

    public static void SetRawImageRound(this GameObject obj, Texture texture, bool UseMask = false) {
        //清除组件
        DODestroyComponent<Image>(obj);

        obj.DOAddComponentOnce<RawImage>().texture = texture;

        // SetButtonRound assigns the RawImage a new material, so the textures set below go to that
        // material instead of the default one.
        PUGUIExtend.SetButtonRound(obj);

        //遮罩处理
        obj.DOAddComponentOnce<RawImage>().material.SetTexture("_MainTex", texture);
        if (UseMask)
        {
            obj.DOAddComponentOnce<RawImage>().material.SetTexture("_AlphaTex", Resources.Load("touxiang_cover") as Texture);
        }
       
    }

    public static void GMoveToPosition(this GameObject obj, Vector3 position, float speed) {
        // Moves the target to obj's own height so LookAt turns only about the vertical axis and
        // the object never tilts.
        position.y = obj.transform.position.y;
        obj.transform.LookAt(position);
        // Moves speed units per second along the new local forward.
        obj.transform.Translate(Vector3.forward * speed * Time.deltaTime);
    }

    public static void GMoveToForward(this GameObject obj) {
        obj.transform.Translate(Vector3.forward * Time.deltaTime);
    }

    public static void GTurnToPosition(this GameObject obj, Vector3 position) {
        // In local space x is the sideways offset, and x divided by the distance is the sine of
        // the angle to the target, from -1 to 1. Example: local point (1, 0, 1) gives 1 / 1.414 ≈
        // 0.707, a yaw of about 35 degrees to the right this call; the zero check avoids dividing
        // by zero when the target sits at obj's position.
        Vector3 vec = obj.transform.InverseTransformPoint(position);
        if (vec.magnitude != 0) {
            float offset = vec.x / vec.magnitude;
            obj.transform.Rotate(0, offset * 50, 0);
        }
    }

    public static GameObject GetChild(this GameObject obj, string transName, bool isActive = true) {
        // isActive is passed as includeInactive, so with the default true hidden children are
        // searched too; the first name match in hierarchy order wins, obj itself included, and
        // null is returned when nothing matches.
        Transform[] container = obj.GetComponentsInChildren<Transform>(isActive);
        for (int i = 0; i < container.Length; ++i) {
            if (container[i].name == transName) {
                return container[i].gameObject;
            }
        }
        return null;
    }

    public static void ActiveChildAll(this GameObject obj, bool isActive = true) {
        Transform[] container = obj.GetComponentsInChildren<Transform>(isActive);
        // Index 0 is obj itself and is left alone. With isActive false only active descendants are
        // found and then deactivated; with true every descendant, inactive ones too, is activated.
        for (int i = 1, maxCount = container.Length; i < maxCount; ++i) {
            container[i].gameObject.GSetActive(isActive);
        }
    }

    public static void ClearInputText(this GameObject obj) {
        InputField input = obj.GetComponentInChildren<InputField>();
        input.text = string.Empty;
    }

    public static void DestroyChild(this GameObject obj) {
        Transform[] container = obj.GetComponentsInChildren<Transform>(true);
        for (int i = 1, max = container.Length; i < max; ++i)
        {
            // Destroy is deferred to the end of the frame, so the children remain in the hierarchy
            // until then.
            UnityEngine.Object.Destroy(container[i].gameObject);
        }

        RectTransform[] container1 = obj.GetComponentsInChildren<RectTransform>(true);
        for (int i = 1, max = container1.Length; i < max; ++i)
        {
            UnityEngine.Object.Destroy(container1[i].gameObject);
        }
    }

    public static void ActiveAnimator(this GameObject obj, bool val) {
        // Only the first active Animator in obj or its children is affected.
        if (obj.GetComponentInChildren<Animator>() != null) {
            obj.GetComponentInChildren<Animator>().enabled = val;
        }
    }

    public static void ActiveAnimatorChildAll(this GameObject obj, bool val) {
        // Every active Animator in obj and its children; ActiveAnimatorInChild below does the
        // same.
        Animator[] anr = obj.GetComponentsInChildren<Animator>();
        for (int i = 0; i < anr.Length; ++i) {
            anr[i].enabled = val;
        }
    }

    public static void ActiveAnimatorInChild(this GameObject obj, bool val) {
        Animator[] anr = obj.GetComponentsInChildren<Animator>();
        for (int i = 0; i < anr.Length; ++i) {
            anr[i].enabled = val;
        }
    }
    
    public static void SetLayerChildAll(this GameObject obj,int layer)
    {
        Transform[] container = obj.GetComponentsInChildren<Transform>(true);
        // Starting at 1 leaves obj's own layer unchanged, while every descendant, inactive ones
        // included, gets the new layer.
        for (int i = 1, maxCount = container.Length; i < maxCount; ++i)
        {
            container[i].gameObject.layer = layer;
        }
    }

    //play particle
    public static void PlayParticle(this GameObject obj) {
        if (obj != null) {
            // obj is activated before Play because a particle system on an inactive object does
            // not play; systems under inactive descendants are found but those descendants are not
            // activated.
            obj.GSetActive(true);
            ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem>(true);
            for (int i = 0; i < particleSystems.Length; i++) {
                particleSystems[i].Play();
            }
        }
    }

    public static void StopParticle(this GameObject obj) {
        ParticleSystem[] particleSystems = obj.GetComponentsInChildren<ParticleSystem>(true);
        for (int i = 0; i < particleSystems.Length; i++) {
            particleSystems[i].Stop();
        }
    }

    public static void SetRenderOrder(this GameObject obj, int order)
    {
        // Only active renderers, obj's own included, and all get the same order within their
        // sorting layer.
        var render = obj.GetComponentsInChildren<Renderer>();

        foreach (Renderer renderNode in render)
        {
            renderNode.sortingOrder = order;
        }

    }

    // Button State
    public static void SetButtonState(this GameObject obj, EBUTTON_STATE state)
    {
       // Only obj's own Animator is used; the state names must exist in its controller, and states
       // other than SELECT and NORMAL leave it untouched.
       var animator= obj.GetComponent<Animator>();
        if (animator != null)
        {

            if (state == EBUTTON_STATE.SELECT)
            {
                animator.Play("Highlighted");
            }
            else if (state == EBUTTON_STATE.NORMAL)
            {
                animator.Play("Normal");
            }
        }
        
    }

    // for Model Y Set
    public static void SetLocalPosionY(this GameObject obj, float y)
    {
        // localPosition gives a Vector3 copy, so it is edited and written back, with x and z
        // unchanged.
        Vector3 localPosion = obj.transform.localPosition;
        localPosion.y = y;
        obj.transform.localPosition = localPosion;
    }


}
