/*
 * A serializable value holding the grass generation parameters: density, seed, deviation and map
 * size. Equality compares the fields one by one, and the hash is consistent with that equality, so
 * two parameter sets can be compared or used as keys.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.Grass
{
	[Serializable]
	public struct GenerationData
	{
		public GenerationData(float density, int seed, Vector2 deviation, Vector2Int mapSize)
		{
			Density = density;
			Seed = seed;
			Deviation = deviation;
			MapSize = mapSize;
		}
		
		public float Density;
		public int Seed;
		public Vector2 Deviation;
		public Vector2Int MapSize;

		#region SERILIZATION

		public bool Equals(GenerationData other)
		{
			return Density.Equals(other.Density) && Seed == other.Seed && Deviation.Equals(other.Deviation) && MapSize.Equals(other.MapSize);
		}

		public override bool Equals(object obj)
		{
			if (obj is GenerationData)
			{
				GenerationData data = (GenerationData) obj;
				return Equals(data); 
			}

			return false;
		}

		public override int GetHashCode()
		{
			// Each member hash is multiplied by 397 and the results are XORed. Values that are
			// equal by Equals always produce the same hash.
			return Density.GetHashCode()*397 ^ Seed * 397 ^ Deviation.GetHashCode()*397 ^ MapSize.GetHashCode();
		}

		#endregion
	}
}
