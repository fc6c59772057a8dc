/*
 * Action asset that looks up a dialog graph in the object database and hands it to the dialog
 * execution manager with a configured priority and delay. The graph comes from the serialized
 * database id when one is set, otherwise from the id of the hidden graph reference.
 */
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using Oblelin.Engine.Database;
using Oblelin.Game.Dialog;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(DialogActionConfig), menuName = "Oblelin/Config/Actions/" + nameof(DialogActionConfig))]
public class DialogActionConfig : ActionConfig
{
    #region Fields

    [HideInInspector]
    [SerializeField]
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

        // A non-empty id takes precedence; the hidden reference is only read while the id is
        // empty.
        if (m_dialogGraphId != ConfigId.Empty)
        {
            actionDialogGraph = ObjectDatabase.Instance.GetObject<Graph>(m_dialogGraphId);
        }
        else
        {
            actionDialogGraph = ObjectDatabase.Instance.GetObject<Graph>(m_dialogGraph.Id);
        }

        // Logs and stops when the lookup yields nothing, so Play never receives a null graph.
        if (actionDialogGraph == null)
        {
            Debug.LogError("No graph set in Dialog Action Config: " + ToString());

            return;
        }

        DialogExecuteManager.Instance.Play(actionDialogGraph, m_dialogPriority, m_executionDelay);
    }

    #endregion
}
