/*
 * Ties a MonoSingleton's lifetime to InitializationManager. It registers on awake, checks in again
 * when Unity destroys it, and can tear down through DestroyGameObject, while subclasses supply
 * Dependencies, Init and Deinit.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Oblelin.Engine
{
	public abstract class InitializableMonoSingleton<T> : MonoSingleton<T>, IInitializable where T : InitializableMonoSingleton<T>
	{
		public abstract IEnumerable<Type> Dependencies { get; }

		public async Task DestroyGameObject()
		{
			// The game object is destroyed only after the manager's Destroy task completes.
			await InitializationManager.Instance.Destroy(this);
			Destroy(gameObject);
		}

		protected override void OnAwake()
		{
			base.OnAwake();
			InitializationManager.Instance.Create(this);
		}

		protected override void OnMonoDestroy()
		{
			base.OnMonoDestroy();
			InitializationManager.Instance.SafetyCheck(this);
		}

		public abstract Task Init();

		public abstract Task Deinit();
	}
}
