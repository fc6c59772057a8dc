/*
 * Specializes DataUIReddotSpawner for CharacterSkillPack data and adds no members of its own.
 */
using Oblelin.Game.UI;

namespace Oblelin.Engine.UI.Reddot
{
    public class SkillNodeUIReddotSpawner : DataUIReddotSpawner<CharacterSkillPack>
    {
        
    }
}
