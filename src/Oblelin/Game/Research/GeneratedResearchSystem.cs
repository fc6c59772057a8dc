/*
 * Computes a science lab's research output and adds it as a pending research-point change on the
 * lab's own entity. The system runs only while a next-day singleton exists. Raw output is (quality
 * + bonus + default research) × (1 + multiplier), where bonus and multiplier are sums taken from
 * completed research. The energy supply rate, when present, then scales it, and after that the
 * employee happiness bonus. The value is rounded to an integer after each scaling.
 */
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;
using UnityEngine;

namespace Oblelin.Game.Research
{
    [UpdateInGroup(typeof(ResearchSystemGroup))]
    public partial class GeneratedResearchSystem : MainThreadSystemBase
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            RequireSingletonForUpdate<Phase.NextDayComponent>();
        }

        /// <summary>
        /// 获得供电状态下的研究产出
        /// </summary>
        /// <param name="quality"></param>
        /// <param name="building"></param>
        /// <returns></returns>
        public int GetGeneratedResearch(Entity building, int quality)
        {
            var orginPoints = GetGeneratedResearchWithoutSupplyRate(building, quality);
            // A building without a supply-rate component counts as fully supplied.
            float supplyRate = 1;
            if (EntityManager.HasComponent<Oblelin.Game.Energy.EnergySupplyRateComponent>(building))
            {
                supplyRate = EntityManager.GetComponentData<Oblelin.Game.Energy.EnergySupplyRateComponent>(building).Value;
            }
            // For example, 12 raw points at a supply rate of 0.5 round to 6.
            return Mathf.RoundToInt(orginPoints * supplyRate);
        }

        /// <summary>
        /// 获得不考虑供电状态的研究产出
        /// </summary>
        /// <param name="quality"></param>
        /// <param name="building"></param>
        /// <returns></returns>
        public int GetGeneratedResearchWithoutElectrity(Entity building, int quality)
        {
            var orginPoints = GetGeneratedResearchWithoutSupplyRate(building, quality);
            return Mathf.RoundToInt(orginPoints);
        }

        public int GetGeneratedResearch(Entity building)
        {
            var quality = EntityManager.GetComponentData<Oblelin.Game.BaseCamp.QualityComponent>(building).Value;
            float bonusPercent = HappinessUtils.GetHappinessBonusFromEmployees(building);
            // The value is rounded twice. If the supply-adjusted overload returns 10 and the
            // happiness bonus is 0.2, the result is 12.
            return Mathf.RoundToInt(GetGeneratedResearch(building, quality) * (1 + bonusPercent));
        }

        /// <summary>
        /// 获得固定科研点
        /// </summary>
        /// <returns></returns>
        private float GetResearchBonus()
        {
            return ResearchEffectGetter<ResearchBonusModifierComponent>.GetModifier();
        }

        /// <summary>
        /// 获得增长比例
        /// </summary>
        /// <returns></returns>
        private float GetResearchMultiplier()
        {
            return ResearchEffectGetter<ResearchMultiplierModifierComponent>.GetModifier();
        }

        private float GetGeneratedResearchWithoutSupplyRate(Entity building, int quality)
        {
            // Non-labs and entities without a quality give 0, which OnUpdate treats as no output.
            if (!EntityManager.HasComponent<ScienceLabComponent>(building) ||
            !EntityManager.HasComponent<Oblelin.Game.BaseCamp.QualityComponent>(building))
            {
                return 0;
            }
            var defaultResearch = EntityManager.GetComponentData<ScienceLabComponent>(building).DefaultResearch;
            var researchBonus = GetResearchBonus();
            var researchMultiplier = GetResearchMultiplier();
            // For example, quality 3, bonus 2, default 5 and multiplier 0.5 give (3 + 2 + 5) × 1.5
            // = 15.
            return (quality + researchBonus + defaultResearch) * (1 + researchMultiplier);
        }

        private void OnUpdate(Entity entity, ref DynamicBuffer<ChangeResearchPointsData> changeResearchBuffer)
        {
            var result = GetGeneratedResearch(entity);
            // A result of zero adds no entry, so the pending buffer is left unchanged.
            if (result == 0)
            {
                return;
            }
            changeResearchBuffer.Add(new ChangeResearchPointsData
            {
                Value = result
            });
        }
    }
}
