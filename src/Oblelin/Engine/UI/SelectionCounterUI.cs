/*
 * Shows the selection position as "current/total", with each number in its own colour. The label
 * is rebuilt on setup and on every selection change.
 */
using TMPro;
using UnityEngine;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
	public class SelectionCounterUI : SelectionView
	{
		[SerializeField]
		private TMP_Text m_countLabel;

		[SerializeField]
		private Color m_currentColor;

		[SerializeField]
		private Color m_countColor;

		private void Awake()
		{
			m_countLabel = GetComponent<TMP_Text>();
		}

		protected override void Initialize()
		{
			UpdateLabel();
		}

		protected override void OnSelect(int index, bool instant)
		{
			UpdateLabel();
		}

		private void UpdateLabel()
		{
			m_countLabel.richText = true;
			// SelectedIndex is zero-based, so it is shown plus one: index 2 of 5 reads 3/5.
			m_countLabel.text = $"{(m_currentColor.ApplyToText(List.SelectedIndex + 1))}/{m_countColor.ApplyToText(List.Count)}";
		}
	}
}
