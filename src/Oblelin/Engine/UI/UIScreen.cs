/*
 * A screen on the UIManager stack. UIManager calls Open when it pushes the screen and Cancel when
 * it receives a cancel. Open raises Opened and starts a coroutine on the manager that registers
 * input shortcuts at the end of the frame; Close stops it and unhooks them. Shortcuts fire only on
 * the top screen, unless always active, and only while no context is in the static blocker set.
 * Cancel consults the registered checks, then runs the close override or OnCancel, which plays the
 * cancel sound and pops the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Oblelin.Engine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;

namespace Oblelin.Engine.UI
{
	public abstract class UIScreen : UIWidget, IPooled
	{
		public event Action Opened;
		public event Action Closed;
		public event Action Canceled;

		/// <summary>
		/// When set, replaces both the pop in CloseScreen and OnCancel in Cancel; OnStore clears
		/// it.
		/// </summary>
		private Action m_closeOverride;

		public bool IsPooled => !m_dontPool;

		private AK.Wwise.Event m_containerScreenShowSfx;
		private AK.Wwise.Event m_containerScreenHideSfx;
		private AK.Wwise.Event m_containerScreenCancelSfx;
		/// <summary>
		/// Set when the cancel sound plays and reset in OnOpen; with m_disableHideSfxAfterCancelSfx
		/// it mutes the hide sound that follows a cancel.
		/// </summary>
		private bool           m_cancelSfxPlayed;

		[SerializeField]
		private bool          m_overrideScreenShowSfx   = true;
		[SerializeField]
		private AK.Wwise.Event m_screenShowSfx;
		[SerializeField]
		private bool          m_overrideScreenHideSfx   = true;
		[SerializeField]
		private AK.Wwise.Event m_screenHideSfx;
		[SerializeField]

		private bool m_overrideScreenCancelSfx          = true;
		[SerializeField]
		private AK.Wwise.Event m_screenCancelSfx;
		[SerializeField]
		private bool          m_disableHideSfxAfterCancelSfx = true;

		[SerializeField]
		private bool          m_dontPool = false;

		/// <summary>
		/// Every check must return true for Cancel to go on; as a set, the same delegate is held
		/// once.
		/// </summary>
		private HashSet<Func<bool>> m_onCancelChecks = new HashSet<Func<bool>>();

		public static void BlockShortcut(object ctx)
		{
			m_shortcutBlocker.Add(ctx);
		}

		public static void ReleaseShortcut(object ctx)
		{
			m_shortcutBlocker.Remove(ctx);
		}

		/// <summary>
		/// Static, so a single context in it blocks shortcuts on every screen until it is released.
		/// </summary>
		private static HashSet<object> m_shortcutBlocker = new HashSet<object>();

		private bool m_shortcutRegistered;

		private struct ShortcutAction
		{
			public InputAction                                          Input;
			public Action<InputAction.CallbackContext> Callback;
		}

		private List<ShortcutAction> m_shortcuts = new List<ShortcutAction>();

		private bool CanPerformShortcut(bool alwaysActive)
		{
			// alwaysActive skips the top-screen test but still honours the blocker.
			return (alwaysActive || UIManager.Instance.CurrentScreen == this) 
				&& m_shortcutBlocker.Count == 0;
		}

		private void AddShortcut(in ShortcutAction shortcut)
		{
			m_shortcuts.Add(shortcut);
			shortcut.Input.performed += shortcut.Callback;
		}

		protected void AddShortcut(InputAction input, Action action, bool alwaysActive = false)
		{
			Action<InputAction.CallbackContext> callback = (ctx) =>
			{
				if(ctx.phase != InputActionPhase.Performed)
				{
					return;
				}
				if(CanPerformShortcut(alwaysActive))
				{
					action.Invoke();
				}
			};
			this.AddShortcut(new ShortcutAction() { Input = input, Callback = callback });
		}

		protected void AddShortcut(InputAction input, Func<bool> predicate, Action action, bool alwaysActive = false)
		{
			Action<InputAction.CallbackContext> callback = (ctx) =>
			{
				if(ctx.phase != InputActionPhase.Performed)
				{
					return;
				}
				if(predicate() && CanPerformShortcut(alwaysActive))
				{
					action.Invoke();
				}
			};

			this.AddShortcut(new ShortcutAction() { Input = input, Callback = callback });
		}

		private Coroutine m_shortcutRegistration;

		/// <summary>
		/// Registration waits for the end of the frame in which Open ran; the flag is set only
		/// after it.
		/// </summary>
		private IEnumerator LateRegisterShortcuts()
		{
			yield return new WaitForEndOfFrame();

			RegisterShortcuts();
			m_shortcutRegistered = true;
		}

		/// <summary>
		/// Override to call AddShortcut; runs once per Open.
		/// </summary>
		protected virtual void RegisterShortcuts()
		{
		}

		private void UnregisterShortcuts()
		{
			// Skipped until the delayed registration has run; if Close comes first, the coroutine
			// is stopped and nothing was hooked.
			if(m_shortcutRegistered)
			{
				int count = m_shortcuts.Count;
				for(int i = 0; i < count; ++i)
				{
					var shortcut = m_shortcuts[i];
					shortcut.Input.performed -= shortcut.Callback;
				}
				m_shortcuts.Clear();

				m_shortcutRegistered = false;
			}
		}

		internal void Open()
		{
			this.OnOpen();
			Opened?.Invoke();
			m_shortcutRegistration = UIManager.Instance.StartCoroutine(this.LateRegisterShortcuts());
		}

		internal void Close()
		{
			this.OnClose();
			Closed?.Invoke();
			if(m_shortcutRegistration != null)
			{
				UIManager.Instance.StopCoroutine(m_shortcutRegistration);
			}
			this.UnregisterShortcuts();
		}

		/// <summary>
		/// Unhooks shortcuts if the screen is destroyed while they are registered.
		/// </summary>
		protected virtual void OnDestroy()
		{
			this.UnregisterShortcuts();
		}

		protected virtual void OnOpen()
		{
			// Overrides should call base so the flag is reset on each opening.
			m_cancelSfxPlayed = false;
		}

		protected virtual void OnClose()
		{
		}

		public void CloseScreen()
		{
			if(m_closeOverride != null)
			{
				m_closeOverride();
			}
			else
			{
				// Without an override only the top screen pops itself, and never the last one:
				// with StackSize 1 nothing happens.
				if(UIManager.Instance.CurrentScreen == this
					&& UIManager.Instance.StackSize > 1)
				{
					UIManager.Instance.PopScreen();
				}
			}
		}

		public void RegistCancelCheck(Func<bool> check)
		{
			if(!m_onCancelChecks.Contains(check))
			{
				m_onCancelChecks.Add(check);
			}
		}

		public void ReleaseCancelCheck(Func<bool> check)
		{
			if(m_onCancelChecks.Contains(check))
			{
				m_onCancelChecks.Remove(check);
			}
		}

		public void SetCancelOverride(Action cancelOverride)
		{
			m_closeOverride = cancelOverride;
		}

		internal void Cancel()
		{
			// A check returning false stops the cancel: no override, no OnCancel and no Canceled
			// event.
			if(m_onCancelChecks.Count > 0)
			{
				foreach(var onCheck in m_onCancelChecks)
				{
					if(!onCheck())
					{
						return;
					}
				}
			}

			if(m_closeOverride != null)
			{
				m_closeOverride();
			}
			else
			{
				OnCancel();
			}
			Canceled?.Invoke();
		}

		protected virtual void OnCancel()
		{
			this.PlayScreenCancelSfx();
			this.CloseScreen();
		}

		public virtual void OnCurrent()
		{
		}

		internal virtual void OnScreenStackChanged()
		{
		}

		public void OnStore()
		{
			// Clears the override so the next Open starts without one.
			m_closeOverride = null;
		}

		protected override void OnShowBegin()
		{
			base.OnShowBegin();
			PlayScreenShowSfx();
		}

		protected override void OnHideBegin()
		{
			base.OnHideBegin();
			PlayScreenHideSfx();
		}

		public void SetContainerScreenShowSfx(AK.Wwise.Event sfx)
		{
			m_containerScreenShowSfx = sfx;
		}

		public void SetContainerScreenHideSfx(AK.Wwise.Event sfx)
		{
			m_containerScreenHideSfx = sfx;
		}

		public void SetContainerScreenCancelSfx(AK.Wwise.Event sfx)
		{
			m_containerScreenCancelSfx = sfx;
		}


		public void PlayScreenShowSfx()
		{
			(m_overrideScreenShowSfx ? m_screenShowSfx : m_containerScreenShowSfx).Post(this.gameObject);
		}

		public void PlayScreenHideSfx()
		{
			// Example: with both flags true, cancelling then hiding plays only the cancel sound.
			if(!m_disableHideSfxAfterCancelSfx || !m_cancelSfxPlayed)
			{
				(m_overrideScreenHideSfx ? m_screenHideSfx : m_containerScreenHideSfx).Post(this.gameObject);
			}
		}

		public void PlayScreenCancelSfx()
		{
			(m_overrideScreenCancelSfx ? m_screenCancelSfx : m_containerScreenCancelSfx).Post(this.gameObject);
			m_cancelSfxPlayed = true;
		}
	}
}
