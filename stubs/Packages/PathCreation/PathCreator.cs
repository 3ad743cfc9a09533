// Stand-in for the Bezier Path Creator package (PathCreation): a PathCreator's path runs straight through
// its points, in world space. The points are scene content, given by the host (PackageHost.SetPath).
using UnityEngine;

namespace PathCreation
{
    public class PathCreator : MonoBehaviour
    {
        [SerializeField] internal VertexPath vertexPath;

        public VertexPath path => vertexPath;
    }

    public class VertexPath
    {
        readonly Vector3[] points;
        readonly float[] distances;
        readonly float length;

        internal VertexPath(Vector3[] points)
        {
            this.points = points;
            distances = new float[points.Length];
            for (int i = 1; i < points.Length; i++) distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            length = points.Length > 0 ? distances[points.Length - 1] : 0f;
        }

        public Vector3 GetPointAtDistance(float dst)
        {
            int i = Segment(ref dst);
            if (i < 0) return points[0];
            float span = distances[i + 1] - distances[i];
            return Vector3.Lerp(points[i], points[i + 1], (dst - distances[i]) / span);
        }

        public Quaternion GetRotationAtDistance(float dst)
        {
            int i = Segment(ref dst);
            return i < 0 ? Quaternion.identity : Quaternion.LookRotation(points[i + 1] - points[i]);
        }

        // Distances wrap round the path (the package's default end-of-path instruction, Loop); returns the
        // segment that holds the distance, or -1 if the path has no length.
        int Segment(ref float dst)
        {
            if (length <= 0f) return -1;
            dst = (dst % length + length) % length;
            int i = 0;
            while (i < points.Length - 2 && distances[i + 1] <= dst) i++;
            while (distances[i + 1] <= distances[i]) i--;
            return i;
        }
    }
}

namespace PathCreation.Examples { internal static class NamespaceMarker { } }
