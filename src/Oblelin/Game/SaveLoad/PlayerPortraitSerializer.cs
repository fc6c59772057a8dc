using System.Threading.Tasks;
using UnityEngine;

namespace Oblelin.Game.SaveLoad
{
	/// <summary>
	/// Serializer for the file "portrait.jpg"
	/// Takes in the Texture2D for the player portrait, encodes to PNG
	/// and caches it for when we get around to writing to file
	/// </summary>
	public class PlayerPortraitSerializer : ISaveFileEntrySerializer
	{
		private byte[] m_bytes;

		// ReSharper disable once UnusedMember.Local
		[RuntimeInitializeOnLoadMethod]
		private static void Setup()
		{
			SaveFileStructure.Add(SaveFileStructure.PORTRAIT_ENTRY_NAME, new PlayerPortraitSerializer());
		}

		public object Value => m_bytes;

		public void Clear()
		{
			m_bytes = null;
		}

		public void CollectData()
		{
			var texture = Engine.Singleton<GameData>.Instance.PlayerPortrait;
			// With no portrait an empty array is written, so the zip entry is still created.
			if (texture == null)
			{
				m_bytes = System.Array.Empty<byte>();
				return;
			}

			m_bytes = texture.EncodeToPNG();
		}

		public void Deserialize(byte[] bytes)
		{
			m_bytes = bytes;
		}

		public Task RestoreData()
		{
			// An empty array passes this check; LoadImage then fails and the placeholder texture
			// is assigned anyway.
			if (m_bytes != null)
			{
				// 2x2 is a placeholder; LoadImage resizes the texture to the decoded image.
				var texture = new Texture2D(2, 2);
				texture.LoadImage(m_bytes);
				Engine.Singleton<GameData>.Instance.PlayerPortrait = texture;
			}

			return Task.CompletedTask;
		}

		public byte[] Serialize()
		{
			return m_bytes;
		}
		
		public ISaveFileEntrySerializer Copy() => new PlayerPortraitSerializer();
	}
}
