using System;
using I2.Loc;
using UnityEngine;

namespace Oblelin.Engine.Utilities
{
    /// <summary>
    /// How a corporation is shown, and its experience curve: reaching the next level from level L
    /// takes L^ExpCalFactorY * ExpCalFactorX experience.
    /// </summary>
    [Serializable]
    public class CorporationInfo
    {
        [SerializeField] private LocalizedString m_corporationName;
        [SerializeField] private LocalizedString m_corporationDescription;
        [SerializeField] private Sprite m_corporationLogo;
        [SerializeField] private Sprite m_corporationLogoHighlight;
        [SerializeField] private float m_expCalFactorX;
        [SerializeField] private float m_expCalFactorY;

        public LocalizedString CorporationName => m_corporationName;
        public LocalizedString CorporationDescription => m_corporationDescription;
        public Sprite CorporationLogo => m_corporationLogo;
        public Sprite CorporationLogoHighlight => m_corporationLogoHighlight;
        public float ExpCalFactorX => m_expCalFactorX;
        public float ExpCalFactorY => m_expCalFactorY;
    }
}
