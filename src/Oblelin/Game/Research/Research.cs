/*
 * Serializable research layout: each research config is placed at a grid position, and elements
 * are grouped in arrays.
 */
using System;
using Unity.Entities;
using UnityEngine;
using Sirenix.OdinInspector;
using Oblelin.Engine.Database;

namespace Oblelin.Game.Research
{
    [Serializable]
    public struct ResearchElement
    {
        public ResearchConfig Research;
        public Vector2Int Position;
    }

    [Serializable]
    public struct ResearchGroup
    {
        public ResearchElement[] Elements;
    }
}
