// Stand-in for NvBlastActorSplitEvent: the caller's buffer that a split fills with its new actors.
using System;

public class NvBlastActorSplitEvent
{
    public IntPtr newActors;
}
