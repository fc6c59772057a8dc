/*
 * Game state for normal play. All of its hooks are empty, so entering, leaving or updating it does
 * nothing here.
 */
using Oblelin.Engine;

public class NormalGameState : FiniteState
{
    #region override functions
    public override void OnEnter()
    {

    }
    public override void OnLeave()
    {
    }
    public override void OnRegister()
    {
    }
    public override void OnUpdate(float deltaTime)
    {
    }
    #endregion
}
