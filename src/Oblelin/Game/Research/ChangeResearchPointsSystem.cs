/*
 * For an entity that carries pending research-point changes and a research queue, this sums the
 * pending changes, clears them, and spends the total on the queued research projects in queue
 * order. OnUpdate drops the changes when the queue is empty, and otherwise calls
 * GetAccumulatedChange and then DistributeAccumulatedResearch. The distributor fills each project
 * up to its required points and passes any surplus on to the next project. It writes the progress
 * back and raises progress and state events for each project it visits.
 */
using Oblelin.Engine.Events;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Collections;
using Unity.Entities;

namespace Oblelin.Game.Research
{
    [UpdateInGroup(typeof(ResearchSystemGroup))]
    public partial class ChangeResearchPointsSystem : MainThreadSystemBase
    {
        /// <summary>
        /// 将累积的研究点分发给研究项目
        /// </summary>
        /// <param name="building">科学实验室实体</param>
        /// <param name="amount">累积研究点</param>
        /// <param name="queuedResearchBuffer">排队研究Buffer</param>
        private void DistributeAccumulatedResearch(Entity building, int amount, ref DynamicBuffer<QueuedResearch> queuedResearchBuffer)
        {
            // The loop reads research entities from a temporary copy of the queue, and the using
            // block disposes the copy.
            using (var queuedResearches = queuedResearchBuffer.ToNativeArray(Allocator.TempJob))
            {
                for (int i = 0; i < queuedResearches.Length; i++)
                {
                    var researchEntity = queuedResearches[i].Value;
                    var researchConfig = ECS.GetConfig<ResearchConfig>(researchEntity);
                    var progressComponent = EntityManager.GetComponentData<ResearchProgressComponent>(researchEntity);

                    // 增加研究项目的进度
                    // 如果达到最大则减少amount，否则设置为0

                    if (progressComponent.Current + amount < progressComponent.Required)
                    {
                        progressComponent.Current += amount;
                        amount = 0;
                    }
                    else
                    {
                        // This caps the project at its requirement and keeps the overflow. With
                        // Current 80, Required 100 and amount 50, dif is 20, Current becomes 100,
                        // and 30 carries to the next project. A project that is already complete
                        // gives dif 0 and passes the full amount on.
                        var dif = progressComponent.Required - progressComponent.Current;
                        progressComponent.Current = progressComponent.Required;
                        amount -= dif;
                    }

                    EntityManager.SetComponentData(researchEntity, progressComponent);

                    // 发送研究项目进度发生变化的消息
                    EventBus.Dispatch(ResearchEvents.ON_RESEARCH_PROGRESS_CHANGED, (researchConfig, progressComponent.Current));
                    // Both events fire for every project visited, including a project that was
                    // already complete.
                    EventBus.Broadcast(ResearchEvents.ON_RESEARCH_STATE_CHANGED, researchConfig);
                    // Later projects are neither read nor notified once the amount reaches zero.
                    // If points remain after the last project, they are not stored anywhere.
                    if (amount == 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 计算
        /// </summary>
        /// <returns>累积的研究点</returns>
        private int GetAccumulatedChange(ref DynamicBuffer<ChangeResearchPointsData> buffer)
        {
            // Every pending entry is added, so entries of 5, -2 and 10 give 13.
            int delta = 0;
            for (var i = 0; i < buffer.Length; i++)
            {
                delta += buffer[i].Value;
            }
            return delta;
        }

        private void OnUpdate(Entity entity, ref DynamicBuffer<ChangeResearchPointsData> changeResearchPointsBuffer, ref DynamicBuffer<QueuedResearch> queuedResearchBuffer)
        {
            // With nothing queued, the pending points are discarded, not kept for later.
            if (queuedResearchBuffer.Length == 0)
            {
                changeResearchPointsBuffer.Clear();
                return;
            }

            // 计算累积值
            var amount = GetAccumulatedChange(ref changeResearchPointsBuffer);
            // 清空请求改变研究点的buffer
            changeResearchPointsBuffer.Clear();

            // 如果累积的值为0则直接返回
            if (amount == 0)
            {
                return;
            }

            // 进行研究点分发
            DistributeAccumulatedResearch(entity, amount, ref queuedResearchBuffer);
        }
    }
}
