/*
 * Abstract read-only list of equipment configs with abstract operations to replace, insert and
 * remove entries by index or value, and to search for them.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game.Combat.Scripts.Equipment.Base {
	public abstract class BaseEquipmentContainer : IReadOnlyList<BaseEquipmentConfig> {
		public abstract int Count { get; }
		public abstract BaseEquipmentConfig this[int index] { get; }

		public abstract void Replace(int index, BaseEquipmentConfig baseConfig);
		public abstract void Insert(int index, BaseEquipmentConfig baseConfig);

		public abstract void Remove(BaseEquipmentConfig baseConfig);
		public abstract void RemoveAt(int index);

		public abstract IEnumerator<BaseEquipmentConfig> GetEnumerator();

		/// <summary>
		/// The non-generic enumerator forwards to the abstract generic one, so subclasses implement
		/// enumeration only once.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}

		public abstract bool Contains(BaseEquipmentConfig value);

		public abstract int IndexOf(BaseEquipmentConfig value);
	}
}
