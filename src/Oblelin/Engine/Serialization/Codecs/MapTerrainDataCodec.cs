using System.Collections.Generic;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;
using Oblelin.Game.BaseCamp.BasePlanning.Terrain;
using Unity.Entities;

namespace Oblelin.Engine.Serialization.Codecs
{
    /// <summary>
    /// Saves terrain tiles as packed value to index list, and leaves out every tile equal to Empty.
    /// </summary>
    public class MapTerrainDataCodec : IComponentCodec
    {
        private struct SerializedMapTerrainData
        {
            public Dictionary<int, int[]> Data;
            public int Size;
        }

        public DataContainer Encode(EntityManager entityManager, Entity source)
        {
            var buff = entityManager.GetBuffer<MapTerrainData>(source);
            var terrainData = new SerializedMapTerrainData();
            // Each packed tile value maps to the indices that hold it. For example, tiles 3 and 7
            // with value 0x1234 give {0x1234: [3, 7]}.
            var encodedDataMap = new Dictionary<int, List<int>>();

            //Optimize the storage of this data.
            //Empty tiles are by far the most common element, so we encode all tiles
            //to an integer key / array map and use that for serialization, rather than storing each
            //terrain data y. index. This is a much more optimal way to store large datasets of common values.
            //If serializing large terrain datasets becomes a performance bottleneck in the future,
            //we can encode to/from a byte array instead of using this key/value dictionary,
            //since a key/value dictionary will have a lot of overhead when serializing. 
            int buildable = EncodeData(MapTerrainData.Empty);
            for (int i = 0; i < buff.Length; i++)
            {
                var data = buff[i];

                int encodedData = EncodeData(data);
                // Tiles that pack to the same value as Empty are not stored; Decode fills every
                // slot with Empty first.
                if (encodedData != buildable)
                {
                    if (!encodedDataMap.ContainsKey(encodedData))
                    {
                        // Each new list reserves half the buffer length up front, which trades
                        // memory for fewer regrowths on large maps.
                        encodedDataMap.Add(encodedData, new List<int>(buff.Length/2));
                    }

                    encodedDataMap[encodedData].Add(i);
                }
            }
            
            terrainData.Data = new Dictionary<int, int[]>(encodedDataMap.Count);
            terrainData.Size = buff.Length;

            //No import array API, unity's extension of the deserializer requires us to allocate.
            foreach (var dap in encodedDataMap)
            {
                terrainData.Data.Add(dap.Key, dap.Value.ToArray());
            }

            return new DataContainer
            {
                TypeId = SerializationSettings.Instance.GetTypeId(typeof(MapTerrainData)),
                Data = terrainData
            };
        }

        public void Decode(EntityManager entityManager, DataContainer source, Entity dest)
        {
            var buff = entityManager.AddBuffer<MapTerrainData>(dest);
            var terrainData = (SerializedMapTerrainData)source.Data;

            // Every slot must be written, because ResizeUninitialized leaves memory undefined and
            // only tiles that are not Empty are listed.
            buff.ResizeUninitialized(terrainData.Size);
            for (int i = 0; i < terrainData.Size; i++)
            {
                 buff[i] = MapTerrainData.Empty;
            }

            foreach (var dk in terrainData.Data)
            {
                MapTerrainData data = DecodeData(dk.Key);
                foreach (var v in dk.Value)
                {
                    buff[v] = data;
                }
            }
        }

        /// <summary>
        /// Packs a tile into 21 bits: bits 0-3 hold EntryTileCount, 4-11 FoundationType, 12-19
        /// TerrainType and bit 20 IsBuildable. EntryTileCount above 15 and enum values above 255
        /// are truncated by the masks.
        /// </summary>
        public int EncodeData(in MapTerrainData data)
        {
            int offset = 0;
            return EncodeValue(data.EntryTileCount, 4, 15, ref offset) |
                   EncodeValue((int)data.FoundationType, 8, 255, ref offset) |
                   EncodeValue((int)data.TerrainType, 8, 255, ref offset) |
                   EncodeValue(data.IsBuildable ? 1 : 0, 1, 1, ref offset);
        }

        int EncodeValue(int value, int sizeInBits, int bitMask, ref int offsetInBits)
        {
            // The value is masked before it is shifted so it cannot spill into the next field. For
            // example, 5 with mask 15 at offset 4 gives 0x50.
            int result = (value & bitMask) << offsetInBits;
            offsetInBits += sizeInBits;
            return result;
        }

        int DecodeValue(int value, int sizeInBits, int bitMask, ref int offsetInBits)
        {
            int result = (value >> offsetInBits) & bitMask;
            offsetInBits += sizeInBits;
            return result;
        }

        /// <summary>
        /// The field order and widths must match EncodeData exactly, or saved tiles decode into the
        /// wrong fields.
        /// </summary>
        public MapTerrainData DecodeData(int data)
        {
            int offset = 0;
            return new MapTerrainData
            {
                EntryTileCount = DecodeValue(data, 4, 15, ref offset),
                FoundationType = (FoundationType)DecodeValue(data, 8, 255, ref offset),
                TerrainType = (TerrainType)DecodeValue(data, 8, 255, ref offset),
                IsBuildable = DecodeValue(data, 1, 1, ref offset) > 0
            };
        }
    }
}
