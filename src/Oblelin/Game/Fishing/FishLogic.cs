/*
 * Drives a single fish: it steers toward a destination point inside its spawner's volume and
 * usually picks a new random point on arrival. FishManager calls Init first, then may redirect the
 * fish with AttractToBait, SwimAway or SetIdle. Update handles arrival, triggering the bait once
 * and letting a coroutine restore normal speed after a short delay. A caught fish stops updating
 * and fades out through a DOTween-driven dissolve value pushed into its own material, then
 * destroys itself. A fish swimming away is destroyed when it reaches the escape point.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Game.Item;
using DG.Tweening;
using UnityEngine;

namespace Oblelin.Game.Fishing
{
	public class FishLogic : MonoBehaviour
	{
		[SerializeField] private int m_gatheringMasteryPoints = 20;
		
		[SerializeField]
		private FishType m_fishType;

		[SerializeField] [Range(0.0f, 4.0f)] private float m_defaultSwimSpeed = 0.5f;
		[SerializeField] [Range(0.0f, 4.0f)] private float m_baitSwimSpeed = 2f;

		private const string IS_MOVING = "IsMoving";

		[Range(0.15f, 0.5f)] [SerializeField] private float m_catchTime = 0.5f;

		private Vector3 m_destinationPoint;

		private float m_swimSpeed;

		private const float ROTATION_SPEED = 5;

		/// <summary>
		/// Arrival radius. Each frame a fish moves speed/100 units, at most 0.04 at the 4.0 range
		/// cap, so it cannot step over this 0.1 radius in one frame.
		/// </summary>
		private const float MIN_DISTANCE = 0.1f;

		private const float AFTER_BAIT_SLOWDOWN_TIME = 0.5f;

		[SerializeField] private GameObject m_destinationMarker;

		[SerializeField] private bool m_debugLogDistance;

		private BaitLogic m_currentBaitLogic;

		[SerializeField]
		private ItemQuantity m_itemQuantity;
		
		private FishSpawner m_fishSpawner;

		private Animator m_animator;

		private bool m_isSwimmingAway = false;

		private bool m_isCaught = false;

		private float m_dissolveTime = .5f;
		private float m_dissolveDelay = .25f;
		private bool m_destroyOnEnd = true;
		private Renderer m_renderer;
		private Material m_material;

		private const string DISSOLVE_NAME = "_Dissolve";
		private const float DISSOLVE_START = 0f;
		private const float DISSOLVE_END = 1f;
		
		private float m_dissolve = 0f;
		private Tween m_tween;

		public FishType GetFishType()
		{
			return m_fishType;
		}

		public int GatheringMasteryPoints => m_gatheringMasteryPoints; 
		
		public float GetCatchTime()
		{
			return m_catchTime;
		}

		public ItemQuantity GetItemQuantity()
		{
			return m_itemQuantity;
		}

		private void SetValue(float val)
		{
			m_dissolve = val;
		}

		private float GetValue() 
		{ 
			return m_dissolve; 
		}

		private void Awake()
		{
			m_swimSpeed = m_defaultSwimSpeed;

			m_animator = GetComponent<Animator>();

			if (m_animator)
			{
				m_animator.SetBool(IS_MOVING, true);
				// Starts the animation at a random normalized time so fish do not move in step.
				m_animator.Play(0, -1, Random.value);
			}
			m_renderer = GetComponentInChildren<Renderer>();
			// Reading Renderer.material gives this fish its own material instance, so its dissolve
			// value does not affect other fish.
			m_material = m_renderer.material;

		}

		private void UpdateMaterials()
		{
			m_material.SetFloat(DISSOLVE_NAME, m_dissolve);
		}

		public void Init(FishSpawner fishSpawner)
		{
			m_fishSpawner = fishSpawner;

			GenerateDestinationPoint();

			// Places the fish on its first destination, so it has already arrived and picks a
			// fresh point on its first Update.
			transform.position = m_destinationPoint;
		}

		private void GenerateDestinationPoint()
		{
			m_destinationPoint = m_fishSpawner.GetRandomPoint();
		}

		public void SwimAway(Vector3 escapePoint)
		{
			m_isSwimmingAway = true;

			m_destinationPoint = escapePoint;
			m_swimSpeed = m_baitSwimSpeed;
		}

		private void Update()
		{
			if (m_isCaught) return;

			if (Vector3.Distance(transform.position, m_destinationPoint) < MIN_DISTANCE)
			{
				if (m_isSwimmingAway)
				{
					Destroy(gameObject);
				}
				else
				{
					if (m_currentBaitLogic)
					{
						m_currentBaitLogic.TriggerBait(this);
						// Cleared before the coroutine starts so the bait triggers only once per
						// attraction.
						m_currentBaitLogic = null;

						StartCoroutine(BaitReached());
					}

					// Zero speed comes from SetIdle; such a fish keeps its current point and stays
					// put.
					if (m_swimSpeed > 0)
					{
						GenerateDestinationPoint();
					}
				}
			}
			else
			{
				Quaternion targetDirection = Quaternion.LookRotation(m_destinationPoint - transform.position);

				transform.rotation = Quaternion.Slerp(transform.rotation, targetDirection, Time.deltaTime * ROTATION_SPEED);
				// The fish moves along its current heading rather than straight at the target, so
				// it curves in while the Slerp turns it.
				transform.Translate(transform.forward * m_swimSpeed / 100, Space.World);
			}

			if (m_destinationMarker != null)
			{
				if (m_debugLogDistance)
				{
					m_destinationMarker.transform.position = m_destinationPoint;
				}
				m_destinationMarker.SetActive(m_debugLogDistance);
			}
		}

		public void SetIdle(bool isCaught = false)
		{
			m_swimSpeed = 0;

			// A fish without an Animator skips this step.
			if (m_animator) m_animator.applyRootMotion = false;

			if (isCaught)
			{
				Dissolve();
				m_isCaught = true;
			}

			if (m_animator)
			{
				m_animator.SetBool(IS_MOVING, false);
			}
		}

		private IEnumerator BaitReached()
		{
			yield return new WaitForSeconds(AFTER_BAIT_SLOWDOWN_TIME);

			if (!m_isCaught && !m_isSwimmingAway)
			{
				m_swimSpeed = m_defaultSwimSpeed;
			}
		}

		public void AttractToBait(BaitLogic baitLogic)
		{
			m_destinationPoint = baitLogic.gameObject.transform.position;
			m_currentBaitLogic = baitLogic;
			m_swimSpeed = m_baitSwimSpeed;
		}

		private void Dissolve()
		{
			SetValue(DISSOLVE_START);
			m_tween = DOTween.To(GetValue, SetValue, DISSOLVE_END, m_dissolveTime)
			 .OnUpdate(UpdateMaterials)
			 .OnComplete(OnDissolveComplete)
			 .SetDelay(m_dissolveDelay);
		}


		private void OnDissolveComplete()
		{
			m_tween = null;

			if (m_destroyOnEnd)
			{
				Destroy(gameObject);
			}
		}
	}
}
