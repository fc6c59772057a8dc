/*
 * A bullet that, after its normal impact handling, creates an empty object at its own position and
 * runs its damage executor from that object's transform.
 */
using Game.Combat.Scripts.Weapons_New.DamageSources.Projectiles;
using Game.Combat.Scripts.Weapons_New.Weapons;
using UnityEngine;

public class ShockwaveBullet : Bullet
{
    public IDamageSourceExecutor Executor { get; set; }

    protected override void Impact(Collider collider)
    {
        base.Impact(collider);

        var node = new GameObject("ShockwaveImpact");
        node.transform.position = transform.position;
        Executor.Transform = node.transform;
        Executor.Init();
        Executor.IsAllowed = true;
        Executor.Execute();
    }
}
