/*
 * Provides 2D point and segment tests built on one cross product with a 1e-8 tolerance, plus a
 * helper that finds where a segment crosses a rectangle's border. Segment intersection combines
 * side tests and on-segment tests. GetIntersetPoint runs each rectangle edge through intersect_in
 * and, on a hit, through intersection.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Util.Mathfs
{
    /// <summary>
    /// 碰撞检测
    /// </summary>
    public static class Detector
    {
        static double eps = 1e-8;
        /// x is equal to zero
        public static bool zero(double x) { return (x > 0 ? x : -x) < eps; }

        /** 叉乘
        */
        public static double xmult(Vector2 p1, Vector2 p2, Vector2 p0)
        {
            // Cross product of (p1-p0) and (p2-p0): positive when p2 lies counterclockwise of p1
            // around p0, and zero when the points are collinear. For example, p1=(1,0), p2=(0,1),
            // p0=(0,0) gives 1.
            return (p1.x - p0.x)*(p2.y - p0.y) - (p2.x - p0.x)*(p1.y - p0.y);
        }

        /** 判断点是否在线段上
         点P落在连接端点P1和P2的线段上
        */
        public static bool dot_online_in(Vector2 p, Vector2 l1, Vector2 l2)
        {
            // True when p is collinear with the endpoints and the per-axis products of differences
            // are at most eps, which places p between them. Endpoints count as lying on the
            // segment.
            return zero(xmult(p, l1, l2)) && (l1.x - p.x) * (l2.x - p.x) < eps && (l1.y - p.y) * (l2.y - p.y) < eps;
        }


        /** 判断点p1,p2是否在直线l1,l2同侧,在同侧返回true 反之 false
        */
        public static bool same_side(Vector2 p1, Vector2 p2, Vector2 l1, Vector2 l2)
        {
            // Requires a product strictly above eps, so a point lying on the line counts as not
            // being on the same side.
            return xmult(l1, p1, l2)*xmult(l1, p2, l2) > eps;
        }

        /**  判断p1,p2,p3是否共线
         3点共线
        */
        public static bool dots_inline(Vector2 p1, Vector2 p2, Vector2 p3)
        {
            return zero(xmult(p1, p2, p3));
        }
        /** 判断线段U：p1，p2与 线段V：p3，p4是否有交点
         两线段相交判定
         */
        public static bool intersect_in(Vector2 u1, Vector2 u2, Vector2 v1, Vector2 v2)
        {
            // If the four points are not all on one line, the segments intersect when neither lies
            // strictly on one side of the other, and touching endpoints count. When all four are
            // collinear, they intersect only if an endpoint of one lies on the other.
            if (!dots_inline(u1, u2, v1) || !dots_inline(u1, u2, v2))
            {
                return !same_side(u1, u2, v1, v2) && !same_side(v1, v2, u1, u2);
            }

            return dot_online_in(u1, v1, v2) ||
                dot_online_in(u2, v1, v2) ||
                dot_online_in(v1, u1, u2) ||
                dot_online_in(v2, u1, u2);
        }
        ///求交点
        public static Vector2 intersection(Vector2 u1, Vector2 u2, Vector2 v1, Vector2 v2)
        {
            Vector2 ret = u1;
            // t is the parameter along u1 to u2 from the line-line formula; parallel lines make
            // the double denominator zero, giving infinity or NaN. For u1=(0,0), u2=(2,0),
            // v1=(1,-1), v2=(1,1), t = 2/4 = 0.5, so the point is (1,0).
            double t = ((u1.x-v1.x) * (v1.y-v2.y) - (u1.y-v1.y) * (v1.x-v2.x))
                    / ((u1.x-u2.x) * (v1.y-v2.y) - (u1.y-u2.y) * (v1.x-v2.x));
            ret.x += (float) ((u2.x-u1.x) * t);
            ret.y += (float) ((u2.y-u1.y) * t);
            return ret;
        }

        private struct Seg
        {
            public Vector2 s;
            public Vector2 e;
            public Vector2 u;//direction 
            public Color c;

            public Seg(Vector2 s, Vector2 e, Vector2 u, Color c)
            {
                this.s = s;
                this.e = e;
                this.u = u;
                this.c = c;
            }
        }

        /// <summary>
        /// 取线段s,e与矩形rt边框的第一个交点，没有交点则返回Vector2.zero
        /// </summary>
        public static Vector2 GetIntersetPoint(Vector2 s, Vector2 e, Rect rt)
        {
            var point = Vector2.zero;

            List<Seg> blocks = new List<Seg>();
            // Edges are tested in the order top, right, bottom, left. The first edge hit wins,
            // which need not be the edge nearest s.
            blocks.Add(new Seg(new Vector2(rt.xMin, rt.yMax), new Vector2(rt.xMax, rt.yMax), Vector3.up, Color.red));
            blocks.Add(new Seg(new Vector2(rt.xMax, rt.yMax), new Vector2(rt.xMax, rt.yMin), Vector3.right, Color.green));

            blocks.Add(new Seg(new Vector2(rt.xMax, rt.yMin), new Vector2(rt.xMin, rt.yMin), Vector3.down, Color.blue));
            blocks.Add(new Seg(new Vector2(rt.xMin, rt.yMin), new Vector2(rt.xMin, rt.yMax), Vector3.left, Color.yellow));

            foreach (var block in blocks)
            {
                //取第一个相交的点
                if (Detector.intersect_in(s, e, block.s, block.e))
                {
                    point = Detector.intersection(s, e, block.s, block.e);
                    break;
                }
            }
            return point;
        }
    }
}
