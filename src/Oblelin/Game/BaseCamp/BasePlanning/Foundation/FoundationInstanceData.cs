/*
 * Pairs a GameObject with its foundation type; the WeakReference does not keep the object alive,
 * so TryGetTarget can fail.
 */
using System;
using UnityEngine;

namespace Oblelin.Game.BaseCamp.BasePlanning.Foundation;

public struct FoundationInstanceData
{
    public WeakReference<GameObject> Instance;
    public FoundationType FoundationType;
}
