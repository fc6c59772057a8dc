/*
 * Behavior-tree action that passes its serialized flag to SetInteractor on the merchant dual
 * interaction logic on every update, and always succeeds at once.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Visitor;
using UnityEngine;

[TaskCategory("Visitor")]
public class SetMerchantInteractor : Action
{
	[SerializeField] private bool m_isActive;

	MerchantDualInteractionLogic m_logic;
	
	public override void OnStart()
	{
		base.OnStart();
		m_logic = GetComponent<MerchantDualInteractionLogic>();
	}

	public override TaskStatus OnUpdate()
	{
		m_logic.SetInteractor(m_isActive);
		return TaskStatus.Success;
	}
}
