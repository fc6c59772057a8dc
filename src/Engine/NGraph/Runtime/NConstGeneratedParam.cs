/*
 * Marks a generated parameter as constant through IConst and gives it its own label background
 * color.
 */
using System;
using Sirenix.OdinInspector;
using UnityEngine;
using Object = System.Object;

namespace Engine.NGraph.Runtime
{
    [SerializeField]
    [NLabelBackgroundColor(255, 153, 102, 64)]
    public abstract class NConstGeneratedParam<T> : NGeneratedParam<T>, IConst
    {
        
    }
}
