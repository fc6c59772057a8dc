/*
 * Editor-created asset for a UI objective that can show, in its lock text, the key bound to
 * opening a UI. During play, with the flag set and the binding resolved, TextLockPack returns the
 * base pack with its first parameter replaced by the binding's display string in upper case.
 * Otherwise the base pack is returned unchanged.
 */
using Oblelin.Game.Input;
using Oblelin.Game.Localization;
using I2.Loc;
using UnityEngine;
using UnityEngine.InputSystem;

[CreateAssetMenuAttribute(fileName = "UIQuestObjectiveConfig", menuName = "Oblelin/Config/Quests/UIQuestObjectiveConfig")]
public class UIQuestObjectiveConfig : QuestObjectiveConfig
{
    [SerializeField] UIQuestObjectiveType m_uiQuestObjectiveType;
    public UIQuestObjectiveType UIQuestObjectiveType => m_uiQuestObjectiveType;
    
    /// <summary>
    /// When false, the lock text keeps its base parameters even during play.
    /// </summary>
    [SerializeField] bool m_showOpenUIInputAction = false;
    [SerializeField] OblelinInputBindingReference m_uiInputKey;

    public override LocalizationStringParmPack TextLockPack
    {
        get
        {
            // Outside play mode the input binding is not consulted and the base pack is returned.
            if (Application.isPlaying)
            {
                if (m_showOpenUIInputAction)
                {
                    LocalizationStringParmPack localizationStringParmPack = base.TextLockPack;
                    OblelinInputBinding inputAction;

                    if (m_uiInputKey.TryGet(out inputAction))
                    {
                        // Interactions are left out of the display string, so only the bound key
                        // or button name is shown.
                        string displayBindingKey = inputAction.Action.GetBindingDisplayString(InputBinding.DisplayStringOptions.DontIncludeInteractions).ToUpper();

                        // The parameters go into a new array, so the array read from the base pack
                        // is not written to; at least one parameter slot must exist, because index
                        // 0 is read without a check.
                        LocalizationParamsManager.ParamValue[] paramsArray = new LocalizationParamsManager.ParamValue[localizationStringParmPack.ParamsArray.Length];
                        localizationStringParmPack.ParamsArray.CopyTo(paramsArray, 0);
                        LocalizationParamsManager.ParamValue paramValue = paramsArray[0];
                        paramValue.Value = displayBindingKey;
                        paramsArray[0] = paramValue;
                        localizationStringParmPack.ParamsArray = paramsArray;
                    }
                    return localizationStringParmPack;
                }
            }
            
            return base.TextLockPack;
        }
    }

    protected override QuestObjectiveData SelfCreate(QuestObjectiveConfig questObjectiveConfig)
    {
        return new UIQuestObjectiveData(questObjectiveConfig);
    }
}
