/*
 * Routes text to one configurable target: a TextMeshPro label, an I2 Localize term, a named I2
 * localization parameter, a Localize component fed a parameter pack, or one slot of a
 * TextFormatterComponent. The three Set overloads accept raw strings, LocalizedString values and
 * parameter packs; each handles only the target types it lists and ignores the rest. When a color
 * is set, Decorate wraps text bound for TextMeshPro, parameter and formatter targets in a color
 * tag. Terms handed to Localize are never colored.
 */
using System;
using I2.Loc;
using UnityEngine;
using TMPro;
using Oblelin.Game.Localization;
using UnityEngine.Assertions;
using System.Threading.Tasks;

namespace Oblelin.Engine.UI
{
    [Serializable]
    public struct TextTarget
    {
        public enum Type
        {
            None,
            TextMeshPro,
            Localize,
            Parameter,
            LocPack,
            TextFormatter
        }

        public Type TargetType => m_targetType;
        
        [SerializeField] private Type m_targetType;
        [SerializeField] private TMP_Text m_textTarget;
        [SerializeField] private Localize m_localizeTarget;
        [SerializeField] private LocalizationParamsManager m_parameterTarget;
        [SerializeField] private string m_parameterName;
        [SerializeField] private TextFormatterComponent m_textFormatter;
        /// <summary>
        /// Placeholder number filled in the TextFormatterComponent when the type is TextFormatter.
        /// </summary>
        [SerializeField, Min(0)] private int m_formatId;
        
        [SerializeField] private bool m_useColor;
        [SerializeField] private Color m_color;

        public void ResetColor()
        {
            // Only turns decoration off; m_color keeps its last value.
            m_useColor = false;
        }

        public void SetColor(Color color)
        {
            m_useColor = true;
            m_color = color;
        }

        public void SetEnable(bool enable)
        {
            switch (m_targetType)
            {
                case Type.TextMeshPro:
                    m_textTarget.enabled = enable;
                    break;
                
                // Localize and LocPack toggle the whole GameObject, while TextMeshPro toggles only
                // the component.
                case Type.Localize: 
                case Type.LocPack:
                    m_localizeTarget.gameObject.SetActive(enable);
                    break;

                case Type.Parameter:
                    m_parameterTarget.gameObject.SetActive(enable);
                    break;
                
                case Type.TextFormatter:
                    m_textFormatter.SetEnable(enable);
                    break;

                case Type.None:
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Converts any value through ToString, so numbers can be passed directly; a null reference
        /// value throws NullReferenceException.
        /// </summary>
        public void Set<T>(T value)
        {
            Set(value.ToString());
        }

        /// <summary>
        /// Shows every integer from start to end inclusive in either direction, waiting
        /// stepDuration after each one, the last included; 3 to 1 shows 3, 2, 1 over three steps.
        /// As an async struct method it works on a copy, so SetColor calls on the original after
        /// this starts do not affect later steps.
        /// </summary>
        public async Task IncrementalSet(int start, int end, float stepDuration)
        {
            if (start <= end) {
                for (var i = start; i <= end; ++i)
                {
                    this.Set(i);
                    await UITaskUtils.SecondsDelay(stepDuration);
                }
            } 
            else {
                for (var i = start; i >= end; --i)
                {
                    this.Set(i);
                    await UITaskUtils.SecondsDelay(stepDuration);
                }
            }
        }

        /// <summary>
        /// Only counts upward: when start is greater than end nothing is shown.
        /// </summary>
        public async Task IncrementalSet(int start, int end, float stepDuration, Func<int, string> toString)
        {
            for (var i = start; i <= end; ++i)
            {
                Set(toString.Invoke(i));
                await UITaskUtils.SecondsDelay(stepDuration);
            }
        }

        public void Set(string value)
        {
            switch (m_targetType)
            {
                // For Localize and LocPack the string is a term key, so it is passed undecorated.
                case Type.Localize: 
                    m_localizeTarget.SetTerm(value);
                    break;

                case Type.Parameter: 
                    m_parameterTarget.SetParameterValue(m_parameterName, Decorate(value), localize: true);
                    break;

                case Type.TextMeshPro: 
                    m_textTarget.SetText(Decorate(value), syncTextInputBox: true);
                    break;
                
                case Type.TextFormatter:
                    m_textFormatter.SetParameter(m_formatId, Decorate(value));
                    break;
                
                case Type.LocPack:
                    m_localizeTarget.SetTerm(value);
                    break;

                case Type.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Decorate takes a string, so the value goes through LocalizedString's implicit string
        /// conversion there; LocPack and None are ignored.
        /// </summary>
        public void Set(LocalizedString value)
        {
            switch (m_targetType)
            {
                case Type.Localize:
                    m_localizeTarget.SetLocalizedString(value);
                    break;

                case Type.Parameter: 
                    m_parameterTarget.SetParameterValue(m_parameterName, Decorate(value), localize: true);
                    break;

                case Type.TextMeshPro: 
                    m_textTarget.SetText(Decorate(value), syncTextInputBox: true);
                    break;
                
                case Type.TextFormatter:
                    m_textFormatter.SetParameter(m_formatId, Decorate(value));
                    break;
            }
        }

        public void Set(LocalizationStringParmPack value)
        {
            switch (m_targetType)
            {
                case Type.TextMeshPro: 
                    m_textTarget.SetText(Decorate(value.TextLoc), syncTextInputBox: true);
                    break;
                
                case Type.Localize: 
                    m_localizeTarget.SetLocalizedString(value.TextLoc);
                    break;
                
                case Type.LocPack: 
                    // LocPack passes the whole pack together with m_parameterTarget; Parameter is
                    // not handled for packs.
                    m_localizeTarget.SetLocalizedString(value, m_parameterTarget);
                    break;
                
                case Type.TextFormatter:
                    m_textFormatter.SetParameter(m_formatId, Decorate(value.TextLoc));
                    break;
            }
        }

        /// <summary>
        /// Uses the same markup as ApplyToText; for example, Color.red gives
        /// "&lt;color=#FF0000FF&gt;text&lt;/color&gt;".
        /// </summary>
        private string Decorate(string value)
        {
            return m_useColor
                ? $"<color=#{ColorUtility.ToHtmlStringRGBA(m_color)}>" + value + "</color>"
                : value;
        }
    }
}
