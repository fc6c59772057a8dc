/*
 * Holds weapons in integer-indexed slots, tracks which one is active, and gives derived classes
 * the shared setup while they implement enabling and input handling. Awake builds the container
 * lookup and sets ActiveWeapon to the NoWeapon placeholder. Add builds each weapon through
 * CreateWeapon, which copies owner, masks, animator and containers onto it, then calls Init and
 * stores it by slot. Derived classes switch weapons through SetActiveWeapon, which raises
 * ActiveWeaponChanged, and can step through slots with GetNextWeaponIndex.
 */
using System.Collections.Generic;
using Fracturing;
using Game.Combat.Scripts.Base;
using Game.Combat.Scripts.Equipment;
using Game.Combat.Scripts.Equipment.Base;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
    public abstract class BaseWeaponLogic : BaseTargetingLogic, IEquipmentLogic<BaseWeaponConfig>, IConfigCollection<BaseWeaponConfig>
    {
        /// <summary>
        /// Keyed by ContainerData.Id, the hash of each container transform's name; stays null until
        /// Awake runs.
        /// </summary>
        public  IReadOnlyDictionary<int, Transform> Containers { get; private set; }
        
        public int ActiveWeaponIndex { get; private set; }
        public BaseWeapon ActiveWeapon { get; private set; }
        /// <summary>
        /// Compares by reference against the placeholder, so a real weapon is never mistaken for
        /// it.
        /// </summary>
        public bool HasActiveWeapon => ActiveWeapon != NoWeapon;
        
        protected BaseWeapon NoWeapon { get; } = new NoWeapon();
        protected SwitchWeapon WeaponSwitch { get; } = new SwitchWeapon();
        
        [SerializeField] private ContainerData[] m_containersData;
        private Animator m_animator;

        /// <summary>
        /// The setter passes the animator to the switch and the placeholder at once, but weapons
        /// only get it when CreateWeapon runs, so set it before Add to reach them.
        /// </summary>
        public Animator Animator
        {
            protected get => m_animator;
            
            set
            {
                WeaponSwitch.Animator = value;
                NoWeapon.Animator = value;
                
                m_animator = value;
            } 
        }

        
        public bool Enabled { get; protected set; } = false; 
        public bool Disabled => !Enabled; 
        
        public event System.Action<int, BaseWeapon> ActiveWeaponChanged; 

        public abstract void Enable();
        public abstract void Enable(int index);
        public abstract void Disable();
        
        public abstract bool InputUpdate(WeaponInputData inputData);
        

        /// <summary>
        /// Slot index to weapon; Add and Replace write slots, RemoveAt empties them.
        /// </summary>
        protected IndexedCollection<BaseWeapon> Weapons { get; } = new IndexedCollection<BaseWeapon>();


        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so two container transforms with the same name
        /// make Awake fail.
        /// </summary>
        private static IReadOnlyDictionary<int, Transform> MapContainers(ContainerData[] containersData)
        {
            var result = new Dictionary<int, Transform>();
            foreach (ContainerData containerData in containersData)
            {
                result.Add(containerData.Id, containerData.Transform);
            }
            return result;
        }

        /// <summary>
        /// Must run before any Add, because CreateWeapon copies Containers onto each weapon.
        /// </summary>
        protected virtual void Awake()
        {
            Containers = MapContainers(m_containersData);
            ActiveWeapon = NoWeapon;
        }
        
        public bool TryGetWeapon(int weaponIndex, out BaseWeapon weapon)
        {
            return Weapons.TryGetValue(weaponIndex, out weapon);
        }
        
        protected void SetActiveWeapon(int weaponIndex, BaseWeapon weapon)
        {
            ActiveWeaponIndex = weaponIndex;
            ActiveWeapon = weapon;
            
            ActiveWeaponChanged?.Invoke(ActiveWeaponIndex, ActiveWeapon);
        }
        
        /// <summary>
        /// Moves one slot in the direction of the axis and wraps around; Unity's Mathf.Sign treats
        /// 0 as positive. Example: active index 0, axis -0.5, three weapons gives (0 - 1 + 3) % 3 =
        /// 2.
        /// </summary>
        protected int GetNextWeaponIndex(float switchAxis)
        {
            var sign = Mathf.RoundToInt(Mathf.Sign(switchAxis));

            var weaponsCount = Weapons.Count;
            return (ActiveWeaponIndex + sign + weaponsCount) % weaponsCount;
        }
        
        /// <summary>
        /// Slot numbers follow array positions, so configs[0] goes to slot 0 and so on.
        /// </summary>
        public void Add(BaseWeaponConfig[] weaponConfigs)
        {
            var count = weaponConfigs.Length;
            for (var i = 0; i < count; i++)
            {
                var weaponConfig = weaponConfigs[i];
                Add(i, weaponConfig);
            }
        }
        
        public void Add(Equipment.Base.WeaponData[] data)
        {
            var count = data.Length;
            for (var i = 0; i < count; i++)
            {
                Add(i, data[i]);
            }
        }

        protected BaseWeapon CreateWeapon(BaseWeaponConfig config)
        {
            var weapon = config.Create();
            weapon.Owner = OwnerNullable;
            weapon.LayerMask = LayerMask;
            weapon.TargetMask = TargetBitMask;
            weapon.Animator = Animator;
            weapon.Containers = Containers;

            return weapon;
        }
        
        /// <summary>
        /// Stores the given weapon as is: the old one is not destroyed and the new one gets no
        /// CreateWeapon setup or Init.
        /// </summary>
        public virtual void Replace(int index, BaseWeapon weapon)
        {
            Weapons.Replace(index, weapon);
        }

        public virtual void Replace(int index, BaseWeaponConfig config)
        {
            // Destroys the old weapon first, since Add below overwrites the slot without
            // destroying what was there.
            RemoveAt(index);
            
            Add(index, config);
        }
        
        public virtual void Replace(int index, Equipment.Base.WeaponData data)
        {
            RemoveAt(index);
            
            Add(index, data);
        }

        public void Add(int index, BaseWeaponConfig config)
        {
            var weapon = CreateWeapon(config);

            weapon.Init();
            
            Weapons.Replace(index, weapon);
        }
        
        public void Add(int index, Equipment.Base.WeaponData data)
        {
            var weapon = CreateWeapon(data.Config);
            // Level and rarity must be set before Init so that Init sees them.
            weapon.Level = data.Data.Level;
            weapon.Rarity = data.Data.Rarity;

            weapon.Init();
            
            Weapons.Replace(index, weapon);
        }

        public void RemoveAt(int index)
        {
            var weapon = Weapons[index];
            
            weapon.Destroy();
            
            Weapons.Remove(index);

            // Falls back to the placeholder so ActiveWeapon never refers to a destroyed weapon.
            if (ActiveWeapon == weapon)
            {
                ActiveWeapon = NoWeapon;
            }
        }


        /// <summary>
        /// Destroys every held weapon but leaves the collection as it is.
        /// </summary>
        protected virtual void OnDestroy()
        {
            var count = Weapons.Values.Count;
            for (var i = 0; i < count; i++)
            {
                Weapons.Values[i].Destroy();
            }
        }
    }
}
