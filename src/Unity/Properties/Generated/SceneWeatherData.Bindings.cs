/*
 * Exposes SceneWeatherData's TimeOfDay and WeatherType to Unity.Properties as two writable
 * properties. They are added in that order, so visitors meet time of day before weather type. Both
 * getters and setters go straight to the container's members through a ref, so a set changes the
 * caller's instance.
 */
using Oblelin.Game;

namespace Unity.Properties.Generated
{
	internal class Oblelin_Game_SceneWeatherData_PropertyBag : ContainerPropertyBag<SceneWeatherData>
	{
		public Oblelin_Game_SceneWeatherData_PropertyBag()
		{
			AddProperty(new TimeOfDay_Property());
			AddProperty(new WeatherType_Property());
		}

		class TimeOfDay_Property : Property<SceneWeatherData, TimeOfDay>
		{
			public override string Name { get { return "TimeOfDay"; } }
			public override bool IsReadOnly { get { return false; } }
			public override TimeOfDay GetValue(ref SceneWeatherData container) => container.TimeOfDay;
			public override void SetValue(ref SceneWeatherData container, TimeOfDay value) => container.TimeOfDay = value;
		}

		class WeatherType_Property : Property<SceneWeatherData, WeatherType>
		{
			public override string Name { get { return "WeatherType"; } }
			public override bool IsReadOnly { get { return false; } }
			public override WeatherType GetValue(ref SceneWeatherData container) => container.WeatherType;
			public override void SetValue(ref SceneWeatherData container, WeatherType value) => container.WeatherType = value;
		}
	}
}
