/// <summary>
/// The debug visualizations a configuration can switch; none is defined yet.
/// </summary>
public enum DebugVisualizationType
{
}
