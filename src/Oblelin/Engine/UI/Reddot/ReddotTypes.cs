/*
 * Contract for a list-view reddot spawner bound to a container through spawn and destroy
 * callbacks, plus reddot interaction kinds.
 */
using System;

namespace Oblelin.Engine.UI.Reddot
{
    public interface IListViewReddotSpawner
    {
        void BindContainer(Func<ReddotUIOption, bool, ReddotUI> spawn, Action<ReddotUI, bool> destroy);
        void UnbindContainer();
        ReddotUI DotInstance { get; }
        ReddotUIOption DotOption { get; }
        void SpawnIfContextActivated(bool instant);
        bool enabled { get; }
    }

    [Serializable]
    public enum ReddotInteractType
    {
        Hover,
        Click,
        Wait
    }
}
