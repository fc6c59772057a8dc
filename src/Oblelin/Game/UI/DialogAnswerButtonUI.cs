using System.Threading;
using System.Threading.Tasks;
using Oblelin.Engine.UI;
using TMPro;
using UnityEngine;

namespace Oblelin.Game.UI
{
	public class DialogAnswerButtonUI : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI m_index;
		[SerializeField] private TextMeshProUGUI m_text;
		[SerializeField] private OblelinButton	 m_button;

		private UICancellationScope m_cancellationScope;

		public async Task WaitForAnswer(string answer, int index, CancellationToken cancellationToken)
		{
			using (m_cancellationScope = new UICancellationScope(cancellationToken))
			{
				m_index.text = (index + 1).ToString();
				m_text.text  = answer;

				await UITaskUtils.WaitForUnityEvent(m_button.OnClick, m_cancellationScope.Token);
			}
		}
		
		private void OnDisable()
		{
			if (m_cancellationScope != null)
			{
				m_cancellationScope.Cancel();
			}
		}
	}
}
