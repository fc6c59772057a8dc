/*
 * Runs queued operations one at a time, one step for each Update call. The head operation gets
 * Init once, then Update and Condition on every call, and Finalize when Condition turns false,
 * after which the next one waits for the following call. Clear cancels everything still queued.
 */
using System.Collections.Generic;

namespace Game.Combat.Scripts.Weapons_New {
	public abstract class BaseInputUpdateable : IInputUpdateable {
		public int QueueLength => m_operationsQueue.Count;

		/// <summary>
		/// Pending operations, including the one currently running at its head.
		/// </summary>
		private readonly Queue<Operation> m_operationsQueue;
		/// <summary>
		/// Holds at most one entry, the started head operation, so Init runs only once for it.
		/// </summary>
		private readonly Queue<Operation> m_activeOperationsQueue;

		public BaseInputUpdateable() {
			m_operationsQueue = new Queue<Operation>();
			m_activeOperationsQueue = new Queue<Operation>();
		}

		public abstract void Init();
		public abstract void Destroy();

		public abstract void Enable();
		public abstract void Disable();

		public void EnqueueExternal(Operation operation) {
			Enqueue(operation);
		}

		protected void Enqueue(Operation operation) {
			m_operationsQueue.Enqueue(operation);
		}

		/// <summary>
		/// Cancel runs for every queued operation, including one already started; Finalize is not
		/// called for any of them.
		/// </summary>
		protected void Clear() {
			foreach (var operation in m_operationsQueue) {
				operation.Cancel?.Invoke();
			}
			
			m_operationsQueue.Clear();
			m_activeOperationsQueue.Clear();
		}

		public virtual bool Update(WeaponInputData inputData) => UpdateOperationsQueue();

		/// <summary>
		/// Condition is invoked without a null check, so every operation must set it; Init, Update,
		/// Finalize and Cancel may be null. Example: queue A then B, and A's Condition is false on
		/// its first call. That call runs A's Init, Update and Finalize and returns true. B's Init
		/// runs on the next call. Returns false once the queue is empty.
		/// </summary>
		private bool UpdateOperationsQueue() {
			if (QueueLength == 0) {
				return false;
			}

			Operation operation;
			if (m_activeOperationsQueue.Count == 0) {
				operation = m_operationsQueue.Peek();
				operation.Init?.Invoke();
				m_activeOperationsQueue.Enqueue(operation);
			}
			else {
				operation = m_activeOperationsQueue.Peek();
			}

			operation.Update?.Invoke();
			if (operation.Condition.Invoke()) {
				return true;
			}

			m_operationsQueue.Dequeue();
			m_activeOperationsQueue.Dequeue();
			operation.Finalize?.Invoke();

			return QueueLength > 0;
		}
	}
}
