/*
 * Exposes WeatherComponent's WeatherId, a ConfigId from the engine database namespace, as a
 * writable Unity.Properties property so visitors can read or replace the identifier held by the
 * component.
 */
using Oblelin.Game.Weather;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_Weather_WeatherComponent_PropertyBag : ContainerPropertyBag<WeatherComponent>
	{
		public Oblelin_Game_Weather_WeatherComponent_PropertyBag()
		{
			AddProperty(new WeatherId_Property());
		}

		class WeatherId_Property : Property<WeatherComponent, Oblelin.Engine.Database.ConfigId>
		{
			public override string Name { get { return "WeatherId"; } }
			public override bool IsReadOnly { get { return false; } }
			public override Oblelin.Engine.Database.ConfigId GetValue(ref WeatherComponent container) => container.WeatherId;
			public override void SetValue(ref WeatherComponent container, Oblelin.Engine.Database.ConfigId value) => container.WeatherId = value;
		}
	}
}
