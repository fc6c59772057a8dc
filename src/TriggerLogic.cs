/*
 * Attached to a collider object, this reports trigger enter and exit on the event bus. Each
 * message carries the object's UniqueId, read from its ReferenceMonoComponent in Start, and the
 * collider involved.
 */
using Oblelin.Engine;
using Oblelin.Engine.Events;
using Oblelin.Game.Triggers;

using UnityEngine;

public struct TriggerData
{
    public UniqueId ID;
    public Collider TriggeredBy;

    public TriggerData(UniqueId id, Collider other)
    {
        ID = id;
        TriggeredBy = other;
    }
}

[RequireComponent(typeof(ReferenceMonoComponent))]
public class TriggerLogic : MonoBehaviour
{
    public UniqueId ID { get; private set; }

    void Start()
    {
        // The ID stays at its default value until Start runs.
        ID = GetComponent<ReferenceMonoComponent>().Value;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Enter and exit use separate event keys but carry the same payload shape.
        EventBus.Dispatch(TriggerEvents.TRIGGER_ENTER, new TriggerData(ID, other));
    }

    private void OnTriggerExit(Collider other)
    {
        EventBus.Dispatch(TriggerEvents.TRIGGER_EXIT, new TriggerData(ID, other));
    }
}
