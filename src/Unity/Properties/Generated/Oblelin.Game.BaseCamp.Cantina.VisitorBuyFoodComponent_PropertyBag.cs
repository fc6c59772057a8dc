/*
 * Gives VisitorBuyFoodComponent a Unity.Properties bag whose two properties access its members
 * directly, without reflection; visitors walk them in the order the constructor adds them.
 */
using Oblelin.Engine.Database;
using Oblelin.Game.BaseCamp.Cantina;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the food a visitor buys and whether it is the visitor's favourite.
	/// </summary>
	internal class Oblelin_Game_BaseCamp_Cantina_VisitorBuyFoodComponent_PropertyBag : ContainerPropertyBag<VisitorBuyFoodComponent>
	{
		public Oblelin_Game_BaseCamp_Cantina_VisitorBuyFoodComponent_PropertyBag()
		{
			AddProperty(new Value_Property());
			AddProperty(new IsFavourite_Property());
		}

		class Value_Property : Property<VisitorBuyFoodComponent, ConfigId>
		{
			public override string Name { get { return "Value"; } }
			/// <summary>
			/// Not read-only, so a visitor that loads data can write this member back through
			/// SetValue.
			/// </summary>
			public override bool IsReadOnly { get { return false; } }
			public override ConfigId GetValue(ref VisitorBuyFoodComponent container) => container.Value;
			/// <summary>
			/// The container comes by ref so that, if it is a struct, the write lands in the
			/// caller's instance rather than in a copy.
			/// </summary>
			public override void SetValue(ref VisitorBuyFoodComponent container, ConfigId value) => container.Value = value;
		}

		class IsFavourite_Property : Property<VisitorBuyFoodComponent, bool>
		{
			public override string Name { get { return "IsFavourite"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref VisitorBuyFoodComponent container) => container.IsFavourite;
			public override void SetValue(ref VisitorBuyFoodComponent container, bool value) => container.IsFavourite = value;
		}
	}
}
