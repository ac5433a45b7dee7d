using UnityEngine;

public delegate void PAction();
public delegate void PAction<T>(T arg);
public delegate void PAction<T1, T2>(T1 arg1, T2 arg2);
public delegate void PAction<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);

/// <summary>
/// Destroys its object once the delay has passed (0: at once). SetDelay again restarts the wait.
/// </summary>
public class PActionDestroy : MonoBehaviour
{
    float mEndTime;
    bool mWaiting;

    public void SetDelay(float delay)
    {
        if (delay <= 0)
        {
            mWaiting = false;
            Destroy(gameObject);
            return;
        }

        mEndTime = Time.time + delay;
        mWaiting = true;
    }

    void Update()
    {
        if (mWaiting && Time.time >= mEndTime)
        {
            mWaiting = false;
            Destroy(gameObject);
        }
    }
}

/// <summary>
/// Hides its object once the delay has passed; SetDelay again restarts the wait.
/// </summary>
public class PActionUnActive : MonoBehaviour
{
    float mEndTime;
    bool mWaiting;

    public void SetDelay(float delay)
    {
        mEndTime = Time.time + delay;
        mWaiting = true;
    }

    void Update()
    {
        if (mWaiting && Time.time >= mEndTime)
        {
            mWaiting = false;
            gameObject.SetActive(false);
        }
    }
}

/// <summary>
/// Turns a card over around its y axis: edge-on after the first time (OnHalfAction, where the face
/// is swapped), flat again after the second (OnEndAction). mStart while turning, mEnd once done.
/// </summary>
public class PActionTurnBack : MonoBehaviour
{
    public PAction OnHalfAction;
    public PAction OnEndAction;
    public bool mStart;
    public bool mEnd;

    float mHalfTime;
    float mBackTime;
    float mTime;
    bool mHalfDone;

    public void StartAction(float halfTime, float backTime)
    {
        mHalfTime = halfTime;
        mBackTime = backTime;
        mTime = 0;
        mHalfDone = false;
        mStart = true;
        mEnd = false;
        transform.localEulerAngles = Vector3.zero;
    }

    void Update()
    {
        if (!mStart)
        {
            return;
        }

        mTime += Time.deltaTime;
        if (!mHalfDone)
        {
            if (mTime < mHalfTime)
            {
                transform.localEulerAngles = new Vector3(0, 90 * mTime / mHalfTime, 0);
                return;
            }

            mHalfDone = true;
            mTime -= mHalfTime;
            transform.localEulerAngles = new Vector3(0, 90, 0);
            if (OnHalfAction != null)
            {
                OnHalfAction();
            }
        }

        if (mTime < mBackTime)
        {
            transform.localEulerAngles = new Vector3(0, 90 * mTime / mBackTime - 90, 0);
            return;
        }

        transform.localEulerAngles = Vector3.zero;
        mStart = false;
        mEnd = true;
        if (OnEndAction != null)
        {
            OnEndAction();
        }
    }
}

/// <summary>
/// A particle effect's handle (PResMgr.GetParticleObj): shows, hides and plays its object.
/// </summary>
public class PParticleCom : MonoBehaviour
{
    public void GSetActive(bool active)
    {
        gameObject.GSetActive(active);
    }

    public void PlayParticle()
    {
        gameObject.PlayParticle();
    }
}
