/*
 * Managed component shared by the cleanup state and the selection system. It holds the drag start
 * and end cells, the rect built from them and the resource nodes inside. Clone copies the value
 * fields and puts the same entities in a new list, so changing the clone's list leaves the
 * original unchanged.
 */
using System;
using System.Collections.Generic;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Oblelin.Game.BaseCamp.BasePlanning;

namespace Game.BaseCamp.BasePlanning.Scripts.ResourceCleanup
{
    public class CleanupStateComponent : IComponentData, ICloneable
    {
        public int2 SnappedGridPositionStart { get; set; }
        public int2 SnappedGridPositionEnd { get; set; }
        public RectInt SelectedRect { get; set; }

        public List<Entity> SelectedResourceNodes
        {
            get => m_selectedResourceNodes;
            set => m_selectedResourceNodes = value;
        }
        
        /// <summary>
        /// Starts as an empty list, but the setter can replace it; the selection system assigns its
        /// own list each update.
        /// </summary>
        private List<Entity> m_selectedResourceNodes = new List<Entity>();
        
        public object Clone()
        {
            return new CleanupStateComponent
            {
                SnappedGridPositionStart = this.SnappedGridPositionStart,
                SnappedGridPositionEnd = this.SnappedGridPositionEnd,
                SelectedRect = this.SelectedRect,
                m_selectedResourceNodes = new List<Entity>(this.m_selectedResourceNodes)
            };
        }
    }
}
