/*
 * Lets Unity Properties visitors get and set the non-public m_name string of EntityNameComponent
 * by reflection.
 */
using System.Reflection;
using Oblelin.Engine.GeneralECS.Common;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the name of an entity.
	/// </summary>
	internal class Oblelin_Engine_GeneralECS_Common_EntityNameComponent_PropertyBag : ContainerPropertyBag<EntityNameComponent>
	{
		public Oblelin_Engine_GeneralECS_Common_EntityNameComponent_PropertyBag()
		{
			AddProperty(new m_name());
		}

		class m_name : ReflectedMemberProperty<EntityNameComponent, string>
		{
			/// <summary>
			/// This string must equal the field's name, or GetField returns null.
			/// </summary>
			public m_name() : base(typeof(EntityNameComponent).GetField("m_name", BindingFlags.Instance | BindingFlags.NonPublic), "m_name") { }
		}
	}
}
