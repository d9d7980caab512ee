// Stand-in for DOTween: the shape of a path tween, a Catmull-Rom curve through its waypoints, walked at an even speed.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public sealed class PathOptions
    {
        private const int SamplesPerSegment = 16;

        // Waypoint 0 is where the tween starts; the others are the path the caller gave.
        private readonly Vector3[] points;
        // Curve length from the start to each sample point, SamplesPerSegment samples per segment.
        private readonly float[] sampleLengths;
        private readonly float totalLength;

        internal PathOptions(Vector3 start, Vector3[] waypoints)
        {
            int count = waypoints == null ? 0 : waypoints.Length;
            points = new Vector3[count + 1];
            points[0] = start;
            for (int i = 0; i < count; i++)
            {
                points[i + 1] = waypoints[i];
            }
            int segments = points.Length - 1;
            sampleLengths = new float[segments * SamplesPerSegment + 1];
            Vector3 previous = points[0];
            float length = 0f;
            for (int s = 1; s < sampleLengths.Length; s++)
            {
                int segment = (s - 1) / SamplesPerSegment;
                float t = (float)(s - segment * SamplesPerSegment) / SamplesPerSegment;
                Vector3 point = PointOnSegment(segment, t);
                length += Vector3.Distance(previous, point);
                sampleLengths[s] = length;
                previous = point;
            }
            totalLength = length;
        }

        internal int WaypointCount
        {
            get { return points.Length; }
        }

        // The position at a share (0 to 1) of the path's length.
        internal Vector3 Evaluate(float progress)
        {
            if (points.Length == 1 || totalLength <= 0f)
            {
                return progress <= 0f ? points[0] : points[points.Length - 1];
            }
            if (progress <= 0f)
            {
                return points[0];
            }
            if (progress >= 1f)
            {
                return points[points.Length - 1];
            }
            float distance = progress * totalLength;
            int index = Array.BinarySearch(sampleLengths, distance);
            if (index < 0)
            {
                index = ~index;
            }
            if (index <= 0)
            {
                return points[0];
            }
            float before = sampleLengths[index - 1];
            float after = sampleLengths[index];
            float within = after > before ? (distance - before) / (after - before) : 0f;
            float sample = index - 1 + within;
            int segment = Math.Min((int)(sample / SamplesPerSegment), points.Length - 2);
            float t = (sample - segment * SamplesPerSegment) / SamplesPerSegment;
            return PointOnSegment(segment, t);
        }

        // The last waypoint reached at a share of the path's length.
        internal int WaypointReached(float progress)
        {
            if (progress >= 1f || points.Length == 1)
            {
                return points.Length - 1;
            }
            float distance = Math.Max(0f, progress) * totalLength;
            int reached = 0;
            for (int i = 1; i < points.Length; i++)
            {
                if (sampleLengths[i * SamplesPerSegment] <= distance)
                {
                    reached = i;
                }
            }
            return reached;
        }

        // Catmull-Rom between points[segment] and points[segment + 1]; the end points stand in for missing neighbours.
        private Vector3 PointOnSegment(int segment, float t)
        {
            Vector3 p0 = points[Math.Max(segment - 1, 0)];
            Vector3 p1 = points[segment];
            Vector3 p2 = points[segment + 1];
            Vector3 p3 = points[Math.Min(segment + 2, points.Length - 1)];
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * ((2f * p1) + (-p0 + p2) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (-p0 + 3f * p1 - 3f * p2 + p3) * t3);
        }
    }
}
