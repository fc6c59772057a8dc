/*
 * Supplies typed values to graph nodes in two ways: const params return a value that Unity
 * serialized into their field, and property params read a member of an object through a delegate
 * table keyed first by TypeData.Index and then by PropertyData.Index. Each property delegate
 * receives the NProcessor. It either reads an instance obtained from NTarget.Get<T>(p) or reads a
 * static member and ignores p. The Compile region holds serializable Parameters classes, one per
 * target method name, each holding the param that yields the target instance plus a param for each
 * argument. Those classes only store and expose their params; none of them invokes anything.
 */
namespace Engine.NGraph.Runtime.Generated {
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    
    #region Managers
    
    /// <summary>
    /// Reads an int member whose owning type and member are selected by the TypeData and
    /// PropertyData indexes held by the base class.
    /// </summary>
    public class NSystemInt32PropertyParam : NPropertyGeneratedParam<int> {
        
        public override int GetValue (NProcessor processor) {
            // The delegate is chosen by two dictionary indexers: the outer one by TypeData.Index,
            // the inner one by PropertyData.Index. A pair absent from the table throws
            // KeyNotFoundException rather than yielding a default. For example, type key
            // 7073498378079309126 with property key -4631595529835727758 runs the lambda that
            // reads PublicTestStructIntPrpt from NTarget.Get<TestStruct1>(p).
            return m_funcMap[TypeData.Index][PropertyData.Index].Invoke(processor);
        }
        
        /// <summary>
        /// The table is built once per instance at construction, and readonly fixes only the
        /// reference. It has two type keys with four int members each. Under each type, two lambdas
        /// read instance members through NTarget.Get and two read static members, and the static
        /// ones never touch the processor argument.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, int>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, int>>>(){{ 7073498378079309126L, new Dictionary<long, Func<NProcessor, int>>(){{ -8245228835843271292L, new Func<NProcessor, int>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).PrivateTestStructIntPrpt; })}, { -4631595529835727758L, new Func<NProcessor, int>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestStruct1>(p).PublicTestStructIntPrpt; })}, { 8609048990861069859L, new Func<NProcessor, int>((NProcessor p) => { return Engine.NGraph.Runtime.Nodes.Base.TestStruct1.SPrivateTestStructIntPrpt; })}, { -5610826670727675450L, new Func<NProcessor, int>((NProcessor p) => { return Engine.NGraph.Runtime.Nodes.Base.TestStruct1.SPublicTestStructIntPrpt; })}}}, { -6214576252810481538L, new Dictionary<long, Func<NProcessor, int>>(){{ 5552359835730066501L, new Func<NProcessor, int>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).PrivateTestClassIntPrpt; })}, { 8260910702798344289L, new Func<NProcessor, int>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestClass>(p).PublicTestClassIntPrpt; })}, { -5422032920873488032L, new Func<NProcessor, int>((NProcessor p) => { return Engine.NGraph.Runtime.Nodes.Base.TestClass.SPrivateTestClassIntPrpt; })}, { 7406304841089387619L, new Func<NProcessor, int>((NProcessor p) => { return Engine.NGraph.Runtime.Nodes.Base.TestClass.SPublicTestClassIntPrpt; })}}}};
    }
    
    /// <summary>
    /// Returns a fixed long chosen in serialized data; the processor plays no part in the result.
    /// </summary>
    public class NSystemInt64ConstParam : NConstGeneratedParam<long> {
    
        /// <summary>
        /// Written only by Unity's serializer; holds 0 if no value was ever stored.
        /// </summary>
        [SerializeField] private Int64 m_value;

        public override Int64 GetValue (NProcessor processor) {
            // Every call returns the same stored value, whatever the graph state.
            return m_value;
        }
    }
    
    /// <summary>
    /// Hands back the stored object reference as is, with no type check or conversion.
    /// </summary>
    public class NSystemObjectConstParam : NConstGeneratedParam<object> {
    
        [SerializeField] private System.Object m_value;

        public override System.Object GetValue (NProcessor processor) {
            return m_value;
        }
    }
    
    /// <summary>
    /// Float counterpart of the const params above; the result depends only on the serialized
    /// field.
    /// </summary>
    public class NSystemSingleConstParam : NConstGeneratedParam<float> {
    
