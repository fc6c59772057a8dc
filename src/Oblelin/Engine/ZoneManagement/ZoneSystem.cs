/*
 * Base for systems that ZoneManager runs for each zone: OnLoad in ascending priority and OnUnload
 * in reverse; quitting goes ahead only if every system returns true.
 */
using System.Threading.Tasks;

namespace Oblelin.Engine.ZoneManagement
{
    public abstract class ZoneSystem
    {
        public abstract Task OnLoad(Zone zone, ZoneLoadingParameters parameters);

        public abstract Task OnUnload(Zone zone, ZoneLoadingParameters parameters);

        public virtual bool OnApplicationWantsToQuit()
        {
            return true;
        }

        public virtual void OnUpdate()
        {
            
        }
    }
}
