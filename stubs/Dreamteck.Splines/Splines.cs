// Stand-in for the Dreamteck.Splines library: a SplineComputer is a polyline of points kept in its own
// space, and a SplineFollower moves its transform along the computer's path at followSpeed units a second
// and raises onEndReached when it reaches the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dreamteck.Splines
{
    public struct SplinePoint
    {
        public Vector3 position;

        public SplinePoint(Vector3 position) { this.position = position; }
    }

    public class SplineResult
    {
        public double percent;
    }

    public class SplineComputer : MonoBehaviour
    {
        public enum Space
        {
            World,
            Local,
        }

        [SerializeField] SplinePoint[] points = new SplinePoint[0];

        public int pointCount { get { return points.Length; } }

        public void SetPoints(SplinePoint[] newPoints, Space space = Space.World)
        {
            points = new SplinePoint[newPoints.Length];
            for (int i = 0; i < newPoints.Length; i++)
                points[i].position = space == Space.World ? transform.InverseTransformPoint(newPoints[i].position) : newPoints[i].position;
        }

        public SplinePoint GetPoint(int index, Space space = Space.World)
        {
            return space == Space.World ? new SplinePoint(transform.TransformPoint(points[index].position)) : points[index];
        }

        /// <summary>World positions are worked out from the transform whenever they are read, so a moved or
        /// re-parented computer needs nothing more here.</summary>
        public void ResampleTransform()
        {
        }

        internal float Length
        {
            get
            {
                float length = 0f;
                for (int i = 1; i < points.Length; i++)
                    length += Vector3.Distance(GetPoint(i - 1).position, GetPoint(i).position);
                return length;
            }
        }

        /// <summary>The world position at a share of the path's length, and the path's direction there.</summary>
        internal Vector3 Evaluate(double percent, out Vector3 direction)
        {
            float target = (float)percent * Length;
            direction = Vector3.forward;
            for (int i = 1; i < points.Length; i++)
            {
                Vector3 a = GetPoint(i - 1).position, b = GetPoint(i).position;
                float segment = Vector3.Distance(a, b);
                direction = (b - a).normalized;
                if (target <= segment || i == points.Length - 1)
                    return Vector3.LerpUnclamped(a, b, segment > 0f ? Mathf.Clamp01(target / segment) : 0f);
                target -= segment;
            }
            return points.Length > 0 ? GetPoint(0).position : transform.position;
        }
    }

    public class SplineFollower : MonoBehaviour
    {
        public SplineComputer computer;
        public float followSpeed;
        public bool autoFollow = true;

        [NonSerialized] readonly List<SplineComputer> nextComputers = new List<SplineComputer>();

        public event Action onEndReached;

        public SplineResult result { get; } = new SplineResult();

        public double clampedPercent { get { return Math.Min(1.0, Math.Max(0.0, result.percent)); } }

        public void Restart(double startPosition = 0.0)
        {
            SetPercent(startPosition);
        }

        public void SetPercent(double percent, bool checkTriggers = false)
        {
            result.percent = percent;
            Apply();
        }

        /// <summary>The follower goes on to the added computer when it reaches the end of the current one.</summary>
        public void AddComputer(SplineComputer next)
        {
            nextComputers.Add(next);
        }

        void Update()
        {
            if (!autoFollow || computer == null)
                return;
            double before = result.percent;
            float length = computer.Length;
            if (length > 0f)
                result.percent = Math.Min(1.0, Math.Max(0.0, before + followSpeed * Time.deltaTime / length));
            Apply();
            if (followSpeed > 0f && before < 1.0 && result.percent >= 1.0)
            {
                if (nextComputers.Count > 0)
                {
                    computer = nextComputers[0];
                    nextComputers.RemoveAt(0);
                    Restart();
                }
                else if (onEndReached != null)
                {
                    onEndReached();
                }
            }
        }

        void Apply()
        {
            if (computer == null)
                return;
            transform.position = computer.Evaluate(result.percent, out Vector3 direction);
            transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
        }
    }
}
