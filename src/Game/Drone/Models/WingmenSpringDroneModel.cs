/*
 * Spring drone model used as the model type by WingmenSpringDroneLogic; it adds no members.
 */
namespace Game.Drone.Models
{
    public class WingmenSpringDroneModel : SpringDroneModel
    {
    }
}
