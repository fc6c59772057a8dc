/*
 * Disposable scope that sets GUI.enabled and restores the previous value on Dispose, so a using
 * block limits the change to its body.
 */
using System;
using UnityEngine;

namespace Oblelin.Engine.IMGUI
{
    public class EnableScope : IDisposable
    {
        private bool m_old;
        public EnableScope(bool value)
        {
            m_old = GUI.enabled;
            GUI.enabled = value;
        }

        public void Dispose()
        {
            GUI.enabled = m_old;
        }
    }
}
