/*
 * Turns one destructible asset into Blast fracture state and keeps pooled rigid bodies in step
 * with it. Awake builds a Blast asset and family from the DAsset's solver description, allocates
 * unmanaged fracture buffers sized by chunk and bond counts, and wraps the first actor's visible
 * chunks in one DRigidBody. Damage finds the DCollider at a point through the shared collider map.
 * ApplyDamage then runs a radial falloff damage program in that body's local space and calls Split
 * when anything broke. Every body that comes back gets explosion force, and the destroyed event
 * goes out at most once per family.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.AI;
using Oblelin.Game.Fracturing;
using DataStructures = General.DataStructures;
using Game.AI.Scripts;
using Game.Combat.Scripts.Weapons_New;
using UnityEngine;

namespace Fracturing
{
   [RequireComponent(typeof(DAsset))]
   public partial class DAssetFamily : BaseDDamageable
   {
      #region Property
      /// <summary>
      /// Stays Empty unless a ReferenceMonoComponent sits on the same object; while Empty, Explode
      /// never sets Exploded or dispatches the destroyed event.
      /// </summary>
      public UniqueId DestructibleId { get; private set; } = UniqueId.Empty;

      /// <summary>
      /// The family as a whole never reports itself dead; individual DRigidBody pieces carry their
      /// own IsDead.
      /// </summary>
      public override bool IsDead => false;

      public bool Exploded { get; private set; }
      #endregion

      #region Private Fields
      /// <summary>
      /// Scales the incoming damage radius before it becomes the Blast max radius; with the default
      /// 10, a radius of 0.5 reaches 5 units.
      /// </summary>
      [SerializeField] [Min(1f)] private float m_damageRadiusMultiplier = 10f;

      /// <summary>
      /// Byte sizes of the native structs, used to size the unmanaged buffers allocated in Awake.
      /// </summary>
      private static readonly int CHUNK_FRACTURE_DATA_TYPE_SIZE = Marshal.SizeOf(typeof(NvBlastChunkFractureData));
      private static readonly int BOND_FRACTURE_DATA_TYPE_SIZE = Marshal.SizeOf(typeof(NvBlastBondFractureData));
      private static readonly int INT_PTR_TYPE_SIZE = Marshal.SizeOf(typeof(IntPtr));
      
      private static readonly List<DChunk> ONE_DCHUNK_LIST = new List<DChunk>(new DChunk[1]);
      /// <summary>
      /// Shared by every instance and holds one hit; Damage reads Results[0] and clears it before
      /// going on.
      /// </summary>
      private static readonly NonAllocRaycast NON_ALLOC_RAYCAST = new NonAllocRaycast(1);

      private NvBlastAsset m_blastAsset = null;
      private NvBlastFamily m_blastFamily = null;
      /// <summary>
      /// Reused by every ApplyDamage call. Its counts are set to full capacity before fracturing
      /// and are read afterwards as the number of fractures produced.
      /// </summary>
      private NvBlastFractureBuffers m_fractureBuffers = null;
      private uint m_leafChunkCount = 0;
      /// <summary>
      /// Sized for one actor pointer per leaf chunk.
      /// </summary>
      private IntPtr m_newActorsBuffer = IntPtr.Zero;

      private Transform m_transform = null;
      private DAsset m_asset = null;

      #endregion

      #region Monobehaviour Methods
      /// <summary>
      /// Order matters here: the transform and DAsset must be cached before the asset, family,
      /// buffers and first actor are built from the DAsset's description.
      /// </summary>
      private void Awake()
      {
         if (TryGetComponent(out ReferenceMonoComponent reference))
            DestructibleId = reference.Value;

         m_transform = transform;
         m_asset = GetComponent<DAsset>();

         NvBlastAssetDesc desc = m_asset.GetSolverAssetDesc();

         m_blastAsset = new NvBlastAsset(desc);
         m_blastFamily = new NvBlastFamily(m_blastAsset);

         m_fractureBuffers = new NvBlastFractureBuffers();
         m_fractureBuffers.chunkFractures = Marshal.AllocHGlobal((int)desc.chunkCount * CHUNK_FRACTURE_DATA_TYPE_SIZE);
         m_fractureBuffers.bondFractures = Marshal.AllocHGlobal((int)desc.bondCount * BOND_FRACTURE_DATA_TYPE_SIZE);

         m_leafChunkCount = m_blastAsset.leafChunkCount;
         m_newActorsBuffer = Marshal.AllocHGlobal((int)m_leafChunkCount * INT_PTR_TYPE_SIZE);

         // Every bond and lower support chunk starts with the same health taken from the DAsset.
         NvBlastActorDesc actorDesc = new NvBlastActorDesc()
         {
            uniformInitialBondHealth = m_asset.ChunkHealth,
            uniformInitialLowerSupportChunkHealth = m_asset.ChunkHealth,
         };

         NvBlastActor actor = new NvBlastActor(m_blastFamily, actorDesc);

         SetupActor(actor);

         int chunksCount = m_asset.GetChunks().Length;
         
         if (chunksCount <= 0)  
            return;

         // Pre-warms the body pool with a tenth of the chunk count, rounded up; for example, 25
         // chunks give 3 bodies. With no chunks the pool is not populated.
         int initialSize = Mathf.CeilToInt(chunksCount * 0.1f);
         BehaviourPool<DRigidBody, DRigidBodyPool>.Populate(m_asset.RigidBodyPrefab, initialSize);
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// Pops a body as the one-argument overload does, then copies the given RBData onto its
      /// Rigidbody through Apply.
      /// </summary>
      private DRigidBody CreateRigidBodyPrefab(Transform parent, PhysicsUtils.RBData data)
      {
         DRigidBody rb = CreateRigidBodyPrefab(parent);
         data.Apply(rb.GetRigidBody(), 0.5f);
         return rb;
      }

      /// <summary>
      /// Takes a body from the pool keyed by the DAsset's prefab and sets this family as its owner.
      /// It resets the body's local pose to identity so that chunks reparented with SetParent(...,
      /// false) keep their local poses relative to the parent.
      /// </summary>
      private DRigidBody CreateRigidBodyPrefab(Transform parent)
      {
         DRigidBody rb = BehaviourPool<DRigidBody, DRigidBodyPool>.Get(m_asset.RigidBodyPrefab).Pop();
         rb.SetOwner(this);
         
         Transform rbTransform = rb.gameObject.transform;
         rbTransform.parent = parent;
         rbTransform.localPosition = Vector3.zero;
         rbTransform.localRotation = Quaternion.identity;
         rbTransform.localScale = Vector3.one;

         rb.gameObject.SetActive(true);
         
         return rb;
      }

      private void SetupActor(NvBlastActor actor)
      {
         DRigidBody rigidBody = CreateRigidBodyPrefab(m_transform);

         SetupActor(actor, rigidBody);
      }

      /// <summary>
      /// Collects the actor's chunks into a pooled list and builds a body from them. Activate fires
      /// ActivatedEvent so handlers classify the body; the list goes back to the pool cleared.
      /// </summary>
      private DRigidBody SetupActor(NvBlastActor actor, PhysicsUtils.RBData data)
      {
         List<DChunk> chunks = ListPool<DChunk>.Pop();

         int staticsCount = GenerateChunks(actor, out float mass, ref chunks);
         DRigidBody regenerated = SetupStaticChunks(data, actor, mass, chunks, staticsCount);

         regenerated.Activate();
         
         ListPool<DChunk>.ClearPush(chunks);
         return regenerated;
      }

      /// <summary>
      /// Reparents each collected chunk under a new body and wires its collider to that body and to
      /// this family. The body is kinematic if any chunk is static, and its mass is the summed
      /// chunk mass.
      /// </summary>
      private DRigidBody SetupStaticChunks(PhysicsUtils.RBData data, NvBlastActor actor, float mass, List<DChunk> chunks, int staticsCount)
      {
         DRigidBody rigidBody = CreateRigidBodyPrefab(m_transform, data);
         Rigidbody body = rigidBody.GetRigidBody();
         Transform bodyTransform = body.transform;
         
         for (int i = 0; i < chunks.Count; i++)
         {
            DChunkObjectData objectData = chunks[i].GetObjectData();

            Transform childTransform = objectData.GetTransform();
            DCollider collider = objectData.GetCollider();

            childTransform.SetParent(bodyTransform, false);
            collider.SetRigidBody(rigidBody);
            collider.SetOwner(this);
                  
            rigidBody.Children.Add(collider);
         }

         rigidBody.StaticChildCount = staticsCount;
         rigidBody.SetActor(actor);
         
         body.isKinematic = staticsCount > 0;
         body.ResetCenterOfMass();
         body.mass = mass;
         
         return rigidBody;
      }

      /// <summary>
      /// Appends each visible chunk to chunks and returns how many of them are static. Indices past
      /// the DAsset's chunk array are skipped. Mass is the DAsset's Mass times each volume; for
      /// example, Mass 2 with volumes 0.5 and 0.25 gives 1.5.
      /// </summary>
      private int GenerateChunks(NvBlastActor actor, out float mass, ref List<DChunk> chunks)
      {
         uint[] visibleIndices = actor.visibleChunkIndices;
         int visibleCount = visibleIndices.Length;

         int staticsCount = 0;
         mass = 0f;
         
         for (int i = 0; i < visibleCount; i++)
         {
            uint visibleIndex = visibleIndices[i];

            if (m_asset.GetChunks().Length <= visibleIndex)
               continue;
            
            DChunk chunk = m_asset.GetChunk(visibleIndex);
            DChunkObjectData objectData = chunk.GetObjectData();
            DChunkPhysicsData physicsData = chunk.GetPhysicsData();
            DCollider collider = objectData.GetCollider();
                  
            chunks.Add(chunk);

            collider.SetOwner(this);
                  
            mass += m_asset.Mass * physicsData.GetVolume();

            if (chunk.GetIsStatic())
               staticsCount++;
         }

         return staticsCount;
      }

      /// <summary>
      /// Does what GenerateChunks plus SetupStaticChunks do, but on an existing body and without
      /// the index bound check. StaticChildCount is incremented, so it expects a body whose count
      /// starts at 0, as Release leaves it.
      /// </summary>
      private void SetupActor(NvBlastActor actor, DRigidBody rigidBodyObject)
      {
         Rigidbody rigidBody = rigidBodyObject.GetRigidBody();
         Transform bodyTransform = rigidBody.transform;
         
         uint[] visibleIndices = actor.visibleChunkIndices;
         int visibleCount = visibleIndices.Length;

         float mass = 0f;
         
         for (int i = 0; i < visibleCount; i++)
         {
            uint visibleIndex = visibleIndices[i];

            DChunk chunk = m_asset.GetChunk(visibleIndex);
            DChunkObjectData objectData = chunk.GetObjectData();
            DChunkPhysicsData physicsData = chunk.GetPhysicsData();

            float chunkMass = m_asset.Mass * physicsData.GetVolume();
            
            Transform childTransform = objectData.GetTransform();
            DCollider collider = objectData.GetCollider();

            childTransform.SetParent(bodyTransform, false);
            collider.SetRigidBody(rigidBodyObject);
            collider.SetOwner(this);
                  
            rigidBodyObject.Children.Add(collider);
            mass += chunkMass;

            if (chunk.GetIsStatic())
               rigidBodyObject.StaticChildCount++;
         }
         
         rigidBody.isKinematic = rigidBodyObject.StaticChildCount > 0;
         rigidBody.ResetCenterOfMass();
         rigidBody.mass = mass;
         rigidBodyObject.SetActor(actor);
      }

      public DRigidBody[] ApplyDamage(DRigidBody rigidBody, Vector3 position, float minRadius, float maxRadius, float damage)
      {
         Transform ts = rigidBody.transform;

         Vector3 localScale = ts.lossyScale;

         // Blast works in the body's local space, so world radii are divided by the largest
         // absolute lossy scale; the 1e-08 floor keeps the division finite. For example, scale (2,
         // -4, 1) gives 4, and a radius of 8 becomes 2.
         float biggestScale = Mathf.Max(1e-08f, Mathf.Abs(localScale.x));
         biggestScale = Mathf.Max(biggestScale, Mathf.Abs(localScale.y));
         biggestScale = Mathf.Max(biggestScale, Mathf.Abs(localScale.z));

         float inverseScale = 1f / biggestScale;
         minRadius *= inverseScale;
         maxRadius *= inverseScale;
         
         Vector3 localPosition = ts.InverseTransformPoint(position);
         NvBlastActor actor = rigidBody.GetActor();
         NvBlastAssetDesc desc = m_asset.GetSolverAssetDesc();

         m_fractureBuffers.chunkFractureCount = desc.chunkCount;
         m_fractureBuffers.bondFractureCount = desc.bondCount;
         
         NvBlastExtRadialDamageDesc radialDamageDesc = new NvBlastExtRadialDamageDesc();
         radialDamageDesc.minRadius = minRadius;
         radialDamageDesc.maxRadius = maxRadius;
         radialDamageDesc.damage = damage;
         radialDamageDesc.p0 = localPosition.x;
         radialDamageDesc.p1 = localPosition.y;
         radialDamageDesc.p2 = localPosition.z;

         // The damage description must sit in unmanaged memory for the program parameters to point
         // at it; it is freed after the fracture and split.
         IntPtr radialDamageDescPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NvBlastExtRadialDamageDesc)));
         Marshal.StructureToPtr(radialDamageDesc, radialDamageDescPtr, false);

         NvBlastDamageProgram program = new NvBlastDamageProgram
         {
            graphShaderFunction = NvBlastExtShadersWrapper.NvBlastExtFalloffGraphShader,
            subgraphShaderFunction = NvBlastExtShadersWrapper.NvBlastExtFalloffSubgraphShader,
         };

         NvBlastExtProgramParams programParams = new NvBlastExtProgramParams
         {
            damageDescBuffer = radialDamageDescPtr,
            material = IntPtr.Zero,
            accelerator = IntPtr.Zero,
         };

         actor.GenerateFracture(m_fractureBuffers, program, programParams);
         actor.ApplyFracture(m_fractureBuffers);

         // Zero fractures of either kind means the actor is unchanged, so the empty array is
         // returned and no split happens.
         bool hasFracturedChunks = (m_fractureBuffers.bondFractureCount + m_fractureBuffers.chunkFractureCount) != 0;

         DRigidBody[] regeneratedRigidBodys = Array.Empty<DRigidBody>();

         if (hasFracturedChunks)
            regeneratedRigidBodys = Split(actor, rigidBody);

         Marshal.FreeHGlobal(radialDamageDescPtr);

         return regeneratedRigidBodys;
      }
      #endregion

      #region Serialized Event Methods
      /// <summary>
      /// Empty overrides, so the base class's enable and disable logic does not run for this
      /// component.
      /// </summary>
      protected override void OnEnable()
      {
         
      }

      protected override void OnDisable()
      {
         
      }
      
      public override void Damage(Vector3 point, float damage, float force, float radius, float upwardsModifier)
      {
         // Probes a 0.25 radius sphere on this object's layer and uses only the first hit.
         // Colliders missing from the map, such as ones DRigidBodyDisolve has disabled, are
         // ignored.
         NON_ALLOC_RAYCAST.SphereOverlap(point, 0.25f, gameObject.layer);
         if (NON_ALLOC_RAYCAST.Empty)
            return;

         bool found = DataStructures.Map<Collider, DCollider>.TryGetValue(NON_ALLOC_RAYCAST.Results[0].Collider, out DCollider collider);
         NON_ALLOC_RAYCAST.Clear();
         
         if (!found)
            return;

         Damage(collider, point, damage, force, radius, upwardsModifier);
      }
      
      public override void Damage(DCollider collider, Vector3 point, float damage, float force, float radius, float upwardsModifier)
      {
         // Dispatched before fracturing, so it fires even when the hit breaks nothing.
         EventBus.Dispatch(Oblelin.Game.AI.DamageEvent.DESTRUCTIBLES_DAMAGE_EVENT, new DestructiblesDamageEventArgs { Position = point, Damage = damage });

         radius *= m_damageRadiusMultiplier;

         // With a min radius of 0, the falloff starts at the hit point and ends at the multiplied
         // radius.
         DRigidBody[] regeneratedChunks = ApplyDamage(collider.GetRigidBody(), point, 0f, radius, damage);

         if (regeneratedChunks.Length == 0)
            return;

         Explode();

         // Posts the impact on the hit collider's object and pushes every returned body with the
         // same multiplied radius. The Exploded latch then allows only one destroyed event per
         // family.
         void Explode()
         {
            m_asset.ImpactEvent.Post(collider.gameObject);

            for (int length = regeneratedChunks.Length, i = 0; i < length; i++)
            {
               regeneratedChunks[i].GetRigidBody().AddExplosionForce(force, point, radius, upwardsModifier);
            }

            if (Exploded || DestructibleId == UniqueId.Empty)
               return;

            Exploded = true;
            
            EventBus.Dispatch(DestructibleEvents.DESTRUCTIBLE_DESTROYED, DestructibleId);
         }
      }
      #endregion
   }
}
