using UnityEngine;

namespace Oblelin.Engine
{
    public static class Vector3Extensions
    {
        /// <summary>
        /// 取向量的xz部分(2d)
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        public static Vector2 ToVector2XZ( this Vector3 vec)
        {
            return new Vector2(vec.x, vec.z);
        }
        
        /// <summary>
        /// 设置向量的x，z并清空y
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        public static Vector3 ToVector3XZ( this Vector2 vec)
        {
            return new Vector3(vec.x, 0f, vec.y);
        }

        /// <summary>
        /// 设置向量的z,x并清空y
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        public static Vector3 ToVector3ZX( this Vector2 vec)
        {
            // The 2D components are swapped: vec.x goes to z and vec.y goes to x.
            return new Vector3(vec.y, 0f, vec.x);
        }

        /// <summary>
        /// 设置向量的xz
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        public static Vector3 XZ( this Vector3 vec)
        {
            // vec is a struct copy, so the caller's vector is not changed.
            vec.y = 0;
            return vec;
        }
    }
}
