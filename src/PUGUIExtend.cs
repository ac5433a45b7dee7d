/*
 * UGUI helpers that read or set the Image, Text, Button, InputField, RawImage, RectTransform or
 * Scrollbar on a GameObject. Most find their component with GetComponentInChildren, which checks
 * obj first and then its active descendants, and act on that first match only; the RectTransform
 * and Scrollbar helpers look at obj alone. When nothing is found, most setters log an error, while
 * SetText(int), SetTextColor, SetInputText and SetButtonRound silently do nothing, and getters
 * return null, white, an empty string or 0. PGameObjectExtend.SetRawImageRound calls
 * SetButtonRound to give a RawImage its own material.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public static class PUGUIExtend {

    /*Set RectTransform*/
    public static void SetRectTransformPivot(this GameObject obj, Vector2 pivot) {
        RectTransform ret = obj.GetComponent<RectTransform>();
        if (ret != null) {
            ret.pivot = pivot;
        }
        else {
            Debug.LogError("SetRectTransformPivot error");
        }
    }

    public static void SetRectTransformAnchoredPositionX(this GameObject obj, float x) {
        RectTransform ret = obj.GetComponent<RectTransform>();
        if (ret != null) {
            // anchoredPosition gives a Vector2 copy, so only x is changed before it is written
            // back; y stays.
            Vector2 vec = ret.anchoredPosition;
            vec.x = x;
            ret.anchoredPosition = vec;
        }
        else {
            Debug.LogError("SetRectTransformPivot error");
        }
    }


    /*Sprite State*/
    public static void SetSprite(this GameObject obj, Sprite sprite)
    {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null)
        {
            l_img.sprite = sprite;
        }
        else
        {
            Debug.LogError("SetSprite error");
        }
    }

    public static Sprite GetSprite(this GameObject obj)
    {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null)
        {
            // Null comes back both when no Image exists and when the Image has no sprite.
            return l_img.sprite;
        }

        return null;
    }



    /*Image State*/
    public static Color GetImageColor(this GameObject obj) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            return l_img.color;
        }
        Debug.LogError("GetImageColor error");
        // White is also Image's default color, so callers cannot tell a missing Image from an
        // untinted one by the value alone.
        return Color.white;
    }

    
    public static void SetImageColor(this GameObject obj, Color color) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            l_img.color = color;
        }
        else {
            Debug.LogError("SetImageColor error");
        }
    }

    public static void SetImageColorChilds(this GameObject obj, Color color) {
        // Every active Image in obj and its descendants gets the same color, replacing any earlier
        // tint.
        Image[] PNodeImgs = obj.GetComponentsInChildren<Image>();
        if (PNodeImgs != null)
        {
            for (int i = 0; i < PNodeImgs.Length; ++i)
            {
                PNodeImgs[i].color = color;
            }
        }
        else
        {
            Debug.LogError("SetImagesColor error");
        }
    }

    public static void SetImageFillAmount(this GameObject obj, float val) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            // fillAmount only shows when the Image type is Filled, see SetImageType; Unity clamps
            // it to 0 to 1, so 1.5 becomes 1.
            l_img.fillAmount = val;
        }
        else {
            Debug.LogError("SetImageFillAmount error");
        }
    }




    public static void SetImageFillOrigin(this GameObject obj, int val) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            // The int is read against the current fill method, such as Image.OriginHorizontal for
            // Horizontal, so its meaning depends on SetImageFillMethod.
            l_img.fillOrigin = val;
        }
        else {
            Debug.LogError("SetImageFillOrigin error");
        }
    }

    public static void SetImageFillMethod(this GameObject obj, Image.FillMethod val) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            l_img.fillMethod = val;
        }
        else {
            Debug.LogError("SetImageFillMethod error");
        }
    }

    public static void SetImageType(this GameObject obj, Image.Type type) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            l_img.type = type;
        }
        else {
            Debug.LogError("SetImageType error");
        }
    }

    public static void SetButtonBright(this GameObject obj, bool val) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            if (val) {
                // White leaves the sprite's colors as they are; grey multiplies them by 0.5,
                // dimming the button.
                l_img.color = Color.white;
            }
            else {
                l_img.color = Color.grey;
            }
        }
        else {
            Debug.LogError("SetButtonBright error");
        }
    }

    public static void SetButtonInteractable(this GameObject obj, bool val) {
        Button l_btn = obj.GetComponentInChildren<Button>();
        if (l_btn != null) {
            l_btn.interactable = val;
        }
        else {
            Debug.LogError("SetButtonInteractable error");
        }
    }

    public static void SetButtonOnclick(this GameObject obj, UnityAction func) {
        Button l_btn = obj.GetComponentInChildren<Button>();
        if (l_btn != null) {
            // Clearing first keeps repeated calls from stacking handlers, so func becomes the only
            // runtime listener; listeners set in the Inspector are not removed by
            // RemoveAllListeners.
            l_btn.onClick.RemoveAllListeners();
            l_btn.onClick.AddListener(func);
        }
        else {
            Debug.LogError("SetButtonOnclick error " + obj.name);
        }
    }

    public static void SetButtonAllChildOnclick(this GameObject obj, UnityAction func) {
        Button[] allButtons = obj.GetComponentsInChildren<Button>();
        // Every active Button, obj's own included, gets the same func in place of its runtime
        // listeners.
        for (int i = 0; i < allButtons.Length; ++i) {
            allButtons[i].onClick.RemoveAllListeners();
            allButtons[i].onClick.AddListener(func);
        }
    }

    public static void SetButtonGray(this GameObject obj, bool isGray) {
        Image l_img = obj.GetComponentInChildren<Image>();
        if (l_img != null) {
            if (isGray) {
                // A new Material is made on each grey call when the "UI/Default Grey" shader is
                // found in the build; otherwise the current material's shader is set to UI/Default
                // and the image stays ungreyed.
                if (Shader.Find("UI/Default Grey") != null)
                {
                    Material material1 = new Material(Shader.Find("UI/Default Grey"));
                    l_img.material = material1; 
                }
                else
                {
                    l_img.material.shader = Shader.Find("UI/Default");
                }
            }
            else {
                // Ungreying swaps the shader on whatever material the Image holds now, such as the
                // grey instance made above.
                l_img.material.shader = Shader.Find("UI/Default");
            }
        }
        else {
            Debug.LogError("SetButtonGray error");
        }
    }

    public static void SetButtonRound(this GameObject obj)
    {
        RawImage l_img = obj.GetComponentInChildren<RawImage>();
        if (l_img != null)
        {
            // Each call assigns a newly made material with this shader; without a RawImage in obj
            // or its active children nothing happens.
            Material material1 = new Material(Shader.Find("Unlit/Transparent Colored with mask"));
            l_img.material = material1;
        }
    }

    public static void SetText(this GameObject obj, string text) {
        Text l_img = obj.GetComponentInChildren<Text>();
        if (l_img != null) {
            l_img.text = text;
        }
        else {
            Debug.LogWarning("SetText error");
        }
    }

    public static void SetText(this GameObject obj, int text) {
        Text l_img = obj.GetComponentInChildren<Text>();
        if (l_img != null) {
            // Unlike the string overload, nothing is logged when no Text is found.
            l_img.text = text.ToString();
        }
    }

    public static void SetTextColor(this GameObject obj, Color col) {
        Text l_img = obj.GetComponentInChildren<Text>();
        if (l_img != null) {
            l_img.color = col;
        }
    }

    public static string GetText(this GameObject obj) {
        Text l_img = obj.GetComponentInChildren<Text>();
        if (l_img != null) {
            return l_img.text;
        }
        return string.Empty;
    }

    public static float GetTextPreferredWidth(this GameObject obj)
    {
        Text l_img = obj.GetComponentInChildren<Text>();
        if (l_img != null)
        {
            // preferredWidth is the width the current text needs with the Text's font settings; 0
            // is returned when no Text exists.
            return l_img.preferredWidth;
        }
        return 0;
    }

    public static string GetInputText(this GameObject obj) {
        InputField l_input = obj.GetComponentInChildren<InputField>();
        if (l_input != null) {
            return l_input.text;
        }
        return string.Empty;
    }

    public static void SetInputText(this GameObject obj, string str) {
        InputField l_input = obj.GetComponentInChildren<InputField>();
        if (l_input != null)
        {
            l_input.text = str;
        }      
    }

    public static void SetScrollBarOnValueChanged(this GameObject obj, UnityAction<float> OnValueChange) {
        // The Scrollbar is taken from obj only, not from its children.
        Scrollbar l_scrollbar = obj.GetComponent<Scrollbar>();
        if (l_scrollbar != null) {
            l_scrollbar.onValueChanged.RemoveAllListeners();
            l_scrollbar.onValueChanged.AddListener(OnValueChange);
        }
        else {
            Debug.LogError("SetScrollBarOnValueChanged error");
        }
    }

    public static void SetScrollBarValue(this GameObject obj, float val) {
        Scrollbar l_scrollbar = obj.GetComponent<Scrollbar>();
        if (l_scrollbar != null) {
            // Setting value raises onValueChanged when the value changes, so a listener added by
            // SetScrollBarOnValueChanged runs too.
            l_scrollbar.value = val;
        }
        else {
            Debug.LogError("SetScrollBarValue error");
        }
    }
}
