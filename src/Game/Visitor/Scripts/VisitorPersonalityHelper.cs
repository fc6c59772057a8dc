using Oblelin.Engine.GeneralECS.Common;
using Oblelin.Game.Story;
using Game.General.Scripts.Player;
using UnityEngine;

namespace Game.Visitor.Scripts
{
    public static class VisitorPersonalityHelper
    {
        public static StoryNPC GetRandomPersonality(VisitorLogic visitorLogic)
        {
            var entity = visitorLogic.CharacterEntity;

            // Range with ints excludes the upper bound, so the bound is one past VisitorD to pick
            // VisitorA up to VisitorD.
            if (entity.Has<VisitorTagComponent>())
                //visitor before getting hired
                return (StoryNPC)Random.Range((int)StoryNPC.VisitorA, (int)StoryNPC.VisitorD + 1);
            // Employee personalities sit 4 entries after the matching visitor ones in StoryNPC.
            if (entity.Has<EmployeeTagComponent>())
            {
                //visitor after getting hired, now we are talking about employee
                return (StoryNPC)Random.Range(((int)StoryNPC.VisitorA)+4, ((int)StoryNPC.VisitorD + 1)+4);
            }

            // Neither tag present means no personality applies.
            return StoryNPC.Default;
        }

        /// <summary>
        /// Maps the visitor's personality to its employee counterpart using the same offset of 4.
        /// </summary>
        public static StoryNPC GetPersonalityOnHire(VisitorLogic visitorLogic)
        {
            return (StoryNPC)((int)visitorLogic.GetStoryNPCType() + 4);
        }
    }
}
