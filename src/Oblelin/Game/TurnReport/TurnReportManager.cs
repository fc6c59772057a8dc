/*
 * Owns a fixed set of report systems that each record one kind of daily data, and routes save,
 * load and queries to them by data type. Initialize creates the seven systems and subscribes to
 * AFTER_NEXT_DAY, after which Next is called on every provider each day. Clear disposes the
 * providers and unsubscribes. Save and Load map each system to one field of TurnReportData, and
 * queries find the provider through typeof(TData).
 */
using System;
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Phase;

namespace Oblelin.Game.TurnReport
{
    [SingletonHasGameData]
    public class TurnReportManager : Singleton<TurnReportManager>
    {
        /// <summary>
        /// Set by Initialize and reset by Clear, so repeated Initialize calls create no duplicate
        /// systems or listeners.
        /// </summary>
        private bool m_registered;
        private List<IReportProvider> m_providers = new List<IReportProvider>();
        /// <summary>
        /// Keyed by each provider's DataType. Lookups use typeof(TData), so they only succeed when
        /// DataType matches the provider's data type.
        /// </summary>
        private Dictionary<Type, IReportProvider> m_typeToProviders = new Dictionary<Type, IReportProvider>();

        public TurnReportManager()
        {
            Initialize();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Clear();
        }

        public void Initialize()
        {
            if (m_registered)
            {
                return;
            }

            // A system whose Initialize throws is logged and left out. Its field then saves as
            // null, and Load skips it.
            AddSystem<EmployeeReportSystem>();
            AddSystem<EnergyReportSystem>();
            AddSystem<IncomeReportSystem>();
            AddSystem<LevelReportSystem>();
            AddSystem<ProductionReportSystem>();
            AddSystem<VisitorReportSystem>();
            AddSystem<ResearchReportSystem>();

            // Removed again in Clear, so Initialize after Clear re-subscribes only once.
            EventBus.AddListener(PhaseEvents.AFTER_NEXT_DAY, AfterNextDay);

            m_registered = true;
        }

        public void Clear()
        {
            foreach (IReportProvider system in m_providers)
            {
                system.Dispose();
            }

            m_providers.Clear();
            m_typeToProviders.Clear();

            EventBus.RemoveListener(PhaseEvents.AFTER_NEXT_DAY, AfterNextDay);

            m_registered = false;
        }

        public TurnReportData Save()
        {
            var data = new TurnReportData()
            {
                EmployeeData = GetSaveData<EmployeeReportSystem, TurnReportEmployeeData>(),
                EnergyData = GetSaveData<EnergyReportSystem, TurnReportEnergyData>(),
                IncomeData = GetSaveData<IncomeReportSystem, TurnReportIncomeData>(),
                LevelData = GetSaveData<LevelReportSystem, TurnReportLevelData>(),
                ProductionData = GetSaveData<ProductionReportSystem, TurnReportProductionData>(),
                VisitorData = GetSaveData<VisitorReportSystem, TurnReportVisitorData>(),
                ResearchData = GetSaveData<ResearchReportSystem, TurnReportResearchData>(),
            };

            return data;
        }

        public void Load(TurnReportData data)
        {
            LoadData<EmployeeReportSystem, TurnReportEmployeeData>(data.EmployeeData);
            LoadData<EnergyReportSystem, TurnReportEnergyData>(data.EnergyData);
            LoadData<IncomeReportSystem, TurnReportIncomeData>(data.IncomeData);
            LoadData<LevelReportSystem, TurnReportLevelData>(data.LevelData);
            LoadData<ProductionReportSystem, TurnReportProductionData>(data.ProductionData);
            LoadData<VisitorReportSystem, TurnReportVisitorData>(data.VisitorData);
            LoadData<ResearchReportSystem, TurnReportResearchData>(data.ResearchData);
        }

        /// <summary>
        /// Returns false when no provider handles TData. Otherwise it returns TryGetPrevious's
        /// result, with offset passed straight through.
        /// </summary>
        public bool TryGetData<TData>(out TData data, uint offset = 1)
        {
            if (m_typeToProviders.TryGetValue(typeof(TData), out IReportProvider system) &&
                system is ReportProvider<TData> reportProviderData)
            {
                return reportProviderData.TryGetPrevious(out data, offset);
            }

            data = default;
            return false;
        }

        /// <summary>
        /// Unlike TryGetData, this returns true whenever a provider exists, and substitutes
        /// GetDefaultData when TryGetPrevious fails.
        /// </summary>
        public bool TryGetDataOrDefault<TData>(out TData data, uint offset)
        {
            if (m_typeToProviders.TryGetValue(typeof(TData), out IReportProvider system) &&
                system is ReportProvider<TData> reportProviderData)
            {
                if (!reportProviderData.TryGetPrevious(out data, offset))
                {
                    data = reportProviderData.GetDefaultData();
                }

                return true;
            }

            data = default;
            return false;
        }

        private List<TData> GetSaveData<TSystem, TData>() where TSystem : ReportProvider<TData>
        {
            if (m_typeToProviders.TryGetValue(typeof(TData), out IReportProvider system))
            {
                // The cast throws InvalidCastException if the provider registered for TData is not
                // a TSystem.
                return ((TSystem)system).Save();
            }

            return null;
        }

        private void LoadData<TSystem, TData>(List<TData> saveData) where TSystem : ReportProvider<TData>
        {
            if (m_typeToProviders.TryGetValue(typeof(TData), out IReportProvider system))
            {
                ((TSystem)system).Load(saveData);
            }
        }

        private void AddSystem<TSystem>() where TSystem : IReportProvider, new()
        {
            var system = new TSystem();

            try
            {
                system.Initialize();

                // The list add comes before the map add, so a provider whose DataType is already
                // mapped stays in m_providers and still gets Next and Dispose, but can't be
                // queried.
                m_providers.Add(system);
                m_typeToProviders.Add(system.DataType, system);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        private void AfterNextDay()
        {
            foreach (IReportProvider system in m_providers)
            {
                // Each provider is guarded on its own, so one failure is logged and the remaining
                // providers still advance.
                try
                {
                    system.Next();
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogException(ex);
                }
            }
        }
    }
}
