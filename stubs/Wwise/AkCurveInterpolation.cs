// Stand-in for Wwise's AkCurveInterpolation: the fade curves of stop and transition calls.
public enum AkCurveInterpolation
{
    AkCurveInterpolation_Linear = 4
}
