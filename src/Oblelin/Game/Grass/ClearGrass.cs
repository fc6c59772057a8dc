/*
 * Hides the grass at this object's position one frame after Start. It hides it again one frame
 * after each grass settings update and shows it again when the object is destroyed. Each toggle
 * acts on both the GrassContainer mesh and the GrassMesh at that position.
 */
using System.Collections;
using Oblelin.Engine.Events;
using Unity.Mathematics;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	[ExecuteInEditMode]
	public class ClearGrass : MonoBehaviour
	{
		[SerializeField]
		private bool m_value = true;

		private IEnumerator Start()
		{
			EventBus.AddListener<GrassGraphicsSettings>(GrassEvents.SETTINGS_UPDATED, OnSettingsUpdated);
			
			yield return DelayClearGrass();
		}

		private IEnumerator DelayClearGrass()
		{
			// Waits exactly one frame before hiding, both at start and after each settings update.
			yield return null;

			SetActiveForGrass(false);
		}

		private void OnSettingsUpdated(GrassGraphicsSettings graphicsSettings)
		{
			StartCoroutine(DelayClearGrass());
		}

		private void OnDestroy()
		{
			// Unsubscribes first, so no settings update after destruction can start a new delayed
			// hide.
			EventBus.RemoveListener<GrassGraphicsSettings>(GrassEvents.SETTINGS_UPDATED, OnSettingsUpdated);
			
			SetActiveForGrass(true);
		}

		private void SetActiveForGrass(bool isActive)
		{
			GrassContainer.SetActiveForGrass(transform.position, isActive);
			GrassMesh.SetActive(transform.position, isActive);
		}
	}
}
