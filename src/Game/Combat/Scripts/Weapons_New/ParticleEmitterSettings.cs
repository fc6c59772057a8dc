/*
 * Serializable configuration for a particle emitter, covering collision queries, spawning,
 * randomised motion, and curves and a gradient sampled over normalised lifetime. The random ranges
 * are MinMaxRandom objects whose limits are fixed when the fields are initialised. The derived
 * LifeTimeFactor is recomputed from the velocity curve by the validation helper. Copy transfers
 * every setting through the public properties.
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using UnityEngine;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class ParticleEmitterSettings
	{
		private bool ValidateVisualEffect()
		{
			return VfxPrefab != null;
		}

		private bool ValidateVelocityOverLifeTime()
		{
			// Recomputes LifeTimeFactor as a side effect before checking it, which keeps the
			// stored factor in step with the curve.
			VelocityOverLifeTimeChanged();
			return ValidateLifeTimeFactor();
		}

		private bool ValidateLifeTimeFactor()
		{
			return m_lifeTimeFactor > 0.0f;
		}

		private void VelocityOverLifeTimeChanged()
		{
			float sum = default;
			const int count = 1000;
			// Averages the curve over 1000 samples at t = 0, 0.001 … 0.999 and stores the
			// reciprocal. A constant 1 gives 1 and a constant 0.5 gives 2. A linear 0→1 curve
			// averages 0.4995, giving about 2.002. A negative average gives a negative factor,
			// which ValidateLifeTimeFactor rejects.
			for (int i = 0; i < count; i++)
			{
				float time = (float)i / count;
				sum += m_velocityOverLifeTime.Evaluate(time);
			}

			float average = sum / count;
			m_lifeTimeFactor = 1.0f / average;
		}

		#region Settings

		[SerializeField] private LayerMask             m_layerMask;
		[SerializeField] private CollisionDetectionMode m_collisionMode = CollisionDetectionMode.OVERLAP;
		[SerializeField] private AnimationCurve        m_collisionSizeOverLifeTime = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);
		/// <summary>
		/// Min limits values in the inspector only; assignments through the properties are not
		/// clamped.
		/// </summary>
		[SerializeField, Min(1)] private int           m_spawnCount = 1;
		[SerializeField, Min(0.02f)] private float     m_spawnInterval = 1.0f;
		/// <summary>
		/// Full-range limits leave the offset at 0..0 after construction until it is edited.
		/// </summary>
		[SerializeField] private MinMaxRandom          m_xOffset = new(minLimit: float.MinValue, maxLimit: float.MaxValue);
		[SerializeField] private AnimationCurve        m_xOffsetOverLifeTime = AnimationCurve.Constant(0.0f, 1.0f, 0.0f);
		[SerializeField] private MinMaxRandom          m_yOffset = new(minLimit: float.MinValue, maxLimit: float.MaxValue);
		[SerializeField] private AnimationCurve        m_yOffsetOverLifeTime = AnimationCurve.Constant(0.0f, 1.0f, 0.0f);
		/// <summary>
		/// Limits 1..MaxValue make the constructor clamp the initial range to 1..1.
		/// </summary>
		[SerializeField] private MinMaxRandom          m_speed = new(minLimit: 1.0f, maxLimit: float.MaxValue);
		[SerializeField] private AnimationCurve        m_velocityOverLifeTime = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);
		/// <summary>
		/// Serialized, and 0 until VelocityOverLifeTimeChanged runs; Copy transfers the stored
		/// value rather than recomputing it.
		/// </summary>
		[SerializeField] private float                 m_lifeTimeFactor;
		/// <summary>
		/// Starts as 0.02..0.02 because the constructor clamps both ends to the lower limit.
		/// </summary>
		[SerializeField] private MinMaxRandom          m_distance = new(minLimit: 0.02f, maxLimit: float.MaxValue);
		[SerializeField, Range(0.0f, 360.0f)] private float m_hAngle;
		[SerializeField, Range(0.0f, 360.0f)] private float m_vAngle;
		[SerializeField] private AnimationCurve        m_sizeOverLifeTime = AnimationCurve.Constant(0.0f, 1.0f, 1.0f);
		[SerializeField] private Gradient              m_colorOverLifeTime;
		[SerializeField] private UserManagedVfx        m_vfxPrefab;

		public ParticleEmitterSettings()
		{
		}

		public ParticleEmitterSettings(ParticleEmitterSettings settings)
		{
			Copy(settings);
		}

		public ParticleEmitterSettings Copy(ParticleEmitterSettings settings)
		{
			// Reference-type settings (MinMaxRandom, AnimationCurve, Gradient, the prefab) are
			// assigned, not cloned, so the copy and its source share them, and editing a curve on
			// one changes the other. Returns this for chaining.
			LayerMask = settings.LayerMask;
			CollisionMode = settings.CollisionMode;
			CollisionSizeOverLifeTime = settings.CollisionSizeOverLifeTime;
			SpawnCount = settings.SpawnCount;
			SpawnInterval = settings.SpawnInterval;
			XOffset = settings.XOffset;
			XOffsetOverLifeTime = settings.XOffsetOverLifeTime;
			YOffset = settings.YOffset;
			YOffsetOverLifeTime = settings.YOffsetOverLifeTime;
			Speed = settings.Speed;
			VelocityOverLifeTime = settings.VelocityOverLifeTime;
			LifeTimeFactor = settings.LifeTimeFactor;
			Distance = settings.Distance;
			HAngle = settings.HAngle;
			VAngle = settings.VAngle;
			SizeOverLifeTime = settings.SizeOverLifeTime;
			ColorOverLifeTime = settings.ColorOverLifeTime;
			VfxPrefab = settings.VfxPrefab;
			return this;
		}

		#endregion

		#region Fields

		public LayerMask LayerMask { get => m_layerMask; set => m_layerMask = value; }
		public CollisionDetectionMode CollisionMode { get => m_collisionMode; set => m_collisionMode = value; }
		public AnimationCurve CollisionSizeOverLifeTime { get => m_collisionSizeOverLifeTime; set => m_collisionSizeOverLifeTime = value; }
		public int SpawnCount { get => m_spawnCount; set => m_spawnCount = value; }
		public float SpawnInterval { get => m_spawnInterval; set => m_spawnInterval = value; }
		public MinMaxRandom XOffset { get => m_xOffset; set => m_xOffset = value; }
		public AnimationCurve XOffsetOverLifeTime { get => m_xOffsetOverLifeTime; set => m_xOffsetOverLifeTime = value; }
		public MinMaxRandom YOffset { get => m_yOffset; set => m_yOffset = value; }
		public AnimationCurve YOffsetOverLifeTime { get => m_yOffsetOverLifeTime; set => m_yOffsetOverLifeTime = value; }
		public MinMaxRandom Speed { get => m_speed; set => m_speed = value; }
		public AnimationCurve VelocityOverLifeTime { get => m_velocityOverLifeTime; set => m_velocityOverLifeTime = value; }
		public float LifeTimeFactor { get => m_lifeTimeFactor; set => m_lifeTimeFactor = value; }
		public MinMaxRandom Distance { get => m_distance; set => m_distance = value; }
		public float HAngle { get => m_hAngle; set => m_hAngle = value; }
		public float VAngle { get => m_vAngle; set => m_vAngle = value; }
		public AnimationCurve SizeOverLifeTime { get => m_sizeOverLifeTime; set => m_sizeOverLifeTime = value; }
		public Gradient ColorOverLifeTime { get => m_colorOverLifeTime; set => m_colorOverLifeTime = value; }
		public UserManagedVfx VfxPrefab { get => m_vfxPrefab; set => m_vfxPrefab = value; }

		#endregion

		#region Factory Settings

		[Serializable]
		public enum CollisionDetectionMode
		{
			/// <summary>
			/// Single modes are distinct bits: OVERLAP 2, RAY_CAST 4, SPHERE_CAST 8. The combined
			/// modes OR them, so OVERLAP_RAY_CAST is 6 and OVERLAP_SPHERE_CAST is 10. A bitwise AND
			/// with a single mode tells whether a combined mode includes it.
			/// </summary>
			OVERLAP = 1 << 1,
			RAY_CAST = 1 << 2,
			SPHERE_CAST = 1 << 3,
			OVERLAP_RAY_CAST = OVERLAP | RAY_CAST,
			OVERLAP_SPHERE_CAST = OVERLAP | SPHERE_CAST
		}

		#endregion
	}
}
