/*
 * Toggle that drives the dispatcher's On and Pressed events from its state and from pointer and
 * submit input. Every state change passes through the validator list unless forced.
 * SetValueWithNotify changes state only on a real change and then calls, in order, the dispatcher,
 * the internal state listeners, the serialized OnValueChanged event and the runtime callback.
 * Pointer down and up show Pressed directly. A submit flips the state and holds Pressed for
 * m_togglePressDuration through a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Oblelin.Engine.UI
{
	[RequireComponent(typeof(NavigationTarget))]
	public class OblelinToggle : OblelinInteractable, ISubmitHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
	{
		#region Properties
		
		[SerializeField]
		private bool m_isOn;

		[SerializeField]
		private OblelinToggle.ToggleClickEvent m_onValueChanged = new OblelinToggle.ToggleClickEvent();

		[SerializeField] private float m_togglePressDuration = 0.1f;
		
		#endregion

		private Coroutine m_coroutine;

		/// <summary>
		/// Validators run in insertion order and the first one returning false vetoes the change.
		/// </summary>
		private List<OblelinToggle.Validator> m_valueChangedValidators = new List<OblelinToggle.Validator>();
		
		/// <summary>
		/// Holds a single callback; each SetRuntimeCallback replaces the previous one.
		/// </summary>
		private Action<bool> m_runtimeCallback;

		public bool IsOn
		{
			get
			{
				return m_isOn;
			}
			set => SetValueWithNotify(value);
		}
		
		public ToggleClickEvent OnValueChanged
		{
			get
			{
				return m_onValueChanged;
			}
		}

		/// <summary>
		/// Receives the toggle and its new state on every accepted change, from both the notifying
		/// and the non-notifying setter.
		/// </summary>
		private OblelinToggle.ToggleStateChangedEvent m_stateChangeListeners = new OblelinToggle.ToggleStateChangedEvent();

		internal OblelinToggle.ToggleStateChangedEvent OnStateChanged
		{
			get
			{
				return m_stateChangeListeners;
			}
		}
		
		public override UIEvent BuiltInEvents => base.BuiltInEvents | UIEvent.On | UIEvent.Highlight | UIEvent.Pressed;

		public void AddValidator(Validator validator)
		{
			// Adding the same delegate twice has no effect.
			if(!m_valueChangedValidators.Contains(validator))
				m_valueChangedValidators.Add(validator);
		}

		public void RemoveValidator(Validator validator)
		{
			m_valueChangedValidators.Remove(validator);
		}
		
		public void SetRuntimeCallback(Action<bool> runtimeCallback)
		{
			m_runtimeCallback = runtimeCallback;
		}

		public void ClearRuntimeCallback()
		{
			m_runtimeCallback = null;
		}

		/// <summary>
		/// With no validators every change is allowed.
		/// </summary>
		private bool CheckStateChange(bool state)
		{
			foreach (var validator in m_valueChangedValidators)
			{
				if(!validator(this, state))
					return false;
			}
			return true;
		}

		public void SetValueWithoutNotify(bool state, bool force = false, bool instantAnimation = false)
		{
			// Force skips the validators. There is no check against the current state, so the
			// dispatch and the state listeners run even when the value is unchanged.
			if (!force && !CheckStateChange(state))
				return;
			m_isOn = state;
			m_dispatcher?.Dispatch(UIEvent.On, m_isOn, instantAnimation, default);
			m_stateChangeListeners.Invoke(this, m_isOn);
		}
		
		public void SetValueWithNotify(bool state, bool instantAnimation=false, bool force=false)
		{
			// Validators run even when forced; force only overrides their result. Setting the
			// current value again returns before any listener runs.
			var shouldInvoke = CheckStateChange(state) || force;
			if (!shouldInvoke || m_isOn == state)
				return;
			
			m_isOn = state;
			m_dispatcher.Dispatch(UIEvent.On, m_isOn, instantAnimation, default);
			m_stateChangeListeners.Invoke(this, m_isOn);
			OnValueChanged?.Invoke(state);
			m_runtimeCallback?.Invoke(state);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			
			m_dispatcher.Dispatch(UIEvent.Pressed, true, false, default);
		}
		
		public void OnPointerUp(PointerEventData eventData)
		{
			if(eventData.button != PointerEventData.InputButton.Left)
				return;
			
			m_dispatcher.Dispatch(UIEvent.Pressed, false, false, default);
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			// Clicks change the value only while interactable; the Pressed visuals from pointer
			// down and up are not gated.
			if (eventData.button != PointerEventData.InputButton.Left || !Interactable) 
				return;
			
			SetValueWithNotify(!m_isOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_dispatcher.Dispatch(UIEvent.On, IsOn, true);
		}
		protected override void OnDisable()
		{
			base.OnDisable();
			// Disabling resets the toggle to off without notifying value listeners, so it is off
			// when enabled again.
			m_isOn = false;
			m_dispatcher.Dispatch(UIEvent.On, false, false);
		}

		protected override void OnDestroy()
		{
			m_runtimeCallback = null;
		}

		protected override void Start()
		{
			m_dispatcher.Dispatch(UIEvent.On, m_isOn, true);
		}

		public void OnSubmit(BaseEventData eventData)
		{
			m_dispatcher.Dispatch(UIEvent.Pressed, true, false, default);

			// Stopping a pending release keeps a quick second submit from ending the new press
			// early.
			if (m_coroutine != null) StopCoroutine(m_coroutine);
			
			if(Interactable)
				SetValueWithNotify(!m_isOn);
			
			// Coroutines cannot run on an inactive object, so when the toggle or its parent is
			// inactive the press is released instantly here.
			if (gameObject.activeInHierarchy)
				m_coroutine = StartCoroutine(FinishSubmit());
			else
				m_dispatcher.Dispatch(UIEvent.Pressed,false, true, default);
		}

		private IEnumerator FinishSubmit()
		{
			yield return new WaitForSeconds(m_togglePressDuration);
			m_dispatcher.Dispatch(UIEvent.Pressed, false);
		}

		protected override void OnInteractableChanged()
		{
			base.OnInteractableChanged();
			
			// Losing interactability turns the toggle off through the notifying path, so
			// validators can still keep it on.
			if(!Interactable && IsOn)
				SetValueWithNotify(false);
		}

		[Serializable]
		public class ToggleClickEvent : UnityEvent<bool>
		{
		}

		internal class ToggleStateChangedEvent : UnityEvent<OblelinToggle, bool>
		{
		}

		public delegate bool Validator(OblelinToggle self, bool state);
	}
}
