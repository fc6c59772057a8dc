/*
 * Calls RebuildGraph on the required PlayableDirector every time this component becomes enabled,
 * including its first activation.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Oblelin.Game.Cinematic
{
    /// <summary>
    /// 基于已有项目Cinematic
    /// 由于项目经常使用缩放, 会导致动画曲线被修改. 因此添加此脚本强制运行PlayableDirector.RebuildGraph
    /// </summary>
    [RequireComponent(typeof(PlayableDirector))]
    public class CinematicPreLoader : MonoBehaviour
    {
        private void OnEnable()
        {
            // 强制运行RebuildGraph
            GetComponent<PlayableDirector>().RebuildGraph();
        }
    }
}
