/*
 * Asset holding an array of terrain data records, creatable from the editor's Create menu.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using UnityEngine;

namespace Engine.ZoneManagement
{
	[CreateAssetMenu( fileName = "TerrainDataConfig", menuName = "Oblelin/Config/TerrainData" )]
	[PreferBinarySerialization]
	public class TerrainDataConfig : DatabaseObject
	{
		[field: SerializeField]
		public MapTerrainData[] Data { get; set; }
	}
}
