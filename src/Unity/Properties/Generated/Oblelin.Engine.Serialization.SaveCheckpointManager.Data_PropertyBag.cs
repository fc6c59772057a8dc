/*
 * Lets Unity Properties visitors read and write the two int fields of SaveCheckpointManager.Data,
 * QuestObjectiveIndex and QuestIndex. The objective index is added first, so visitors meet it
 * before the quest index.
 */
using Oblelin.Engine.Serialization;

namespace Unity.Properties.Generated
{
	/// <summary>
	/// Exposes the quest and objective index of the last checkpoint.
	/// </summary>
	internal class Oblelin_Engine_Serialization_SaveCheckpointManager_Data_PropertyBag : ContainerPropertyBag<SaveCheckpointManager.Data>
	{
		public Oblelin_Engine_Serialization_SaveCheckpointManager_Data_PropertyBag()
		{
			AddProperty(new QuestObjectiveIndex_Property());
			AddProperty(new QuestIndex_Property());
		}

		class QuestObjectiveIndex_Property : Property<SaveCheckpointManager.Data, int>
		{
			/// <summary>
			/// Lookups by name use these exact strings.
			/// </summary>
			public override string Name { get { return "QuestObjectiveIndex"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref SaveCheckpointManager.Data container) => container.QuestObjectiveIndex;
			/// <summary>
			/// Any int is stored as given, and no check ties it to a valid index.
			/// </summary>
			public override void SetValue(ref SaveCheckpointManager.Data container, int value) => container.QuestObjectiveIndex = value;
		}

		class QuestIndex_Property : Property<SaveCheckpointManager.Data, int>
		{
			public override string Name { get { return "QuestIndex"; } }
			public override bool IsReadOnly { get { return false; } }
			public override int GetValue(ref SaveCheckpointManager.Data container) => container.QuestIndex;
			/// <summary>
			/// The container comes by ref, so writes reach the caller's data and not a copy.
			/// </summary>
			public override void SetValue(ref SaveCheckpointManager.Data container, int value) => container.QuestIndex = value;
		}
	}
}