        /// <summary>
        /// Holds 0f when no value was stored.
        /// </summary>
        [SerializeField] private Single m_value;

        public override Single GetValue (NProcessor processor) {
            return m_value;
        }
    }
    
    /// <summary>
    /// Reads a float member from one of nine registered types, selected by the type and property
    /// indexes.
    /// </summary>
    public class NSystemSinglePropertyParam : NPropertyGeneratedParam<float> {
        
        public override float GetValue (NProcessor processor) {
            // Same two-step lookup as the int version. For example, type key 3091906163995022634
            // with property key 1491811283772523307 reads TestProperty from
            // NTarget.Get<TestNonAbstractImplA>(p).
            return m_funcMap[TypeData.Index][PropertyData.Index].Invoke(processor);
        }
        
        /// <summary>
        /// Property keys repeat across types. 1491811283772523307 maps to TestProperty under seven
        /// type keys, and 1284167869646834612 maps to TestNotAbsProperty under five. So the
        /// property index alone never picks a delegate, and both indexes must agree. Type key
        /// 4760207238185124464 also appears in the Animator table, and in both tables it resolves
        /// PistolWeapon.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, float>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, float>>>(){{ 4760207238185124464L, new Dictionary<long, Func<NProcessor, float>>(){{ 6355851052060486684L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).WeaponAnimationTypeToFloat; })}}}, { -7639326871741361592L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbs>(p).TestProperty; })}, { 1284167869646834612L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbs>(p).TestNotAbsProperty; })}}}, { 1267875631898639092L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestNonAbstract>(p).TestProperty; })}}}, { 3091906163995022634L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestNonAbstractImplA>(p).TestProperty; })}}}, { 6560576019519501115L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplA>(p).TestProperty; })}, { 1284167869646834612L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplA>(p).TestNotAbsProperty; })}}}, { -3440195032150234468L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplB>(p).TestProperty; })}, { 1284167869646834612L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplB>(p).TestNotAbsProperty; })}}}, { -5790068792902900185L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplC>(p).TestProperty; })}, { 1284167869646834612L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplC>(p).TestNotAbsProperty; })}}}, { 3108942892277680626L, new Dictionary<long, Func<NProcessor, float>>(){{ 1491811283772523307L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplD>(p).TestProperty; })}, { 1284167869646834612L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Engine.NGraph.Runtime.Nodes.Base.TestAbsImplD>(p).TestNotAbsProperty; })}}}, { 2117622922595517382L, new Dictionary<long, Func<NProcessor, float>>(){{ 2136515693801184437L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).SharedWaitTime; })}, { -5490956681161241557L, new Func<NProcessor, float>((NProcessor p) => { return NTarget.Get<Oblelin.Game.AI.GuardianAnomalyLogic>(p).MaxPrefixionTime; })}}}};
    }
    
    /// <summary>
    /// Returns the serialized string exactly as stored.
    /// </summary>
    public class NSystemStringConstParam : NConstGeneratedParam<string> {
    
        [SerializeField] private String m_value;

        public override String GetValue (NProcessor processor) {
            return m_value;
        }
    }
    
    /// <summary>
    /// Declares a string-valued property param whose delegate table holds no entries.
    /// </summary>
    public class NSystemStringPropertyParam : NPropertyGeneratedParam<string> {
        
        public override string GetValue (NProcessor processor) {
            // Because the table below has no entries and this class adds none, this indexer throws
            // KeyNotFoundException on every call, whatever TypeData.Index holds.
            return m_funcMap[TypeData.Index][PropertyData.Index].Invoke(processor);
        }
        
        /// <summary>
        /// Private, readonly and empty from construction; nothing in this class fills it.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, string>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, string>>>();
    }
    
    /// <summary>
    /// Returns a serialized Animator reference.
    /// </summary>
    public class NUnityEngineAnimatorConstParam : NConstGeneratedParam<UnityEngine.Animator> {
    
        /// <summary>
        /// Under Unity's overloaded equality, a destroyed Animator compares equal to null even
        /// though the field still holds the reference.
        /// </summary>
        [SerializeField] private Animator m_value;

        public override Animator GetValue (NProcessor processor) {
            return m_value;
        }
    }
    
