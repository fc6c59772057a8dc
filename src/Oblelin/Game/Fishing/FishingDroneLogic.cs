/*
 * Drives the fishing drone once it has arrived. It listens for a fish taking the bait, opens a
 * catch window as long as that fish's catch time, and turns the catch input into a dive animation.
 * When OnGrabFishAnimationEvent runs, the flag set at input time decides the outcome. A success
 * stores the fish in the warehouse, grants mastery points and spends action points; a failure
 * sends one fish swimming away. Scan and lazer effects are paired with start and stop sounds, and
 * the navigation component reads IsDiving and GetBaitedFish to steer the dive.
 */
using System.Collections;
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Input;
using Oblelin.Game.Item;
using Oblelin.Game.Storage;
using Game.Character.Scripts.Mastery;
using UnityEngine;
using UnityEngine.VFX;
using Oblelin.Game.ActionPoint;

namespace Oblelin.Game.Fishing {
    public class FishingDroneLogic : MonoBehaviour {
        // Variables

        private const string DIVE = "Dive";
        private Animator m_animator;
        [SerializeField] private GameObject m_scanEffect;
        [SerializeField] private VisualEffect m_waterSplashVFX;
        [SerializeField] private Transform m_fishHoldPoint;

        [SerializeField] private AK.Wwise.Event m_scanStartEvent;
        [SerializeField] private AK.Wwise.Event m_scanStopEvent;
        [SerializeField] private AK.Wwise.Event m_baitTriggeredSFX;
        [SerializeField] private AK.Wwise.Event m_catchSFX; // player catches
        [SerializeField] private AK.Wwise.Event m_absorbStartEvent;
        [SerializeField] private AK.Wwise.Event m_absorbStopEvent;


        /// <summary>
        /// The fish that last took the bait; cleared after a catch or a miss, and read by the
        /// navigation component to dive toward it.
        /// </summary>
        private FishLogic m_baitedFish;
        /// <summary>
        /// Seconds left to catch the baited fish; Update counts it down, and only a positive value
        /// at input time makes the catch succeed.
        /// </summary>
        private float m_catchTime;
        private FishManager m_fishManager;
        private FishingDroneNavigationLogic m_fishingDroneNavigationLogic;
        /// <summary>
        /// Decided when the catch input fires and read later by the grab event, so the outcome is
        /// fixed when the button is pressed, not when the grab happens.
        /// </summary>
        private bool m_fishCaught;

        [SerializeField] private VisualEffect m_lazerVFX;

        private bool m_isDiving;


        // Methods

        public FishLogic GetBaitedFish() {
            return m_baitedFish;
        }

        public void SetFishManager(FishManager fishManager) {
            m_fishManager = fishManager;
        }

        public bool IsDiving() {
            return m_isDiving;
        }

        private void Awake() {
            m_animator = GetComponent<Animator>();
            m_fishingDroneNavigationLogic = GetComponentInParent<FishingDroneNavigationLogic>();
            // Starts stopped so the beam shows only during LazerSequence.
            m_lazerVFX.Stop();
            EventBus.AddListener<FishLogic>(FishingEvents.BAIT_TRIGGERED, OnBaitTriggered);
        }

        private void OnDestroy() {
            StopSounds();
            EventBus.RemoveListener<FishLogic>(FishingEvents.BAIT_TRIGGERED, OnBaitTriggered);
        }

        private void StopSounds() {
            m_scanStopEvent.Post(gameObject);
            m_absorbStopEvent.Post(gameObject);
        }

        private void Update() {
            // Input is ignored until the manager is assigned and the drone has reached its
            // destination.
            if (m_fishManager == null || !m_fishingDroneNavigationLogic.HasArrived()) {
                return;
            }

            #region Input

            if (InputManager.Fishing.CatchFish.triggered) {
                m_catchSFX.Post(gameObject);
                // The dive plays on every press, hit or miss; only the outcome flag differs.
                m_animator.SetTrigger(DIVE);

                // Example: the bait event sets a catch time of 2 s; a press 1.5 s later sees 0.5
                // left and succeeds, while a press after 2.1 s sees a value at or below zero and
                // fails.
                if (m_catchTime > 0 && m_baitedFish) {
                    m_fishCaught = true;
                } else {
                    m_fishCaught = false;
                }
            }


            if (InputManager.Fishing.Cancel.triggered) {
                EventBus.Dispatch(FishingEvents.CANCEL_FISHING);
            }

            #endregion

            // The countdown stops once the value is no longer positive, so it can end slightly
            // below zero.
            if (m_catchTime > 0) {
                m_catchTime -= Time.deltaTime;
            }
        }

        private void MakeFishSwimAway(FishLogic fish) {
            if (fish == null) {
                return;
            }

            // Sends the fish to the manager's escape point and removes it from the manager's
            // tracking.
            fish.SwimAway(m_fishManager.GetEscapePoint());
            m_fishManager.RemoveFish(fish, false);
        }


        #region Animation Events

        public void SetDiving(bool isDiving) {
            m_isDiving = isDiving;
        }

        #endregion

