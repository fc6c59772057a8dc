/*
 * Rebuilds the NavMeshSurface asynchronously after building, add-on, foundation, deconstruction
 * and relocation events. The listeners only raise a flag. A coroutine checks the flag at the end
 * of each frame, so many events in one frame cause a single rebuild. The static IsBusy flag is
 * true while a build runs.
 */
using System;
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Building;
using Oblelin.Game.BaseCamp.BasePlanning.BuildingAddOn;
using Oblelin.Game.BaseCamp.BasePlanning.Deconstruction;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Relocate;
using Unity.AI.Navigation;
using Unity.Entities;
using UnityEngine;

[RequireComponent(typeof(NavMeshSurface))]
public class NavMeshUpdater : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every NavMeshUpdater, and any one of them building sets it.
    /// </summary>
    public static bool IsBusy { get; private set; }

    private NavMeshSurface m_surface;
    private bool m_needsRebuild;

    #region Unity Event Functions

    private void OnEnable()
    {
        m_surface = GetComponent<NavMeshSurface>();

        EventBus.AddListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
        EventBus.AddListener(DeconstructionEvents.DECONSTRUCTION_DONE, OnDeconstruction);
        EventBus.AddListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationInstantiated);
        EventBus.AddListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED, OnAddOnInstantiated);
        EventBus.AddListener<(Entity, RectInt)>(RelocateBuildingEvent.UPDATE_NAV_MESH, OnRelocateBuildingEnd);

        // The coroutine loops until stopped and polls m_needsRebuild once per frame.
        StartCoroutine(NavMeshUpdate());
    }

    private void OnDisable()
    {
        EventBus.RemoveListener<BuildingController>(BuildingEvents.BUILDING_INSTANTIATED, OnBuildingInstantiated);
        EventBus.RemoveListener(DeconstructionEvents.DECONSTRUCTION_DONE, OnDeconstruction);
        EventBus.RemoveListener<Rect>(FoundationEvents.FOUNDATION_MODIFIED, OnFoundationInstantiated);
        EventBus.RemoveListener<BuildingAddOnController>(BuildingEvents.ADDON_INSTANTIATED, OnAddOnInstantiated);
        EventBus.RemoveListener<(Entity, RectInt)>(RelocateBuildingEvent.UPDATE_NAV_MESH, OnRelocateBuildingEnd);
    }

    #endregion

    private void OnRebuildRequest()
    {
        m_needsRebuild = true;
    }

    private void OnFoundationInstantiated(Rect rect)
    {
        OnRebuildRequest();
    }

    private void OnBuildingInstantiated(BuildingController controller)
    {
        OnRebuildRequest();
    }

    private void OnDeconstruction()
    {
        OnRebuildRequest();
    }

    private void OnAddOnInstantiated(BuildingAddOnController controller)
    {
        OnRebuildRequest();
    }

    private void OnRelocateBuildingEnd((Entity, RectInt) a)
    {
        OnRebuildRequest();
    }


    private IEnumerator NavMeshUpdate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();

            if (m_needsRebuild)
            {
                // Cleared before the build starts, so a request that arrives during the build sets
                // it again and causes one more rebuild afterward.
                m_needsRebuild = false;

                IsBusy = true;

                // Waits for the async build to finish and hands any exception to
                // OnNavMeshUpdateFinish.
                yield return CoroutineUtils.RunCoroutineIterator(m_surface.BuildNavMeshAsync(), OnNavMeshUpdateFinish);
            
                IsBusy = false;
            }
        }
    }

    /// <summary>
    /// A null exception means the build succeeded. Anything else is logged, and the loop keeps
    /// running.
    /// </summary>
    private void OnNavMeshUpdateFinish(Exception exception)
    {
        if (exception == null)
        {
            return;
        }
        
        Debug.LogException(exception);
    }
}