    /// <summary>
    /// Reads an Animator member from one of six registered types.
    /// </summary>
    public class NUnityEngineAnimatorPropertyParam : NPropertyGeneratedParam<UnityEngine.Animator> {
        
        public override Animator GetValue (NProcessor processor) {
            // Selects the getter by type index and then property index. For example, type key
            // -1071577140212162809 with property key 3842667275002715477 returns
            // RollLogic.Animator from NTarget.Get<RollLogic>(p).
            return m_funcMap[TypeData.Index][PropertyData.Index].Invoke(processor);
        }
        
        /// <summary>
        /// All six type keys map the same property key, 3842667275002715477, to that type's
        /// Animator member. Here only the type index tells the entries apart.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, Animator>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, Animator>>>(){{ -1071577140212162809L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).Animator; })}}}, { 1889649680456601298L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Skills.GrenadeBulletActiveSkill>(p).Animator; })}}}, { -5189442260576610934L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Skills.BandaidStashPassiveSkill>(p).Animator; })}}}, { -8625544368020855378L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Skills.CombatDashActiveSkill>(p).Animator; })}}}, { -5994107648472723629L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Skills.StickyGrenadeActiveSkill>(p).Animator; })}}}, { 4760207238185124464L, new Dictionary<long, Func<NProcessor, Animator>>(){{ 3842667275002715477L, new Func<NProcessor, Animator>((NProcessor p) => { return NTarget.Get<Game.Combat.Scripts.Weapons_New.Weapons.Ranged.PistolWeapon>(p).Animator; })}}}};
    }
    
    /// <summary>
    /// Returns a serialized GameObject reference, unaffected by the processor.
    /// </summary>
    public class NUnityEngineGameObjectConstParam : NConstGeneratedParam<UnityEngine.GameObject> {
    
        [SerializeField] private GameObject m_value;

        public override GameObject GetValue (NProcessor processor) {
            return m_value;
        }
    }
    
    /// <summary>
    /// Reads a GameObject member from one of two registered types.
    /// </summary>
    public class NUnityEngineGameObjectPropertyParam : NPropertyGeneratedParam<UnityEngine.GameObject> {
        
        public override GameObject GetValue (NProcessor processor) {
            // Same two-level lookup. An index pair not listed below throws KeyNotFoundException.
            return m_funcMap[TypeData.Index][PropertyData.Index].Invoke(processor);
        }
        
        /// <summary>
        /// Two entries. Type key -1071577140212162809 also keys the Animator table, and it resolves
        /// RollLogic in both, so the same type index serves both value types.
        /// </summary>
        private readonly Dictionary<long, Dictionary<long, Func<NProcessor, GameObject>>> m_funcMap = new Dictionary<long, Dictionary<long, Func<NProcessor, GameObject>>>(){{ -1071577140212162809L, new Dictionary<long, Func<NProcessor, GameObject>>(){{ 4256145444423996989L, new Func<NProcessor, GameObject>((NProcessor p) => { return NTarget.Get<Game.General.Scripts.Player.RollLogic>(p).GameObject; })}}}, { -195413745219595426L, new Dictionary<long, Func<NProcessor, GameObject>>(){{ -132805041916234129L, new Func<NProcessor, GameObject>((NProcessor p) => { return NTarget.Get<Game.Drone.DroneSfxLogic>(p).DroneWwiseListener; })}}}};
    }
    
    /// <summary>
    /// The widest const param here: the field accepts any UnityEngine.Object subclass, and the
    /// value comes back typed only as UnityEngine.Object.
    /// </summary>
    public class NUnityEngineObjectConstParam : NConstGeneratedParam<UnityEngine.Object> {
    
        [SerializeField] private UnityEngine.Object m_value;

        public override UnityEngine.Object GetValue (NProcessor processor) {
            return m_value;
        }
    }
    #endregion
    
    #region Compile
    
    /// <summary>
    /// Parameter set for a no-argument call on a PlayerBehaviour. It carries only the param that
    /// yields the target instance.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_EmptyUpdateWeapons_ : Parameters {
#pragma warning disable 649

