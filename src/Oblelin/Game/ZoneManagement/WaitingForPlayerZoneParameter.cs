/*
 * Zone loading parameter holding the task that WaitingForPlayerSystem awaits during OnLoad.
 */
using System.Threading.Tasks;
using Oblelin.Engine.ZoneManagement;

namespace Oblelin.Game.ZoneManagement
{
    public class WaitingForPlayerZoneParameter : IZoneLoadingParameter
    {
        public Task Task { get; set; }
    }
}
