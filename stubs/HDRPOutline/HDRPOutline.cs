// Stand-in for Knife.HDRPOutline.Core.HDRPOutline: the outline pass's global switch, kept as set; nothing is drawn.
namespace Knife.HDRPOutline.Core
{
    public class HDRPOutline
    {
        public static bool IsEnabled { get; set; } = true;
    }
}
