/*
 * Runs an interactive keyboard-only rebind for one binding and then resolves the result. An
 * override path outside the allowed list is reported as a cancel. An override equal to the default
 * path is removed. If the availability check fails, the previous path is restored. If another
 * binding already uses the key, a popup asks whether to swap the two keys or restore the old one.
 * The action stays disabled during the rebind and is re-enabled on every path, and each callback
 * disposes the operation. Conflict prompts get their NAME, KEY, CURRENT_NAME and CURRENT_KEY
 * parameters from the helpers below.
 */
using System.Linq;
using Oblelin.Engine.Events;
using Oblelin.Engine.UI;
using Oblelin.Engine.Database;
using Oblelin.Game.Input;
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;

namespace Oblelin.Game.UI
{
    public static class InputRebindUIHelper
    {
        public static void PerformRebind(OblelinInputBinding binding, 
            System.Action<InputActionRebindingExtensions.RebindingOperation> onCancel = null, 
            System.Action<InputActionRebindingExtensions.RebindingOperation> onComplete = null)
        {
            // Captured before rebinding: whether the binding already had an override, which
            // decides how a failed availability check restores it.
            var isOverride = !string.IsNullOrEmpty(binding.Binding.overridePath);
            
            // Key in effect before the rebind. It is used to restore the binding or is handed to
            // the other binding in a swap.
            var previousPath = binding.EffectivePath;
            
            // The Input System does not allow interactive rebinding of an enabled action.
            binding.Action.Disable();
            // Accepts only button-type keyboard controls for the binding at binding.Index, and a
            // pointer press cancels.
            binding.Action.PerformInteractiveRebinding()
                .WithControlsExcluding("<Mouse>")
                .WithExpectedControlType("Button")
                .WithTargetBinding(binding.Index)
                .WithControlsHavingToMatchPath("<Keyboard>")
                .WithCancelingThrough("<Pointer>/press")
                .OnCancel(op =>
                {
                    onCancel?.Invoke(op);
                    op.Dispose();
                    binding.Action.Enable();
                })
                .OnComplete(op =>
                {
                    var containsPath =
                        string.IsNullOrEmpty(binding.OverridePath) ||
                        SettingsKeyBindingConfig.Instance.AvailablePaths.Contains(binding.OverridePath);
                    // The result decides legality. A rejected path is reported as a cancel, and
                    // the new override stays applied, so the row's RebindingIllegal flag shows it.
                    var legal = InputManager.Instance.TryUpdateRebindableStatus(binding.Guid, containsPath);
                    if (!legal)
                    {
                        onCancel?.Invoke(op);
                        op.Dispose();
                        binding.Action.Enable();
                        return;
                    }

                    // Choosing the default key again, for example default "<Keyboard>/space" and
                    // the player presses space, drops the override instead of keeping an override
                    // equal to the default.
                    if (binding.Binding.overridePath == binding.Binding.path)
                    {
                        binding.Action.RemoveBindingOverride(binding.Index);
                    }
                    
                    var available = InputManager.TryCheckBindingAvailability(binding, out var otherBinding);
                    
                    if (!available)
                    {
                                            
                        // Restores the previous override if there was one; otherwise the binding
                        // falls back to its default.
                        if (isOverride)
                        {
                            binding.Action.ApplyBindingOverride(binding.Index, previousPath);
                        }
                        else
                        {
                            binding.Action.RemoveBindingOverride(binding.Index);
                        }
                    }
                    else
                    {
                        // A non-null otherBinding means the chosen key is already used elsewhere,
                        // so the player is asked to resolve the conflict.
                        if (otherBinding != null) {
                            PopupWindowHelper.Instance.ShowDoubleChoice(
                                SettingsKeyBindingConfig.Instance.RebindingConflictPrompt.mTerm,
                                GetInputConflictPromptParams(otherBinding.Value, binding),
                                onConfirm: () =>
                                {
                                    // Confirming gives the other binding this binding's old key,
                                    // swapping the two.
                                    InputManager.SwapDuplicateBindings(otherBinding.Value, previousPath);
                                    EventBus.Dispatch(InputEvents.INPUT_REBOUND, new InputEvents.InputReboundPair(binding.Guid, previousPath));
                                    
                                },
                                onCancel: () =>
                                {
                                    // Cancelling restores the old key. If it was the default path,
                                    // removing the override is enough.
                                    if (binding.Binding.path == previousPath)
                                    {
                                        binding.Action.RemoveBindingOverride(binding.Index);
                                    }
                                    else
                                    {
                                        binding.Action.ApplyBindingOverride(binding.Index, previousPath);
                                    }

                                    var containsPath =
                                        string.IsNullOrEmpty(binding.OverridePath) ||
                                        SettingsKeyBindingConfig.Instance.AvailablePaths.Contains(binding.OverridePath);
                                    // The status is re-evaluated because the path changed back
                                    // after the earlier check.
                                    InputManager.Instance.TryUpdateRebindableStatus(binding.Guid, containsPath);
                                    EventBus.Dispatch(InputEvents.INPUT_REBOUND, new InputEvents.InputReboundPair(binding.Guid, previousPath));
                                });
                        }

                        // Dispatched at once, before the popup is answered, so rows show the new
                        // key immediately; either popup answer dispatches again.
                        EventBus.Dispatch(InputEvents.INPUT_REBOUND, new InputEvents.InputReboundPair(binding.Guid, previousPath));
                    }
                    
                    // Completion is reported and the action re-enabled without waiting for the
                    // conflict popup.
                    onComplete?.Invoke(op);
                    op.Dispose();
                    binding.Action.Enable();

                })
                .Start();

        }

        /// <summary>
        /// Linear search of the configured key bindings by guid. If none matches, the empty string
        /// becomes the name.
        /// </summary>
        private static LocalizedString GetOblelinInputName(OblelinInputBinding oblelinInputBinding)
        {
            foreach (var oblelinInput in SettingsKeyBindingConfig.Instance.KeyBindings)
            {
                if (oblelinInput.Reference.TryGet(out var binding) && 
                    binding.Guid == oblelinInputBinding.Guid)
                {
                    return oblelinInput.Name;
                }
            }

            return string.Empty;
        }

        private static System.Collections.Generic.List<LocalizationParamsManager.ParamValue> GetInputConflictPromptParams(
            OblelinInputBinding otherBinding, OblelinInputBinding currentBinding)
        {
        
            var list = new System.Collections.Generic.List<LocalizationParamsManager.ParamValue>
            {
                new LocalizationParamsManager.ParamValue
                {
                    Name = "NAME",
                    Value = GetOblelinInputName(otherBinding),
                },
            
                new LocalizationParamsManager.ParamValue
                {
                    Name = "KEY",
                    Value = otherBinding.ToString(),
                },
            
                new LocalizationParamsManager.ParamValue
                {
                    Name = "CURRENT_NAME",
                    Value = GetOblelinInputName(currentBinding),
                }
            };
            // CURRENT_KEY is built from a binding holding only the default path, so overrides are
            // ignored. With path "<Keyboard>/w" overridden to "<Keyboard>/q", it shows W.
            InputBinding currentUnlocalised = currentBinding.Binding;
            currentUnlocalised = new InputBinding{ path = currentUnlocalised.path };
            string keyAssigned = currentUnlocalised.ToDisplayString();
           
            list.Add(new LocalizationParamsManager.ParamValue
            {
                Name = "CURRENT_KEY",
                Value = keyAssigned
            });
            return list;
        }
    }
}
