/*
 * A bundle of options for a setup pass, with two presets. CloseDispatch excludes children,
 * includes inactive objects and sets ThrowIfNone. Broadcast includes children and inactive
 * objects, clears ThrowIfNone, and is the only preset that takes a cancellation token.
 */
using System.Threading;

namespace Oblelin.Engine.UI
{
    public struct SetupParameter
    {
        public bool IncludeChildren;
        public bool IncludeInactive;
        public bool ThrowIfNone;
        public bool Instant;
        public bool SetupTooltip;
        public CancellationToken CancellationToken;

        public static SetupParameter CloseDispatch(bool instant = false, bool setupTooltip = true)
        {
            // CancellationToken is left at its default, which is CancellationToken.None.
            return new SetupParameter
            {
                IncludeChildren = false,
                IncludeInactive = true,
                ThrowIfNone = true,
                Instant = instant,
                SetupTooltip = setupTooltip,
            };
        }

        public static SetupParameter Broadcast(bool instant = false, bool setupTooltip = true, CancellationToken cancellationToken=default(CancellationToken))
        {
            return new SetupParameter
            {
                IncludeChildren = true,
                IncludeInactive = true,
                ThrowIfNone = false,
                Instant = instant,
                SetupTooltip = setupTooltip,
                CancellationToken = cancellationToken,
            };
        }
    }
}
