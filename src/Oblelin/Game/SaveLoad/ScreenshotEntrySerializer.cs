using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
	/// <summary>
	/// Serializer for the file "screenshot.jpg"
	/// Takes a screenshot when collecting data
	/// and caches it for when we get around to writing to file
	/// </summary>
	internal class ScreenshotEntrySerializer : ISaveFileEntrySerializer
	{
		private byte[] m_bytes;

		// ReSharper disable once UnusedMember.Local
		[RuntimeInitializeOnLoadMethod]
		private static void Setup()
		{
			SaveFileStructure.Add(SaveFileStructure.SCREENSHOT_ENTRY_NAME, new ScreenshotEntrySerializer());
		}

		public object Value => m_bytes;

		public void Clear()
		{
			m_bytes = null;
		}

		public void CollectData()
		{
			// Captured on every save, so collection has to run where a screenshot can be taken.
			m_bytes = ScreenshotUtils.Take();
		}

		public void Deserialize(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public Task RestoreData()
		{
			return Task.CompletedTask;
		}

		public byte[] Serialize()
		{
			return m_bytes;
		}
		
		public ISaveFileEntrySerializer Copy() => new ScreenshotEntrySerializer();
	}
}
