// Stand-in for Unity.Entities.UniversalDelegates: the lambda shapes Entities.ForEach takes (V value, R ref, I in).
namespace Unity.Entities.UniversalDelegates
{
    public delegate void I<T0>(in T0 t0);

    public delegate void R<T0>(ref T0 t0);

    public delegate void V<T0>(T0 t0);

    public delegate void II<T0, T1>(in T0 t0, in T1 t1);

    public delegate void VI<T0, T1>(T0 t0, in T1 t1);

    public delegate void VR<T0, T1>(T0 t0, ref T1 t1);

    public delegate void VV<T0, T1>(T0 t0, T1 t1);

    public delegate void RII<T0, T1, T2>(ref T0 t0, in T1 t1, in T2 t2);

    public delegate void VII<T0, T1, T2>(T0 t0, in T1 t1, in T2 t2);

    public delegate void VRI<T0, T1, T2>(T0 t0, ref T1 t1, in T2 t2);

    public delegate void VRR<T0, T1, T2>(T0 t0, ref T1 t1, ref T2 t2);

    public delegate void VVI<T0, T1, T2>(T0 t0, T1 t1, in T2 t2);

    public delegate void RIII<T0, T1, T2, T3>(ref T0 t0, in T1 t1, in T2 t2, in T3 t3);

    public delegate void VIII<T0, T1, T2, T3>(T0 t0, in T1 t1, in T2 t2, in T3 t3);

    public delegate void VRII<T0, T1, T2, T3>(T0 t0, ref T1 t1, in T2 t2, in T3 t3);

    public delegate void VRRI<T0, T1, T2, T3>(T0 t0, ref T1 t1, ref T2 t2, in T3 t3);

    public delegate void VVII<T0, T1, T2, T3>(T0 t0, T1 t1, in T2 t2, in T3 t3);

    public delegate void VVRI<T0, T1, T2, T3>(T0 t0, T1 t1, ref T2 t2, in T3 t3);

    public delegate void VVVV<T0, T1, T2, T3>(T0 t0, T1 t1, T2 t2, T3 t3);

    public delegate void VIIII<T0, T1, T2, T3, T4>(T0 t0, in T1 t1, in T2 t2, in T3 t3, in T4 t4);

    public delegate void VRIII<T0, T1, T2, T3, T4>(T0 t0, ref T1 t1, in T2 t2, in T3 t3, in T4 t4);

    public delegate void VRRRI<T0, T1, T2, T3, T4>(T0 t0, ref T1 t1, ref T2 t2, ref T3 t3, in T4 t4);

    public delegate void VVIII<T0, T1, T2, T3, T4>(T0 t0, T1 t1, in T2 t2, in T3 t3, in T4 t4);

    public delegate void VIIIII<T0, T1, T2, T3, T4, T5>(T0 t0, in T1 t1, in T2 t2, in T3 t3, in T4 t4, in T5 t5);
}
