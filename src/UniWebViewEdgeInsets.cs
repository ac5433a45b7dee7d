using UnityEngine;

[System.Serializable]
public class UniWebViewEdgeInsets  {

    /// <summary>
    /// Gets or sets the top edge inset. The content in WebView will be pushed down with edge insets in top.
    /// </summary>
    public int top;
    /// <summary>
    /// Gets or sets the left edge inset. The content in WebView will be pushed right with edge insets in left.
    /// </summary>
    public int left;
    /// <summary>
    /// Gets or sets the bottom edge inset. The content in WebView will be pulled up with edge insets in bottom.
    /// </summary>
    public int bottom;
    /// <summary>
    /// Gets or sets the right edge inset. The content in WebView will be pulled left with edge insets in right.
    /// </summary>
    public int right;

    public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
        top = aTop;
        left = aLeft;
        bottom = aBottom;
        right = aRight;
    }

    /// <summary>
    /// Equal insets always give equal hashes because the four values are summed. Different insets
    /// can collide: (1,2,3,4) and (4,3,2,1) both hash from 10.
    /// </summary>
    public override int GetHashCode ()
    {
        return (top + left + bottom + right).GetHashCode();
    }

    public override bool Equals(System.Object obj)
    {
        // Only the exact same runtime type can be equal, so a subclass instance never equals a
        // base instance.
        if (obj == null || GetType() != obj.GetType()) {
            return false;
        }
        UniWebViewEdgeInsets p = (UniWebViewEdgeInsets)obj;
        return (top == p.top) && (left == p.left) && (bottom == p.bottom) && (right == p.right);
    }

    public static bool operator == (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return System.Object.Equals(inset1, inset2);
    }

    public static bool operator != (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
    {
        return !System.Object.Equals(inset1, inset2);
    }
}
