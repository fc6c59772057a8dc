/*
 * When the system is created, it makes one entity that carries InputComponent. Its update is
 * empty.
 */
using oblelin.engine;
using Unity.Collections;
using Unity.Entities;
using Unity.Mathematics;
using Unity.Transforms;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Engine.GeneralECS.Input
{
	public partial class InputSystem : SystemBase
	{
		protected override void OnCreate()
		{
			base.OnCreate();
			
			// This runs once per system instance.
			var entity = EntityManager.CreateEntity();
			EntityManager.AddComponent<InputComponent>(entity);
		}

		protected override void OnUpdate()
		{

		}
	}
}
