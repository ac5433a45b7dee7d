/*
 * Triangulates a simple 2D polygon by ear clipping and returns a flat array of index triples into
 * the constructor's points. Triangulate uses the sign of Area to walk the vertices
 * counter-clockwise, then moves around the shrinking ring. Snip, with help from InsideTriangle,
 * tests each three consecutive vertices for an ear. Each ear is recorded and its middle vertex
 * dropped until two vertices remain.
 */
using System.Collections.Generic;
using UnityEngine;

//多边形三角剖分的类
public class Triangulator
{
    private List<Vector2> m_points = new List<Vector2>();

    public Triangulator(Vector2[] points)
    {
        m_points = new List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        List<int> indices = new List<int>();

        // 需要剖分的点的个数
        int n = m_points.Count;
        // Fewer than three points yield an empty array.
        if (n < 3)
            return indices.ToArray();

        //复制一份需要的点的下标
        int[] V = new int[n];
        // A non-positive signed area means clockwise input, so the index order is reversed to make
        // the ring counter-clockwise.
        if (Area() > 0.0f)
        {
            for (int v = 0; v < n; v++)
                V[v] = v;
        }
        else
        {
            for (int v = 0; v < n; v++)
                V[v] = (n - 1) - v;
        }

        // 计数器 防止死循环
        int nv = n;
        // Allows 2*nv failed ear tests in a row; if none succeeds, as with a self-intersecting
        // polygon, the triangles found so far are returned without the final reversal.
        int count = 2 * nv;
        // 记录剖分次数
        int trinum = 0;

        //从第一个点验证是不是耳朵
        for (int v = nv - 1; nv > 2;)
        {
            //防止死循环
            if ((count--) <= 0)
                return indices.ToArray();

            //保证u,v,w在0到nv-1之间循环
            int u = v;
            // v holds the last tested middle vertex; for nv = 4 and v = 3 this gives u = 3, v = 0,
            // w = 1.
            if (nv <= u)
                u = 0;
            v = u + 1;
            if (nv <= v)
                v = 0;
            int w = v + 1;
            if (nv <= w)
                w = 0;

            //如果耳切法
            if (Snip(u, v, w, nv, V))
            {
                int a, b, c, s, t;

                a = V[u];
                b = V[v];
                c = V[w];

                //通过耳切法的点加入到用来记录三角剖分顶点结果的 indices 里。
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);

                trinum++;

                //从剩余顶点中移除耳尖v
                for (s = v, t = v + 1; t < nv; s++, t++)
                    V[s] = V[t];

                //点的总数相当于少1
                nv--;

                //重置防止死循环的计数器
                count = 2 * nv;
            }
        }
        //反转结果的顺序
        indices.Reverse();

        // The reversal also flipped each triple, so ear a,b,c comes out as c,b,a.
        return indices.ToArray();
    }

    //计算面积
    float Area()
    {
        int n = m_points.Count;

        //多边形关闭时的那条边的起始点
        int p = n - 1;

        //2倍面积
        float A = 0.0f;

        for (int q = 0; q < n; p = q++)
        {
            A += m_points[p].x * m_points[q].y - m_points[q].x * m_points[p].y;
        }
        return A * 0.5f;
    }

    //判断是不是耳朵
    bool Snip(int u, int v, int w, int n, int[] V)
    {
        int p;
        Vector2 A = m_points[V[u]];
        Vector2 B = m_points[V[v]];
        Vector2 C = m_points[V[w]];
        // The cross product of AB and AC must exceed Epsilon, so collinear or reflex corners are
        // never ears.
        if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x))))
            return false;
        for (p = 0; p < n; p++)
        {
            if ((p == u) || (p == v) || (p == w))
                continue;
            Vector2 P = m_points[V[p]];
            if (InsideTriangle(A, B, C, P))
                return false;
        }
        return true;
    }

    //判断点P是否在三角形ABC内
    bool InsideTriangle(Vector2 A, Vector2 B, Vector2 C, Vector2 P)
    {
        float ax = C.x - B.x; float ay = C.y - B.y;
        float bx = A.x - C.x; float by = A.y - C.y;
        float cx = B.x - A.x; float cy = B.y - A.y;
        float apx = P.x - A.x; float apy = P.y - A.y;
        float bpx = P.x - B.x; float bpy = P.y - B.y;
        float cpx = P.x - C.x; float cpy = P.y - C.y;

        float aCROSSbp, cCROSSap, bCROSScp;
        aCROSSbp = ax * bpy - ay * bpx;
        cCROSSap = cx * apy - cy * apx;
        bCROSScp = bx * cpy - by * cpx;

        // Non-negative cross products on all three edges mean P is inside or on an edge, and
        // either case blocks the ear.
        return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
    }
}
