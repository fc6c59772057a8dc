/*
 * Serializable record holding only whether a destructible object is destroyed.
 */
using Oblelin.Game.Destructibles;
using System;
using Unity.Properties;
using UnityEngine;

namespace Oblelin.Game.Destructibles
{
    [Serializable]
    public struct DestructibleData
    {
        public bool Destroyed;
    }

}
