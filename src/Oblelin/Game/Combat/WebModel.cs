/*
 * Model type for the web prefab, adding nothing to BaseModel.
 */
using Game.Combat.Scripts.Weapons_New;

namespace Oblelin.Game.Combat
{
    public class WebModel : BaseModel
    {
    }
}
