// Stand-in for BG Curve (BansheeGz.BGSpline): a curve of world points with positions by distance along straight segments.
using System.Collections.Generic;
using BansheeGz.BGSpline.Curve;
using UnityEngine;

namespace BansheeGz.BGSpline.Curve
{
    public class BGCurveBaseMath
    {
        public enum Field
        {
            Position
        }

        public readonly List<Vector3> Points = new List<Vector3>();

        /// <summary>
        /// useLocal is ignored and straight lines join the points. In BG Curve, useLocal gives
        /// local coordinates and positions follow the curve's shape.
        /// </summary>
        public Vector3 CalcByDistanceRatio(Field field, float distanceRatio, bool useLocal = false)
        {
            if (Points.Count == 0)
            {
                return Vector3.zero;
            }
            float total = 0;
            for (int i = 1; i < Points.Count; i++)
            {
                total += Vector3.Distance(Points[i - 1], Points[i]);
            }
            float left = Mathf.Clamp01(distanceRatio) * total;
            for (int i = 1; i < Points.Count; i++)
            {
                float length = Vector3.Distance(Points[i - 1], Points[i]);
                if (left <= length && length > 0)
                {
                    return Vector3.Lerp(Points[i - 1], Points[i], left / length);
                }
                left -= length;
            }
            return Points[Points.Count - 1];
        }
    }
}

namespace BansheeGz.BGSpline.Components
{
    public class BGCcMath : MonoBehaviour
    {
        public BGCurveBaseMath Math { get; } = new BGCurveBaseMath();
    }
}
