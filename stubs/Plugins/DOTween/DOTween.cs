// Stands in for the DOTween plug-in (DG.Tweening, DG.Tweening.Core): the members the game calls. Tweens move their
// transform over the frames, driven by a MonoBehaviour runner created on first use.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum PathType
    {
        Linear,
        CatmullRom
    }

    public enum PathMode
    {
        Ignore,
        Full3D
    }

    /// <summary>
    /// Only two eases exist here, while DOTween has many more; the default of OutQuad matches
    /// DOTween's default ease.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad
    }

    /// <summary>
    /// Holds the running tweens. The runner object is made again after the engine has been reset.
    /// </summary>
    public static class DOTween
    {
        private static readonly List<Tween> sTweens = new List<Tween>();
        private static DOTweenRunner sRunner;

        internal static void Add(Tween tween)
        {
            if (sRunner == null)
            {
                sTweens.Clear();
                GameObject runner = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(runner);
                sRunner = runner.AddComponent<DOTweenRunner>();
            }
            sTweens.Add(tween);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in sTweens.ToArray())
            {
                tween.Update(deltaTime);
            }
            sTweens.RemoveAll(tween => tween.mKilled);
        }
    }

    internal class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }

    public abstract class Tween
    {
        internal Transform mTarget;
        internal float mDuration;
        internal int mLoops = 1;
        internal Ease mEase = Ease.OutQuad;
        internal bool mAutoKill = true;
        internal bool mKilled;
        private float mElapsed;
        private bool mStarted;
        private bool mPlaying = true;

        internal Tween(Transform target, float duration)
        {
            mTarget = target;
            mDuration = duration;
            DOTween.Add(this);
        }

        /// <summary>
        /// Takes the start values, on the first update as the real library does.
        /// </summary>
        internal abstract void Startup();

        /// <summary>
        /// Puts the target at the eased position (0 = start, 1 = end).
        /// </summary>
        internal abstract void Apply(float position);

        internal void Update(float deltaTime)
        {
            // A tween whose target was destroyed is killed.
            if (mTarget == null)
            {
                mKilled = true;
                return;
            }
            if (!mPlaying)
            {
                return;
            }
            if (!mStarted)
            {
                mStarted = true;
                Startup();
            }
            mElapsed += deltaTime;
            if (mDuration <= 0 || (mLoops >= 0 && mElapsed >= mDuration * Mathf.Max(1, mLoops)))
            {
                Apply(1);
                mPlaying = false;
                mKilled = mAutoKill;
                return;
            }
            float position = (mElapsed % mDuration) / mDuration;
            Apply(mEase == Ease.Linear ? position : -position * (position - 2));
        }

        internal void Rewind()
        {
            mElapsed = 0;
            if (mStarted && mTarget != null)
            {
                Apply(0);
            }
        }

        internal void Restart()
        {
            if (mKilled)
            {
                return;
            }
            Rewind();
            mPlaying = true;
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener(Transform target, float duration)
            : base(target, duration)
        {
        }

        /// <summary>
        /// Changes the end value and rewinds the tween without pausing it; with snapStartValue the start value
        /// becomes the target's current value.
        /// </summary>
        public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue);
    }

    internal sealed class MoveTweener : Tweener
    {
        private Vector3 mStart;
        private Vector3 mEnd;
        private readonly bool mSnapping;

        public MoveTweener(Transform target, Vector3 endValue, float duration, bool snapping)
            : base(target, duration)
        {
            mEnd = endValue;
            mSnapping = snapping;
        }

        internal override void Startup()
        {
            mStart = mTarget.position;
        }

        internal override void Apply(float position)
        {
            Vector3 value = mStart + (mEnd - mStart) * position;
            if (mSnapping)
            {
                value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
            }
            mTarget.position = value;
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue)
        {
            mEnd = (Vector3)newEndValue;
            if (snapStartValue && mTarget != null)
            {
                mStart = mTarget.position;
            }
            Rewind();
            return this;
        }
    }

    /// <summary>
    /// Moves along the path from the target's position through the waypoints, at constant speed (the curve is
    /// cut into resolution pieces per waypoint and measured).
    /// </summary>
    internal sealed class PathTweener : Tweener
    {
        private readonly Vector3[] mWaypoints;
        private readonly PathType mPathType;
        private readonly int mResolution;
        internal bool mClosePath;
        internal bool mLookAt;
        internal float mLookAhead;
        private List<Vector3> mPoints;
        private List<float> mLengths;

        public PathTweener(Transform target, Vector3[] path, float duration, PathType pathType, int resolution)
            : base(target, duration)
        {
            mWaypoints = path;
            mPathType = pathType;
            mResolution = Mathf.Max(1, resolution);
        }

        internal override void Startup()
        {
            List<Vector3> nodes = new List<Vector3>();
            nodes.Add(mTarget.position);
            nodes.AddRange(mWaypoints);
            int count = nodes.Count;
            int segments = mClosePath ? count : count - 1;
            mPoints = new List<Vector3>();
            for (int i = 0; i < segments; i++)
            {
                Vector3 from = nodes[i];
                Vector3 to = nodes[(i + 1) % count];
                if (mPathType == PathType.Linear)
                {
                    mPoints.Add(from);
                    continue;
                }
                Vector3 before = mClosePath ? nodes[(i - 1 + count) % count] : nodes[Mathf.Max(0, i - 1)];
                Vector3 after = mClosePath ? nodes[(i + 2) % count] : nodes[Mathf.Min(count - 1, i + 2)];
                for (int j = 0; j < mResolution; j++)
                {
                    mPoints.Add(CatmullRom(before, from, to, after, (float)j / mResolution));
                }
            }
            mPoints.Add(mClosePath ? nodes[0] : nodes[count - 1]);
            mLengths = new List<float>();
            mLengths.Add(0);
            for (int i = 1; i < mPoints.Count; i++)
            {
                mLengths.Add(mLengths[i - 1] + Vector3.Distance(mPoints[i - 1], mPoints[i]));
            }
        }

        private static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            return 0.5f * ((2 * p1) + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (t * t) + (3 * p1 - p0 - 3 * p2 + p3) * (t * t * t));
        }

        private Vector3 PointAt(float position)
        {
            float total = mLengths[mLengths.Count - 1];
            if (total <= 0)
            {
                return mPoints[0];
            }
            float distance = Mathf.Clamp(position, 0, 1) * total;
            for (int i = 1; i < mPoints.Count; i++)
            {
                if (mLengths[i] >= distance)
                {
                    float piece = mLengths[i] - mLengths[i - 1];
                    float t = piece > 0 ? (distance - mLengths[i - 1]) / piece : 0;
                    return Vector3.Lerp(mPoints[i - 1], mPoints[i], t);
                }
            }
            return mPoints[mPoints.Count - 1];
        }

        internal override void Apply(float position)
        {
            Vector3 point = PointAt(position);
            mTarget.position = point;
            if (mLookAt)
            {
                float ahead = position + mLookAhead;
                Vector3 target = PointAt(mClosePath ? ahead % 1 : Mathf.Min(1, ahead));
                if (target != point)
                {
                    mTarget.LookAt(target);
                }
            }
        }

        public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue)
        {
            return this;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new MoveTweener(target, endValue, duration, snapping);
        }

        /// <summary>
        /// pathMode and gizmoColor are ignored here; in DOTween pathMode decides how the look-at
        /// rotation is worked out, and gizmoColor colours the path drawn in the Scene view.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, path, duration, pathType, resolution);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.mAutoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.mEase = ease;
            return t;
        }

        /// <summary>
        /// -1 loops forever; each loop restarts from the start.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.mLoops = loops;
            return t;
        }

        /// <summary>
        /// For a path tween: closePath joins the last waypoint back to the start.
        /// </summary>
        public static Tweener SetOptions(this Tweener t, bool closePath)
        {
            PathTweener path = t as PathTweener;
            if (path != null)
            {
                path.mClosePath = closePath;
            }
            return t;
        }

        /// <summary>
        /// For a path tween: the target faces the point lookAhead (a part of the whole path) further on.
        /// </summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            PathTweener path = t as PathTweener;
            if (path != null)
            {
                path.mLookAt = true;
                path.mLookAhead = lookAhead;
            }
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// Rewinds the tween to its start and plays it again.
        /// </summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            t.Restart();
        }
    }
}

namespace DG.Tweening.Core
{
}
