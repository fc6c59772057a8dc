/*
 * Builds the Unity.Properties bag for HQConnectionComponent. The Graph is exposed as one value.
 * The Foundations dictionary, from int keys to FoundationType, gets its own collection bag
 * registered so that visitors can step into each entry.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.BaseCamp;
using Oblelin.Game.BaseCamp.BasePlanning.Foundation;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the HQ connection graph and the foundation type of each tile.
	/// </summary>
	internal class Oblelin_Game_BaseCamp_HQConnectionComponent_PropertyBag : ContainerPropertyBag<HQConnectionComponent>
	{
		public Oblelin_Game_BaseCamp_HQConnectionComponent_PropertyBag()
		{
			AddProperty(new Graph_Property());
			// Registers the bag for Dictionary<int, FoundationType> so that a visitor reaching
			// Foundations can walk its key-value pairs.
			PropertyBag.RegisterDictionary<HQConnectionComponent, Dictionary<int, FoundationType>, int, FoundationType>();
			AddProperty(new Foundations_Property());
		}

		class Graph_Property : Property<HQConnectionComponent, ConnectionGraph>
		{
			public override string Name { get { return "Graph"; } }
			public override bool IsReadOnly { get { return false; } }
			public override ConnectionGraph GetValue(ref HQConnectionComponent container) => container.Graph;
			public override void SetValue(ref HQConnectionComponent container, ConnectionGraph value) => container.Graph = value;
		}

		class Foundations_Property : Property<HQConnectionComponent, Dictionary<int, FoundationType>>
		{
			public override string Name { get { return "Foundations"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Dictionary<int, FoundationType> GetValue(ref HQConnectionComponent container) => container.Foundations;
			/// <summary>
			/// Assigns the given dictionary to Foundations as a whole, rather than adding its
			/// entries into the existing one.
			/// </summary>
			public override void SetValue(ref HQConnectionComponent container, Dictionary<int, FoundationType> value) => container.Foundations = value;
		}
	}
}
