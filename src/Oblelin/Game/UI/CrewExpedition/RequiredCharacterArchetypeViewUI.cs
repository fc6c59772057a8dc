/*
 * Shows one required archetype for a mission. The required level goes into the level text's first
 * parameter, and the archetype's icon comes from GlobalUIConfig. Whether the requirement is met is
 * sent through m_dispatcher as the MetRequirment event. UIEvent is published as AdditionalEvents,
 * and LinkedDispatcher exposes the same dispatcher.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.Database;
using Oblelin.Engine.UI;
using Game.CrewExpedition;
using UnityEngine;
using UnityEngine.UI;

namespace Oblelin.Game.UI.CrewExpedition
{
	public class RequiredCharacterArchetypeViewUI : ViewUI<RequiredCharacterArchetypeData>, IUICustomEventProvider {
		private static readonly Type s_additionalEvents = typeof(UIEvent);

		public Type AdditionalEvents { get => s_additionalEvents; }

		[SerializeField]
		private UIEventDispatcher m_dispatcher;
		[SerializeField]
		private TextFormatterComponent m_levelText;
		[SerializeField]
		private Image m_archetypeIcon;

		public UIEventDispatcher LinkedDispatcher => m_dispatcher;

		protected override void Refresh(IAnimationProcess process, bool instant, System.Threading.CancellationToken cancellationToken)
		{
			var data = this.Data;
			var archetypeData = data.RequiredArchetypeData;

			m_levelText.SetParameter(0, archetypeData.RequiredLevel.ToString());
			m_archetypeIcon.TrySetSprite(
				SingletonScriptableObject<GlobalUIConfig>.Instance.GetBaseAttributeIcon(
					archetypeData.CharacterArchetype));
			// MetRequirment carries true when the requirement is met, letting the prefab switch its met and
			// unmet looks.
			m_dispatcher.Dispatch((UIEventMask)UIEvent.MetRequirment, data.RequireMeet);
		}
	}
}
