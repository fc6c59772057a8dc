using System;

namespace Oblelin.Game.SaveLoad
{
    /// <summary>
    /// Untyped base of ICreator&lt;TBase&gt;, so creators of any type share one collection.
    /// </summary>
    public interface ICreator
    {
    }

    /// <summary>
    /// Builds a TBase from saved data; type names the concrete type to create.
    /// </summary>
    public interface ICreator<TBase> : ICreator
    {
        TBase Load(IDataReader reader, Type type);
        void Save(IDataWriter writer, TBase value);
    }
}
