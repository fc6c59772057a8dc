/*
 * Scene component that starts loading its configured zone and passes the returned task to
 * UnityDebugCatch for Exception handling.
 */
using System;
using Oblelin.Engine;
using Oblelin.Engine.ZoneManagement;
using UnityEngine;

public class LoadZoneActionLogic : ActionLogic
{
    #region Fields

    [SerializeField]
    private Zone m_zone;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        ZoneManager.Instance.LoadZone(m_zone).UnityDebugCatch<Exception>();
    }

    #endregion
}