        public void EnableScan(bool enableScan) {
            // Sounds are posted only when the scan object's active state actually changes, so the
            // navigation's calls on every frame stay silent.
            if (enableScan && !m_scanEffect.activeSelf) {
                m_scanStartEvent.Post(gameObject);
            } else if (!enableScan && m_scanEffect.activeSelf) {
                m_scanStopEvent.Post(gameObject);
            }
            m_scanEffect.SetActive(enableScan);
        }

        private void OnBaitTriggered(FishLogic fishLogic) {
            m_baitedFish = fishLogic;
            // A new bait event replaces any earlier baited fish and restarts the catch window.
            m_catchTime = fishLogic.GetCatchTime();
            m_baitTriggeredSFX.Post(gameObject);
        }

        /// <summary>
        /// Delays the cancel by one second, which lets the 0.75 s LazerSequence started with it
        /// finish.
        /// </summary>
        private IEnumerator CancelFishing() {
            yield return new WaitForSeconds(1.0f);
            EventBus.Dispatch(FishingEvents.CANCEL_FISHING);
        }

        private void OnGrabFishAnimationEvent() {
            PlayWaterSplashEffect();

            // Unity's object check also treats a destroyed fish as absent.
            if (m_fishCaught && m_baitedFish) {
                CatchFishSuccess();
            } else {
                CatchFishFail();
            }
        }

        private void CatchFishSuccess() {
            StartCoroutine(LazerSequence());
            var playerEntity = Singleton<GameData>.Instance.PlayerEntity;

            const NonCombatMasteryType masteryType =
                NonCombatMasteryType.Gathering;
            var warehouse =
                Singleton<InventorySystem>.Instance.GetStorage(Game.Storage.StorageType.Warehouse);

            // A successful roll, based on the player's gathering mastery, adds one extra fish to
            // the stored quantity.
            var extraItem =
                NonCombatMasteryHelper.RollHarvestingExtraItemChance(playerEntity, masteryType);

            ItemQuantity itemQuantity = m_baitedFish.GetItemQuantity();
            var totalItem = new ItemQuantity(itemQuantity.Config,
                itemQuantity.Quantity + (extraItem ? 1 : 0));

            // Notes: Will generally not be null or a ItemQuantity.Empty.
            if (warehouse != null && totalItem != ItemQuantity.Empty) {
                warehouse.Add(totalItem);
            }

            // Dispatched even when the warehouse is missing, and the quantity includes any bonus
            // fish.
            EventBus.Dispatch(FishingEvents.FISH_CAUGHT, totalItem);

            var (entity, gatheringType, masteryPoints) = (playerEntity, masteryType, m_baitedFish.GatheringMasteryPoints);
            // The mastery points come from the fish's own value, are cast to float for the event
            // payload, and are broadcast to the player entity.
            EventBus.Broadcast(MasteryEvents.NONCOMBAT_MASTERY_POINTS_RECEIVED, (entity, gatheringType, (float)masteryPoints), playerEntity);

            // The manager stops tracking the fish before it is attached to the hold point.
            m_fishManager.RemoveFish(m_baitedFish, false);

            // Parks the fish at the hold point, rotated -90 degrees on X, and idles it so it stays
            // there.
            m_baitedFish.transform.parent = m_fishHoldPoint;
            m_baitedFish.transform.position = m_fishHoldPoint.position;
            m_baitedFish.transform.rotation = Quaternion.Euler(-90, 0, 0);
            m_baitedFish.SetIdle(true);
            // Cleared so a later grab cannot catch the same fish again.
            m_baitedFish = null;

            var cost = SingletonScriptableObject<ActionPointConfig>.Instance.FishingCost;
            // The configured cost is cast to uint; if no points remain, fishing is cancelled after
            // a delay.
            Singleton<ActionPointManager>.Instance.SpendActionPoint((uint)cost);

            if (Singleton<ActionPointManager>.Instance.CurrentActionPoints == 0) {
                StartCoroutine(CancelFishing());
            }
        }

        /// <summary>
        /// Tries the baited fish first, then the manager's attracted fish, then a random one, so a
        /// miss scares away at most one fish.
        /// </summary>
        private void CatchFishFail() {
            if (m_baitedFish) {
                MakeFishSwimAway(m_baitedFish);
                m_baitedFish = null;
            }
            else if (m_fishManager.GetAttractedFish()) {
                MakeFishSwimAway(m_fishManager.GetAttractedFish());
                m_fishManager.ResetAttractedFish();
            }else {
                MakeFishSwimAway(m_fishManager.GetRandomFish());
            }
        }

        /// <summary>
        /// Plays the absorb beam for 0.75 s with matching start and stop sounds.
        /// </summary>
        IEnumerator LazerSequence() {
            m_lazerVFX.Play();
            m_absorbStartEvent.Post(gameObject);        
            yield return new WaitForSeconds(0.75f);
            m_lazerVFX.Stop();
            m_absorbStopEvent.Post(gameObject);
        }

        private void PlayWaterSplashEffect() {
            // Detaching the splash from the drone leaves it where it started, even as the drone
            // keeps moving.
            m_waterSplashVFX.transform.parent = null;
            m_waterSplashVFX.transform.position = transform.position;
            m_waterSplashVFX.gameObject.SetActive(true);
            m_waterSplashVFX.Play();
        }
    }
}
