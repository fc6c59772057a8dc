/*
 * Copies an entity's dynamic buffer into a list and back. StoreBuffer replaces the list with a new
 * one holding the buffer's elements in order. RestoreBuffer clears the buffer before appending the
 * list's elements, so a round trip reproduces the same contents.
 */
using System.Collections.Generic;
using Oblelin.Engine.GeneralECS.Common;
using Unity.Entities;

namespace Oblelin.Game.SaveLoad
{
    internal static class EntityExtensions
    {
        public static void StoreBuffer<T>(this Entity entity, ref List<T> output)
            where T : struct, IBufferElementData
        {
            var buffer = ECS.GetDynamicBuffer<T>(entity);
            output = new List<T>(buffer.Length);
            for (var i = 0; i < buffer.Length; i++) output.Add(buffer[i]);
        }

        public static void RestoreBuffer<T>(this Entity entity, List<T> input) where T : struct, IBufferElementData
        {
            var buffer = ECS.GetDynamicBuffer<T>(entity);
            buffer.Clear();
            for (var i = 0; i < input.Count; i++) buffer.Add(input[i]);
        }
    }
}
