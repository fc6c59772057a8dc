/*
 * Resolves a guardian skill array through a two-level dictionary of functions, keyed first by
 * TypeData.Index and then by PropertyData.Index, each taking the processor and producing the
 * array.
 */
using System;
using Oblelin.Game.AI;
using UnityEngine;
using System.Collections.Generic;

namespace Engine.NGraph.Runtime.Generated
{
    public class NOblelinGameAIGuardianSkillEnumArrayPropertyParam : NPropertyGeneratedParam<Oblelin.Game.AI.GuardianSkillEnum[]>
    {
        public override Oblelin.Game.AI.GuardianSkillEnum[] GetValue(NProcessor processor)
        {
            // The outer key selects the type and the inner key selects the property; a key missing
            // from either dictionary makes the indexer throw KeyNotFoundException.
            return m_funcMap[TypeData.Index][PropertyData.Index](processor);
        }
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, Oblelin.Game.AI.GuardianSkillEnum[]>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, Oblelin.Game.AI.GuardianSkillEnum[]>>>(){};}}
