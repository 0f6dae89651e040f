/*
 * Static Bezier helpers. They evaluate cubic and quadratic curves at a normalized time and give a
 * rough cubic length from straight-line distances. Path calls the cubic form once per section.
 */
using UnityEngine;

namespace lanlaTro 
{
    /// <summary>
    /// Bezier curve helpers based on the general formulas.
    /// </summary>
    public class BezierCurve
    {
        private const float SectionSize = 20f;  

        /// <summary>
        /// Cubic bezier curve (two extra points act as handles), based on the Bernstein polynomial:
        /// B(t) = (1-t)³P0 + 3(1-t)²(t)P1 + 3(1-t)(t)²P2 + (t)³P3
        /// </summary>
        /// <param name="start">Start of the cubic curve</param>
        /// <param name="p2">Handle of the start point</param>
        /// <param name="p3">Handle of the end point</param>
        /// <param name="end">End of the cubic curve</param>
        /// <param name="time">Normalized time [0~1]</param>
        /// <returns>Position on the curve</returns>
        public static Vector3 CubicBezierCurve(Vector3 start, Vector3 p2, Vector3 p3, Vector3 end, float time) {
            // Trace at time 0.5: t is 0.5 and the weights are 0.125, 0.375, 0.375 and 0.125. They
            // sum to 1, so the point is a weighted average of the four control points.
            float t = 1 - time;
            return Mathf.Pow(t, 3) * start +
                    3*Mathf.Pow(t, 2)*time*p2 +
                    3*t*Mathf.Pow(time, 2)*p3 +
                    Mathf.Pow(time, 3)*end;
        }

        /// <summary>
        /// Approximates the length of the curve from the chord and the handle distances.
        /// This is not exact, but overestimation is ok.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="p2"></param>
        /// <param name="p3"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        public static float LengthOfCubicBezierCurve(Vector3 start, Vector3 p2, Vector3 p3, Vector3 end) {
            return LengthOfCubicBezierCurve(start, p2, p3, end, 0, 1);
        }
        /// <summary>
        /// Half the sum of four straight distances: the chord between the two sampled points, both
        /// handle lengths and the end-to-end chord. Only the first of these uses startTime and
        /// endTime. Example: start (0,0,0), end (10,0,0) and handles (0,2,0) and (10,2,0) over 0 to
        /// 1 give (10+2+2+10)/2 = 12.
        /// </summary>
        public static float LengthOfCubicBezierCurve(Vector3 start, Vector3 p2, Vector3 p3, Vector3 end, float startTime, float endTime) {
            float length = 0;
            // get two possible end
            Vector3 _start = CubicBezierCurve(start, p2, p3, end, startTime);
            Vector3 _end = CubicBezierCurve(start, p2, p3, end, endTime);
            float length1 = (_end - _start).magnitude;
            float length2 = (p2 - start).magnitude;
            float length3 = (p3 - end).magnitude;
            float length4 = (end - start).magnitude;
            length = length1 + length2 + length3 + length4;
            return length / 2;
        }

        /// <summary>
        /// Quadratic bezier curve, useful if there is only 1 middle point.
        /// </summary>
        /// <param name="start">Start Node of the Line</param>
        /// <param name="midpoint">Middle Node of the Line</param>
        /// <param name="end">Final Node of the Line</param>
        /// <param name="time">Normalized Time [0~1]</param>
        /// <returns>Approximately Accurate Position Vector</returns>
        public static Vector3 QuadraticBezierCurve(Vector3 start, Vector3 midpoint, Vector3 end, float time) {
            // At time 0.5 the weights are 0.25, 0.5 and 0.25. The point lies halfway between the
            // midpoint and the average of the ends, not on the midpoint.
            float t = 1 - time;
            return Mathf.Pow(t, 2) * start + 2 * t * time * midpoint + (time*time) * end;
        }

        public static void DrawQuadraticBeizerCurve(Vector3 start, Vector3 midpoint, Vector3 end, Color input) {
        }
    }
}
