/*
 * Shows a character's class in the handbook by setting its localization key as text.
 */
using System.Threading;
using Oblelin.Engine.UI;
using Oblelin.Game.Localization;
using UnityEngine;

namespace Oblelin.Game.UI
{
	public class HandbookCharacterClassView : ViewUI<HandbookItemData>
	{
		[SerializeField] private TextTarget m_textTarget;

		protected override void Refresh(IAnimationProcess process, bool instant, CancellationToken cancellationToken)
		{
			if (Data.ItemData is Character.CharacterEntityConfig config)
			{
				// A character with no class component gets empty text, while item data that is not
				// a character config leaves the text unchanged.
				if (config.TryGetComponentData(out CharacterClassComponent component))
				{
					m_textTarget.Set(component.Class.ToLocalizationKey());
				}
				else
				{
					m_textTarget.Set(string.Empty);
				}
			}
		}
	}
}
