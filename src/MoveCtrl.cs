/*
 * Moves this object in a straight line from a start point to a target over a set time, then calls
 * an optional end callback. The DOMOVE overloads take a duration and the DOMOVES overloads a
 * speed, and the overloads with a start argument snap the object there first. UpdateCallback
 * advances the move each frame until it completes or STOP is called.
 */
using UnityEngine;

public class MoveCtrl : PMonoBase
{

    Vector3 mMoveTarget;
    Vector3 mMoveStart;
    float mMoveTime;
    float mTime;
    float mRate;

    public bool mIsBegin;

    PAction OnMoveEnd;

    public void DOMOVE(Vector3 target, float time,PAction MoveEnd = null) {
        OnMoveEnd = MoveEnd;
        mIsBegin = true;
        mMoveStart = transform.position;
        mMoveTarget = target;
        mMoveTime = time;
        mTime = 0;
    }

    public void DOMOVE(Vector3 start, Vector3 target, float time, PAction MoveEnd = null)
    {
        OnMoveEnd = MoveEnd;
        mIsBegin = true;
        mMoveStart = start;
        transform.position = mMoveStart;
        mMoveTarget = target;
        mMoveTime = time;
        mTime = 0;
    }

    public void DOMOVES(Vector3 target, float speed, PAction MoveEnd = null)
    {
        OnMoveEnd = MoveEnd;
        mIsBegin = true;
        mMoveStart = transform.position;
        mMoveTarget = target;
        // Duration is distance over speed: 10 units at speed 5 takes 2 seconds.
        mMoveTime = (mMoveStart - target).magnitude / speed;
        mTime = 0;
    }

    public void DOMOVES(Vector3 start, Vector3 target, float speed, PAction MoveEnd = null)
    {
        OnMoveEnd = MoveEnd;
        mIsBegin = true;
        mMoveStart = start;
        transform.position = mMoveStart;
        mMoveTarget = target;
        mMoveTime = (start - target).magnitude / speed;
        mTime = 0;
    }

    /// <summary>
    /// The object stays where it is, and the callback is dropped so it never fires for this move.
    /// </summary>
    public void STOP() {
        mIsBegin = false;
        OnMoveEnd = null;
    }

    protected override void UpdateCallback()
    {
        if (mIsBegin)
        {
            mTime += Time.deltaTime;
            // If mMoveTime is 0, mRate is infinite and the move ends at once, snapping the
            // object to the target.
            mRate = mTime / mMoveTime;
            if (mRate <= 1)
            {
                // mRate is the elapsed fraction of the duration: at 0.5 the object sits midway
                // between start and target.
                transform.position = mMoveStart + (mMoveTarget - mMoveStart) * mRate;
            }
            else
            {
                // The object is placed exactly on the target when the move ends.
                transform.position = mMoveTarget;
                if (OnMoveEnd != null)
                {
                    OnMoveEnd();
                }
                mIsBegin = false;
            }
        }
    }
}
