/*
 * Defines static, type-wide pools built on Pool<T>: each closed ObjectPool<T> owns one shared
 * stack, Pop reuses a pushed instance or constructs a new T, and Push returns one. Named
 * subclasses such as NProcessorPool share their base's static pool, so NProcessorPool.Pop and
 * ObjectPool<NProcessor>.Pop draw from the same stack. IgnoreCheckObjectPool keeps a separate
 * stack without the duplicate guard. VisualEffectPool is an instance Pool rather than a static
 * one.
 */
using System;
using Game.Combat.Scripts.Weapons_New.VFX;
using Engine.NGraph.Runtime;
using JacksonDunstan.NativeCollections;
using UnityEngine;
using UnityEngine.VFX;
using VisualEffect = UnityEngine.VFX.VisualEffect;

namespace Game.Combat.Scripts.Weapons_New
{
	[Serializable]
	public class VisualEffectPool : Pool<VisualEffect>
	{
	}

	[Serializable]
	public class ParticlePool : ObjectPool<Particle>
	{
	}

	[Serializable]
	public class VisualEffectParticlePool : ObjectPool<VisualEffectParticle>
	{
	}

	[Serializable]
	public class NProcessorPool : ObjectPool<NProcessor>
	{
		/// <summary>
		/// Shortcut for processor specific pooling. <br></br>
		/// Ensures deallocation cleaning of native allocations and non-native references.<br></br>
		/// </summary>
		public static void DestroyPush(NProcessor processor)
		{
			// Cleanup runs before Push, so the instance is already cleaned by the time another
			// caller can Pop it.
			processor.Destroy();
			Push(processor);
		}
	}

	[Serializable]
	public class DamageHandlerPool : ObjectPool<DamageHandler>
	{
		/// <summary>
		/// Shortcut for damage handler specific pooling. <br></br>
		/// Resets the handler before returning it to the pool.<br></br>
		/// </summary>
		public static void DestroyPush(DamageHandler damageHandler)
		{
			damageHandler.Reset();
			Push(damageHandler);
		}
	}

	[Serializable]
	public class ObjectPool<T> where T : new()
	{
		private static readonly Pool<T> POOL = new Pool<T>();
		/// <summary>
		/// Storing the method group as a delegate once means Pop does not create a new delegate on
		/// each call.
		/// </summary>
		private static Func<T> Factory { get; } = CreateInstance;

		public static T Pop()
		{
			Func<T> factory = Factory;
			return POOL.Pop(in factory);
		}

		public static void Push(T obj)
		{
			POOL.Push(obj);
		}

		static T CreateInstance()
		{
			return new T();
		}
	}

	[Serializable]
	public class IgnoreCheckObjectPool<T> where T : new()
	{
		private static readonly Pool<T> POOL = new Pool<T>();
		private static Func<T> Factory { get; } = CreateInstance;

		public static T Pop()
		{
			Func<T> factory = Factory;
			return POOL.IgnoreCheckPop(in factory);
		}

		public static void Push(T obj)
		{
			// Without the duplicate guard, pushing one object twice lets two later Pops return the
			// same instance.
			POOL.IgnoreCheckPush(obj);
		}

		static T CreateInstance()
		{
			return new T();
		}
	}
}
