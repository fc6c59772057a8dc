/*
 * Maps an integer happiness score to an efficiency multiplier: 150 gives 1.5, 100 gives 1.0, 40
 * gives 1 - 60/200 = 0.7, and -100 gives 0.
 */
using Oblelin.Engine;

public static class EmployeeUtils
{
    private const int EFFICIENCY_THRESHOLD = 100;
    private const float REDUCE_RATE = 200;

    public static float CalculateEfficiency(int happiness)
    {
        if (happiness >= EFFICIENCY_THRESHOLD)
        {
            return happiness / (EFFICIENCY_THRESHOLD * 1.0f);
        }
        else
        {
            return 1 - (EFFICIENCY_THRESHOLD - happiness) * 1.0f / REDUCE_RATE;
        }
    }
}
