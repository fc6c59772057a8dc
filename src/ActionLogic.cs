/*
 * Scene component base for actions; Start and ExecuteAction do nothing until overridden.
 */
using UnityEngine;

public class ActionLogic : MonoBehaviour
{

    protected virtual void Start()
    {

    }

    public virtual void ExecuteAction()
    {
    }

}
