// Replacement for the iTween plug-in: only PointOnPath.
using UnityEngine;

public class iTween
{
    /// <summary>A point on a Catmull-Rom curve through the points: 0 at the first, 1 at the last
    /// (evenly by segment); one point gives that point.</summary>
    public static Vector3 PointOnPath(Vector3[] path, float percent)
    {
        if (path.Length == 1) return path[0];
        int n = path.Length - 1;
        float t = Mathf.Clamp01(percent) * n;
        int i = Mathf.Min((int)Mathf.Floor(t), n - 1);
        float u = t - i;
        Vector3 p1 = path[i], p2 = path[i + 1];
        Vector3 p0 = i > 0 ? path[i - 1] : p1 + (p1 - p2), p3 = i + 2 <= n ? path[i + 2] : p2 + (p2 - p1);
        return 0.5f * ((2 * p1) + (-p0 + p2) * u + (2 * p0 - 5 * p1 + 4 * p2 - p3) * (u * u) + (-p0 + 3 * p1 - 3 * p2 + p3) * (u * u * u));
    }
}