        /// <summary>
        /// Written only by Unity's serializer, which is why warning 649 (field never assigned) is
        /// silenced around it. The value it yields depends on which param was serialized here.
        /// </summary>
        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        /// <summary>
        /// Fixed at true for this class.
        /// </summary>
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Because ShowUsePropertyInstance is true, this returns exactly base.UsePropertyInstance:
        /// true gives true and false gives false. If the show flag returned false, the &amp;&amp;
        /// would force false whatever the base said.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        /// <summary>
        /// Getter only, so the reference can be set solely through serialization.
        /// </summary>
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Same shape as the previous set, bound to a different PlayerBehaviour method name; it holds
    /// only the instance param.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateWeapons_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        /// <summary>
        /// Constant true, as in every set in this region.
        /// </summary>
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns the base flag unchanged while the show flag above stays true.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Parameter set for a no-argument passive-skill update call on a PlayerBehaviour instance.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdatePassiveSkills_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Evaluates to base.UsePropertyInstance, since the left operand is constant true.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a weapon-enabling call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_EnableWeapon_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Short-circuit AND. With ShowUsePropertyInstance true, the base property is always
        /// evaluated and decides the result.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set, paired by name with the enabling set above.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_DisableWeapon_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a movement update call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateMovement_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// The one set in this region that has an argument besides the instance: a single Boolean, held
    /// as a param rather than a raw bool.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_SetDodgeDamageAffect_Boolean : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;
        /// <summary>
        /// A param that yields the Boolean argument. It is resolved when read, so the value can
        /// come from a const or a property source.
        /// </summary>
        [SerializeField] private NGeneratedParam<Boolean> m_active;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Same flag logic as the other sets; the extra Boolean param does not affect it.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
        /// <summary>
        /// Lower-case name as declared. Returns the param object itself, not the bool it yields.
        /// </summary>
        public NGeneratedParam<Boolean> active { get { return m_active; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a roll call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Roll_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a knockback call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Knockback_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a limiter update call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_UpdateLimiters_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// Instance-only parameter set for a death call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Die_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a revive call, the counterpart of the death set above.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Revive_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for an interaction call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Interact_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// Instance-only parameter set for a stand call on PlayerBehaviour.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_Stand_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    /// <summary>
    /// Instance-only parameter set for a timeline-handling call, the last of the PlayerBehaviour
    /// sets.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerPlayerCharacterLogicPlayerBehaviour_Void_HandleTimeline_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.PlayerCharacterLogic.PlayerBehaviour> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// From here the instance param is typed RollLogic instead of PlayerBehaviour; the structure
    /// and flag logic are otherwise unchanged.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Void_ChargeIncreased_ : Parameters {
#pragma warning disable 649

        /// <summary>
        /// Yields the RollLogic instance. RollLogic is the type that the Animator and GameObject
        /// property tables reach with type key -1071577140212162809.
        /// </summary>
        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Returns base.UsePropertyInstance, because the show flag is constant true.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// RollLogic parameter set for the roll-start call, with no arguments beyond the instance.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Void_RollStart_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// RollLogic parameter set for the roll-end call, the counterpart of the roll-start set.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Void_RollEnd_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// RollLogic parameter set for starting the power-roll visual effect.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Void_PowerRollVfxBegin_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance { get { return m_propertyInstance; } }
    }

    /// <summary>
    /// RollLogic parameter set for ending the power-roll visual effect, the counterpart of the
    /// begin set above.
    /// </summary>
    [Serializable]
    public class GameGeneralScriptsPlayerRollLogic_Void_PowerRollVfxEnd_ : Parameters {
#pragma warning disable 649

        [SerializeField] private NGeneratedParam<Game.General.Scripts.Player.RollLogic> m_propertyInstance;

#pragma warning restore 649
    
        protected override bool ShowUsePropertyInstance {
            get {
                return true;
            }
        }
        
        /// <summary>
        /// Same pass-through of the base flag as in every other set in this region.
        /// </summary>
        public override bool UsePropertyInstance {
            get {
                return ShowUsePropertyInstance && base.UsePropertyInstance;
            }
        }
        
        /// <summary>
        /// Getter only; like the other sets, this one exposes its instance param without a setter.
        /// </summary>
        public NGeneratedParam<Game.General.Scripts.Player.RollLogic> PropertyInstance { get { return m_propertyInstance; } }
    }
    
    #endregion
}
