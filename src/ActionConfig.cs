/*
 * Database-stored action base: ExecuteAction does nothing and GetDescription returns fixed text
 * until overridden.
 */
using Oblelin.Engine.Database;

public class ActionConfig : DatabaseObject
{
    public virtual void ExecuteAction()
    {
    }

    public virtual string GetDescription()
    {
        return "This is the default description for an action config.";
    }
}
