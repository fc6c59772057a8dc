/*
 * Animator helpers marked NSubject and NMethod, so NTypeDataCache lists them as subject methods.
 * Both return bool, which fits the return types GetMethods accepts.
 */
using UnityEngine;

namespace Engine.NGraph.Runtime.Utils
{
    [NSubject]
    public static class NAnimatorUtils
    {
        [NMethod]
        public static bool GetBoolean(Animator animator, NBooleanAnimParam animParam)
        {
            return animator.GetBool(animParam.ParamHash);
        }

        /// <summary>
        /// Steps the float toward target by speed * Time.deltaTime. Within 0.0001, it snaps to
        /// target and returns false. Example: current 0, target 1, speed 2, deltaTime 0.016 gives
        /// 0.032 and returns true.
        /// </summary>
        [NMethod]
        public static bool MoveTowards(Animator animator, NFloatAnimParam animParam, float target, float speed)
        {
            bool Check(float current, float b) { return Mathf.Abs(b - current) >= 0.0001f; }
            
            var value = Mathf.MoveTowards(animator.GetFloat(animParam.ParamHash), target, speed * Time.deltaTime);

            if (!Check(value, target))
            {
                animator.SetFloat(animParam.ParamHash, target);
                return false;
            }
            
            animator.SetFloat(animParam.ParamHash, value);
            return true;
        }
    }
}
