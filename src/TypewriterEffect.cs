using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types the text of its Text a few characters at a time. OnStart keeps what the Text shows and
/// waits for words; AddNewWordswithSpeedAndColor types them after it, and PercentRoll counts a
/// percentage up to 100% after it. Both drive a story flow (UI_TitleCreat's, or UI_EpicWindow's when
/// isTitleFlow is false): once the words are out the flow moves on to its next row (mflowid) and
/// isEnd turns true. OnStartWithNoWait types the text the Text holds now, at charsPerSecond and in
/// mColorStr (a rich-text colour tag such as "&lt;color=#FF0000&gt;").
/// </summary>
public class TypewriterEffect : MonoBehaviour
{
    public float charsPerSecond = 20;
    public string mColorStr;
    /// <summary>
    /// Nothing left to type.
    /// </summary>
    public bool isEnd = true;

    Text mText;
    // The finished text (rich text) and the piece being typed after it.
    string mDone = string.Empty;
    string mPiece;
    string mPieceColor;
    float mPieceSpeed;
    float mShown;
    bool mIsPercent;
    bool mIsFlow;
    bool mIsTitleFlow;

    public void OnStart()
    {
        mText = GetComponent<Text>();
        mDone = mText.text;
        isEnd = true;
    }

    public void OnStartWithNoWait()
    {
        mText = GetComponent<Text>();
        mDone = string.Empty;
        isEnd = true;
        StartPiece(mText.text, charsPerSecond, mColorStr, false);
        mIsFlow = false;
        mText.text = string.Empty;
    }

    /// <summary>
    /// color: the hex colour (RRGGBB) of the words, null or empty for the Text's own colour.
    /// </summary>
    public void AddNewWordswithSpeedAndColor(string words, float speed, string color = null, bool isTitleFlow = true)
    {
        string tag = string.IsNullOrEmpty(color) ? null : "<color=#" + color.TrimStart('#') + ">";
        StartPiece(words, speed, tag, false);
        mIsFlow = true;
        mIsTitleFlow = isTitleFlow;
    }

    /// <summary>
    /// Counts "0%" up to "100%" at speed percent a second.
    /// </summary>
    public void PercentRoll(float speed, bool isTitleFlow)
    {
        StartPiece(string.Empty, speed, null, true);
        mIsFlow = true;
        mIsTitleFlow = isTitleFlow;
    }

    void StartPiece(string text, float speed, string colorTag, bool isPercent)
    {
        if (!isEnd)
        {
            // Words still typing are put out whole first.
            mDone = mText.text;
        }

        mPiece = text;
        mPieceSpeed = speed;
        mPieceColor = colorTag;
        mIsPercent = isPercent;
        mShown = 0;
        isEnd = false;
    }

    void Update()
    {
        if (isEnd || mText == null)
        {
            return;
        }

        mShown += mPieceSpeed * Time.deltaTime;
        bool done;
        if (mIsPercent)
        {
            done = mShown >= 100 || mPieceSpeed <= 0;
            mText.text = mDone + (done ? 100 : (int)mShown) + "%";
        }
        else
        {
            done = mShown >= mPiece.Length || mPieceSpeed <= 0;
            string part = done ? mPiece : mPiece.Substring(0, (int)mShown);
            mText.text = mDone + (mPieceColor != null ? mPieceColor + part + "</color>" : part);
        }

        if (done)
        {
            mDone = mText.text;
            isEnd = true;
            if (mIsFlow)
            {
                if (mIsTitleFlow)
                {
                    PUISingleTon<UI_TitleCreat>.GetIns.mflowid++;
                }
                else
                {
                    PUISingleTon<UI_EpicWindow>.GetIns.mflowid++;
                }
            }
        }
    }
}
