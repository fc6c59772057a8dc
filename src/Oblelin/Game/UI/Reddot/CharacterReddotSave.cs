/*
 * Character red-dot save holding a list of newly learned active skill ids.
 */
using System.Collections.Generic;
using Oblelin.Engine.Database;

namespace Oblelin.Game.UI.Reddot
{
    public struct CharacterReddotSave
    {
        public List<ConfigId> NewLearnedActiveSkills;
    }
}
