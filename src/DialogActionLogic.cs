/*
 * Scene component counterpart of the dialog action asset: it resolves a dialog graph from the
 * object database and plays it through the dialog execution manager with the set priority and
 * delay.
 */
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Game.Dialog;
using UnityEngine;

public class DialogActionLogic : ActionLogic
{
    #region Fields

    [SerializeField]
    [HideInInspector]
    private Graph m_dialogGraph;

    [DatabaseId(ObjectType = typeof(Graph))]
    [SerializeField]
    private ConfigId m_dialogGraphId = ConfigId.Empty;

    [SerializeField]
    private DialogPriority m_dialogPriority;

    [SerializeField]
    private float m_executionDelay;

    #endregion

    #region Public Methods

    public override void ExecuteAction()
    {
        Graph actionDialogGraph;

        // Prefers the database id; the hidden graph reference is only consulted while the id is
        // empty.
        if (m_dialogGraphId != ConfigId.Empty)
        {
            actionDialogGraph = ObjectDatabase.Instance.GetObject<Graph>(m_dialogGraphId);
        }
        else
        {
            actionDialogGraph = ObjectDatabase.Instance.GetObject<Graph>(m_dialogGraph.Id);
        }

        if (actionDialogGraph == null)
        {
            // Passing gameObject as context lets the console entry select the offending object.
            Debug.LogError("No graph set in dialog action logic: " + gameObject.name, gameObject);

            return;
        }

        DialogExecuteManager.Instance.Play(actionDialogGraph, m_dialogPriority, m_executionDelay);
    }

    #endregion
}
