using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using UnityEngine;

namespace Engine.ZoneManagement
{
	/// <summary>
	/// Stored binary through PreferBinarySerialization, which keeps large terrain arrays small on
	/// disk.
	/// </summary>
	[CreateAssetMenu( fileName = "TerrainDataConfig", menuName = "Oblelin/Config/TerrainData" )]
	[PreferBinarySerialization]
	public class TerrainDataConfig : DatabaseObject
	{
		/// <summary>
		/// SerializeField on an auto-property only reaches the backing field when given a field:
		/// target.
		/// </summary>
		[SerializeField]
		public MapTerrainData[] Data { get; set; }
	}
}
