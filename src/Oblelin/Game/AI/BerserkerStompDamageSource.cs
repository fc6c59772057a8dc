/*
 * Damage source for a stomp. Stomp scales damage by the config curve, evaluated at the stomp
 * count, then deals it at the source's position. It uses RageDamageDealer in rage mode and the
 * normal DamageDealer otherwise.
 */
using Game.Combat.Scripts.Weapons_New;
using Game.Combat.Scripts.Weapons_New.DamageSources;
using UnityEngine;


namespace Oblelin.Game.AI
{
	public class BerserkerStompDamageSource : BaseDamageSource<BerserkerStompDamageSourceConfig>
	{
		public BerserkerCharacterLogic Berserker { get; set; }
		public BaseDamageDealer RageDamageDealer { get; set; }

		public override void Init()
		{
			
		}

		public override void Destroy()
		{
			
		}

		public void Stomp(int stompCount)
		{
			if (Berserker.RageMode)
			{
				// Example: if the curve returns 1.5 at 3, a count of 3 applies a 1.5 multiplier.
				RageDamageDealer.DamageHandler.ApplyDamageMultiplier(Config.StompMultiplierCuve.Evaluate(stompCount));
				RageDamageDealer.DealTo(this, transform.position);
				return;
			}
			
			DamageDealer.DamageHandler.ApplyDamageMultiplier(Config.StompMultiplierCuve.Evaluate(stompCount));
			DamageDealer.DealTo(this, transform.position);
		}
	}
}
