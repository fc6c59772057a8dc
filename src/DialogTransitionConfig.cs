/*
 * Singleton asset holding one action graph for dialog transitions, reachable both through the
 * public field and through a read-only property.
 */
using Oblelin.Engine;
using Oblelin.Engine.ActionGraph;
using UnityEngine;

[CreateAssetMenu(menuName = "Oblelin/Config/Dialog/TempDialogTransitionConfig")]
public class DialogTransitionConfig : SingletonScriptableObject<DialogTransitionConfig>
{
    [SerializeField]
    public Graph m_transitionGraph;

    public Graph TransitionGraph => m_transitionGraph;
}
