using Oblelin.Engine.GeneralECS.Common;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// UnityInstanceComponent has no properties in its bag; its game object is not saved.
	/// </summary>
	internal class Oblelin_Engine_GeneralECS_Common_UnityInstanceComponent_PropertyBag : ContainerPropertyBag<UnityInstanceComponent>
	{
		public Oblelin_Engine_GeneralECS_Common_UnityInstanceComponent_PropertyBag()
		{
		}
	}
}
