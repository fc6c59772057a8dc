/*
 * An animator state behaviour that adds no logic to its base.
 */
using UnityEngine;

public class RollBehaviour : StateMachineBehaviour
{
    public RollBehaviour()
    {
    }
}
