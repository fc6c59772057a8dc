/*
 * Exposes the HasExecuted flag of the global-namespace ScriptableEventData type to
 * Unity.Properties; the global:: prefix binds to the top-level type rather than any same-named
 * type in scope.
 */
namespace Unity.Properties.Generated
{
	internal class ScriptableEventData_PropertyBag : ContainerPropertyBag<global::ScriptableEventData>
	{
		public ScriptableEventData_PropertyBag()
		{
			AddProperty(new HasExecuted_Property());
		}

		class HasExecuted_Property : Property<global::ScriptableEventData, bool>
		{
			public override string Name { get { return "HasExecuted"; } }
			public override bool IsReadOnly { get { return false; } }
			public override bool GetValue(ref global::ScriptableEventData container) => container.HasExecuted;
			public override void SetValue(ref global::ScriptableEventData container, bool value) => container.HasExecuted = value;
		}
	}
}
