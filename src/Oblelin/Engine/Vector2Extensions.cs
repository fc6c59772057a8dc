/*
 * Treats a Vector2 as pitch x and yaw y in degrees to build rotations and directions on the unit
 * sphere, and rotates vectors in the XZ plane.
 */
using UnityEngine;

namespace Oblelin.Engine
{
    public static class Vector2Extensions
    {
        /// <summary>
        /// 将二维直角坐标转为三维球面坐标
        /// </summary>
        /// <param name="vector">origin：(0,1,0)</param>
        /// <returns></returns>
        public static Vector3 ToSphericVector(this Vector2 vector)
        {
            // (0,0) gives (0,1,0), and (90,0) tips up forward to (0,0,1).
            return Quaternion.Euler(vector.x, vector.y, 0f) * Vector3.up;
        }

        public static Quaternion ToShericRotation(this Vector2 vector)
        {
            return Quaternion.Euler(vector.x, vector.y, 0f);
        }

        public static float SphericDistance(Vector2 A, Vector2 B)
        {
            // The angle in degrees between the two directions, from 0 to 180.
            return Vector3.Angle(A.ToSphericVector(), B.ToSphericVector());
        }

        /// <summary>
        /// Rotate的第二个参数输入的是角度（degrees）
        /// 返回结果，第一位为x轴坐标，第二位为y轴坐标
        /// </summary>
        /// <param name="v"></param>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static Vector2 Rotate(this Vector2 v, float degrees)
        {
            // The vector is laid into XZ and turned about Y, which Unity applies clockwise as seen
            // from above: (1,0) rotated by 90 gives (0,-1).
            Vector3 rotateAfterv = Quaternion.Euler(0, degrees, 0) * new Vector3(v.x,0,v.y) ;
            return new Vector2(rotateAfterv.x,rotateAfterv.z);
        }

        /// <summary>
        /// 用int向上取整需要用到两个函数，减少了一个Mathf函数调用
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Vector2Int CeilToInt(this Vector2 value)
        {
            // Each component rounds up on its own: (1.2,-1.8) gives (2,-1).
            return new Vector2Int(Mathf.CeilToInt(value.x), Mathf.CeilToInt(value.y));
        }
    }
}
