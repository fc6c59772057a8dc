/*
 * Builds the Unity.Properties bag for the nested SceneWeatherPersistentData. It reaches four
 * private fields through reflection: the time-of-day pool list, two SceneWeatherData values and a
 * flag. The list type gets its own bag first so that visitors can step into each TimeOfDay.
 * Visitors reach the properties in the order the constructor adds them.
 */
using System.Collections.Generic;
using System.Reflection;
using Oblelin.Game;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the saved weather: the time of day pool, the current weather and the next zone's weather.
	/// </summary>
	internal class Oblelin_Game_SceneWeatherController_SceneWeatherPersistentData_PropertyBag : ContainerPropertyBag<SceneWeatherController.SceneWeatherPersistentData>
	{
		public Oblelin_Game_SceneWeatherController_SceneWeatherPersistentData_PropertyBag()
		{
			// Registers List<TimeOfDay> so that the pool's elements can be visited one by one.
			PropertyBag.RegisterList<SceneWeatherController.SceneWeatherPersistentData, List<TimeOfDay>, TimeOfDay>();
			AddProperty(new m_timeOfDayPool());
			AddProperty(new m_weatherData());
			AddProperty(new m_nextZoneWeather());
			AddProperty(new m_hasNextZoneWeather());
		}

		class m_timeOfDayPool : ReflectedMemberProperty<SceneWeatherController.SceneWeatherPersistentData, List<TimeOfDay>>
		{
			public m_timeOfDayPool() : base(typeof(SceneWeatherController.SceneWeatherPersistentData).GetField("m_timeOfDayPool", BindingFlags.Instance | BindingFlags.NonPublic), "m_timeOfDayPool") { }
		}

		class m_weatherData : ReflectedMemberProperty<SceneWeatherController.SceneWeatherPersistentData, SceneWeatherData>
		{
			public m_weatherData() : base(typeof(SceneWeatherController.SceneWeatherPersistentData).GetField("m_weatherData", BindingFlags.Instance | BindingFlags.NonPublic), "m_weatherData") { }
		}

		/// <summary>
		/// GetField must find a non-public instance field named exactly m_nextZoneWeather on
		/// SceneWeatherPersistentData.
		/// </summary>
		class m_nextZoneWeather : ReflectedMemberProperty<SceneWeatherController.SceneWeatherPersistentData, SceneWeatherData>
		{
			public m_nextZoneWeather() : base(typeof(SceneWeatherController.SceneWeatherPersistentData).GetField("m_nextZoneWeather", BindingFlags.Instance | BindingFlags.NonPublic), "m_nextZoneWeather") { }
		}

		class m_hasNextZoneWeather : ReflectedMemberProperty<SceneWeatherController.SceneWeatherPersistentData, bool>
		{
			public m_hasNextZoneWeather() : base(typeof(SceneWeatherController.SceneWeatherPersistentData).GetField("m_hasNextZoneWeather", BindingFlags.Instance | BindingFlags.NonPublic), "m_hasNextZoneWeather") { }
		}
	}
}
