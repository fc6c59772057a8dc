using System;
using System.Runtime.InteropServices;

namespace Fracturing
{
   public partial class DAssetFamily
   {
      #region Private Methods
      /// <summary>
      /// Splits a fractured actor into the actors its broken bonds leave. Each gets a new body that
      /// starts at the old body's pose with half its velocity, and takes over its chunks; the old
      /// body then goes back to the pool. Returns an empty array when the actor stays whole.
      /// </summary>
      private DRigidBody[] Split(NvBlastActor actor, DRigidBody rigidBody)
      {
         NvBlastActorSplitEvent splitEvent = new NvBlastActorSplitEvent
         {
            newActors = m_newActorsBuffer,
         };

         uint newActorsCount = actor.Split(splitEvent, m_leafChunkCount);
         if (newActorsCount == 0)
            return Array.Empty<DRigidBody>();

         PhysicsUtils.RBData data = new PhysicsUtils.RBData(rigidBody.GetRigidBody());
         DRigidBody[] regeneratedRigidBodys = new DRigidBody[newActorsCount];

         for (int i = 0; i < newActorsCount; i++)
         {
            IntPtr newActorPtr = Marshal.ReadIntPtr(m_newActorsBuffer, i * INT_PTR_TYPE_SIZE);
            regeneratedRigidBodys[i] = SetupActor(new NvBlastActor(m_blastFamily, newActorPtr), data);
         }

         // Released only after every chunk has moved to a new body, since Release destroys the
         // children still under it.
         rigidBody.Release();

         return regeneratedRigidBodys;
      }
      #endregion
   }
}
