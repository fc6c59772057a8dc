/*
 * Builds the Unity.Properties bag for ActivationActionStateManager.Data. It exposes one dictionary
 * from UniqueId to bool and registers the dictionary type so that visitors can walk each pair.
 */
using System.Collections.Generic;
using Oblelin.Engine;
using Oblelin.Game.SaveLoad;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes whether each activation action has run, keyed by its unique id.
	/// </summary>
	internal class Oblelin_Game_SaveLoad_ActivationActionStateManager_Data_PropertyBag : ContainerPropertyBag<ActivationActionStateManager.Data>
	{
		public Oblelin_Game_SaveLoad_ActivationActionStateManager_Data_PropertyBag()
		{
			// Registers a bag for Dictionary<UniqueId, bool> so that each key and its flag can be
			// visited; keys stay unique by the dictionary's own rule.
			PropertyBag.RegisterDictionary<ActivationActionStateManager.Data, Dictionary<UniqueId, bool>, UniqueId, bool>();
			AddProperty(new ActivationStates_Property());
		}

		class ActivationStates_Property : Property<ActivationActionStateManager.Data, Dictionary<UniqueId, bool>>
		{
			public override string Name { get { return "ActivationStates"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Dictionary<UniqueId, bool> GetValue(ref ActivationActionStateManager.Data container) => container.ActivationStates;
			public override void SetValue(ref ActivationActionStateManager.Data container, Dictionary<UniqueId, bool> value) => container.ActivationStates = value;
		}
	}
}
