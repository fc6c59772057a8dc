using System;

namespace Oblelin.Engine.ScriptableObjectGraph
{
    /// <summary>
    /// Marker attribute with no members; any check it implies is done by the code that reads it.
    /// </summary>
    public class NotEmptyCollectionAttribute : Attribute
    {

    }

}
