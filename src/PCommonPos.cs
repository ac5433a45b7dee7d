using UnityEngine;

public static partial class PCommon
{
    /// <summary>
    /// A screen point (pixels, origin bottom left) as a position on the UI canvas: design units
    /// (PCanvasMgr's current screen size) from the canvas centre.
    /// </summary>
    public static Vector3 ConvertTo2DPos(Vector3 screenPos)
    {
        Vector2 size = PCanvasMgr.GetIns.mScreenSize;
        return new Vector3((screenPos.x / Screen.width - 0.5f) * size.x, (screenPos.y / Screen.height - 0.5f) * size.y, 0);
    }

    /// <summary>
    /// Whether the point lies inside the polygon (even-odd rule; the last corner joins the first).
    /// </summary>
    public static bool PtinPolygon(Vector2 point, Vector2[] polygon)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Length - 1; i < polygon.Length; j = i++)
        {
            if ((polygon[i].y > point.y) != (polygon[j].y > point.y) &&
                point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
            {
                inside = !inside;
            }
        }

        return inside;
    }
}
