// Stand-in for KDTree, the outside 3-d tree helper over a set of points (racing line nodes), as
// RacingLineManager and VehicleTendingHandler call it: built once from the points, it answers the
// index of the point nearest to a position.
using System;
using UnityEngine;

public class KDTree
{
    KDTree[] _lr;
    Vector3 _pivot;
    int _pivotIndex;
    int _axis;

    public static KDTree MakeFromPoints(params Vector3[] points)
    {
        if (points.Length == 0)
        {
            return null;
        }
        int[] indices = new int[points.Length];
        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }
        return Make(points, indices, 0, indices.Length, 0);
    }

    // The median of the range along this depth's axis splits it into the two subtrees.
    static KDTree Make(Vector3[] points, int[] indices, int start, int count, int depth)
    {
        KDTree node = new KDTree();
        node._axis = depth % 3;
        Array.Sort(indices, start, count, new AxisComparer(points, node._axis));
        int middle = start + count / 2;
        node._pivotIndex = indices[middle];
        node._pivot = points[node._pivotIndex];
        node._lr = new KDTree[2];
        if (middle > start)
        {
            node._lr[0] = Make(points, indices, start, middle - start, depth + 1);
        }
        if (start + count > middle + 1)
        {
            node._lr[1] = Make(points, indices, middle + 1, start + count - middle - 1, depth + 1);
        }
        return node;
    }

    public int FindNearest(Vector3 pt)
    {
        float bestSqr = float.MaxValue;
        int best = -1;
        Search(pt, ref bestSqr, ref best);
        return best;
    }

    void Search(Vector3 pt, ref float bestSqr, ref int best)
    {
        float sqr = (_pivot - pt).sqrMagnitude;
        if (sqr < bestSqr)
        {
            bestSqr = sqr;
            best = _pivotIndex;
        }
        float planeDist = Axis(pt, _axis) - Axis(_pivot, _axis);
        KDTree near = _lr[planeDist <= 0f ? 0 : 1];
        KDTree far = _lr[planeDist <= 0f ? 1 : 0];
        if (near != null)
        {
            near.Search(pt, ref bestSqr, ref best);
        }
        if (far != null && planeDist * planeDist < bestSqr)
        {
            far.Search(pt, ref bestSqr, ref best);
        }
    }

    static float Axis(Vector3 v, int axis)
    {
        return axis == 0 ? v.x : (axis == 1 ? v.y : v.z);
    }

    sealed class AxisComparer : System.Collections.Generic.IComparer<int>
    {
        readonly Vector3[] _points;
        readonly int _axis;

        internal AxisComparer(Vector3[] points, int axis)
        {
            _points = points;
            _axis = axis;
        }

        public int Compare(int a, int b)
        {
            return Axis(_points[a], _axis).CompareTo(Axis(_points[b], _axis));
        }
    }
}
