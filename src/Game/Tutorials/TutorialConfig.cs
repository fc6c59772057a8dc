/*
 * Database asset holding one tutorial's pages. TutorialHelper shows these pages and uses the
 * asset's Id to unlock a handbook entry.
 */
using Oblelin.Engine.Database;
using JetBrains.Annotations;
using UnityEngine;

namespace Game.Tutorials
{
	[CreateAssetMenu(fileName = "TutorialConfig", menuName = "Oblelin/Config/TutorialConfig")]
	public class TutorialConfig : DatabaseObject
	{
		[SerializeField] private TutorialPageData[] m_tutorialPageData = default;


		[PublicAPI]
		public TutorialPageData[] TutorialPageData
		{
			get => m_tutorialPageData;
		}
	}
}
