using System.Text.RegularExpressions;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pointer events of one UI object as plain delegates taking the object.
/// </summary>
public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VoidDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VoidDelegate onUp;

    /// <summary>
    /// The object's listener, added on first use.
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        return go.DOAddComponentOnce<EventTriggerListener>();
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
        {
            onEnter(gameObject);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
        {
            onExit(gameObject);
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }
}

/// <summary>
/// A Text with links: "&lt;ahref=NAME&gt;words&lt;/a&gt;". Clicking it reports the link's NAME through
/// onHrefClick. Glyphs are not laid out here, so a click on the text takes its first link.
/// </summary>
public class TextPicUp : Text, IPointerClickHandler
{
    public class HrefClickEvent : UnityEvent<string>
    {
    }

    public HrefClickEvent onHrefClick = new HrefClickEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        Match link = Regex.Match(text, "<ahref=([^>]+)>");
        if (link.Success)
        {
            onHrefClick.Invoke(link.Groups[1].Value);
        }
    }
}

/// <summary>
/// Counts the number of its Text from one value to another over a second.
/// </summary>
public class IncreaseNumber : MonoBehaviour
{
    const float IncreaseTime = 1f;

    Text mText;
    int mFrom;
    int mTo;
    float mTime;
    bool mRunning;

    public void StartIncrease(int to, int from)
    {
        mText = GetComponent<Text>();
        mTo = to;
        mFrom = from;
        mTime = 0;
        mRunning = true;
        mText.text = from.ToString();
    }

    void Update()
    {
        if (!mRunning)
        {
            return;
        }

        mTime += Time.deltaTime;
        float rate = Mathf.Min(1, mTime / IncreaseTime);
        mText.text = (mFrom + (int)((mTo - mFrom) * rate)).ToString();
        mRunning = rate < 1;
    }
}
