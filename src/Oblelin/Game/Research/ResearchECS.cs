/*
 * ECS research data: a link to a research facility entity, facility default research and queue
 * size, a buffer of queued research entities, and a buffer of pending research point changes.
 */
using Unity.Entities;
using Oblelin.Engine.Utilities;
using UnityEngine;
using Oblelin.Engine.GeneralECS.Common;

namespace Oblelin.Game.Research
{
    public struct ResearchFacilityComponent : IComponentData
    {
        public Entity Value;
    }

    /// <summary>
    /// Used by Research Facility entities for initialization.
    /// </summary>
    public struct ScienceLabComponent : IConfigComponentData
    {
        public int DefaultResearch;
        public int DefaultQueueSize;
    }

    public struct QueuedResearch : IBufferElementData
    {
        public Entity Value;
    }

    public struct ChangeResearchPointsData : IBufferElementData
    {
        public int Value;
    }
}
