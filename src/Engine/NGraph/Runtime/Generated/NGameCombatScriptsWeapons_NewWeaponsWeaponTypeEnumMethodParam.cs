/*
 * Produces a WeaponType by calling TestClassMethodE on a TestClass instance chosen at run time.
 * GetValue looks up a delegate in a two-level map, keyed first by TypeData.Index and then by
 * MethodData.Index, and passes it the processor and Params. The delegate casts Params to the
 * companion Parameters class below. That class's UsePropertyInstance flag decides whether the
 * instance comes from a nested graph parameter or from NTarget.
 */
using UnityEngine;
using Engine.NGraph.Runtime.Nodes.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;

namespace Engine.NGraph.Runtime.Generated
{
    [System.Serializable]
    public class EngineNGraphRuntimeNodesBaseTestClass_GameCombatScriptsWeapons_NewWeaponsWeaponType_TestClassMethodE_ : Parameters
    {
        [SerializeField] private NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> m_propertyInstance;

        protected override bool ShowUsePropertyInstance => true;
        /// <summary>
        /// ShowUsePropertyInstance is always true here, so this reduces to the base class's
        /// setting.
        /// </summary>
        public override bool UsePropertyInstance => ShowUsePropertyInstance && base.UsePropertyInstance;
        public NGeneratedParam<Engine.NGraph.Runtime.Nodes.Base.TestClass> PropertyInstance { get => m_propertyInstance; }
    }
    
    public class NGameCombatScriptsWeapons_NewWeaponsWeaponTypeEnumMethodParam : NMethodGeneratedParam<WeaponType>, IEnum
    {
        public override WeaponType GetValue(NProcessor processor)
        {
            // Both lookups use the Dictionary indexer, so an index pair with no entry throws
            // KeyNotFoundException instead of returning a default.
            return m_funcMap[TypeData.Index][MethodData.Index](processor, Params);
        }

        public int GetIntValue(NProcessor processor)
        {
            return (int)GetValue(processor);
        }

        #region Method Map

        private readonly System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, WeaponType>>> m_funcMap = new System.Collections.Generic.Dictionary<long, System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, WeaponType>>>
        {
            // Engine.NGraph.Runtime.Nodes.Base,TestClass
            {-6214576252810481538, new System.Collections.Generic.Dictionary<long, System.Func<NProcessor, Parameters, WeaponType>>
                {
                    // Game.Combat.Scripts.Weapons_New.Weapons,WeaponType TestClassMethodE()
                    {8511079740559303534, (p, pr) => 
                    {
                        // Throws InvalidCastException if Params is not the Parameters class
                        // generated for TestClassMethodE.
                        var param = (EngineNGraphRuntimeNodesBaseTestClass_GameCombatScriptsWeapons_NewWeaponsWeaponType_TestClassMethodE_)pr;
                        if (param.UsePropertyInstance)
                        {
                            // The nested parameter is evaluated again on every call, so the
                            // instance can change between evaluations.
                            return param.PropertyInstance.GetValue(p).TestClassMethodE();
                        }

                        // Without a property instance, the TestClass object is resolved from the
                        // processor through NTarget.
                        return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).TestClassMethodE();
                    }},
                    
                }
            },
        };

        #endregion
    }
}
