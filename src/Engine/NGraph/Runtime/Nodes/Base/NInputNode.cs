/*
 * Serializable abstract layer over NNode that adds no members.
 */
using System;
using UnityEngine;

namespace Engine.NGraph.Runtime.Nodes.Base
{
    [Serializable]
    public abstract class NInputNode : NNode
    {

    }
}
