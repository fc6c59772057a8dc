namespace Game.Combat.UI.Skills
{
    using Scripts.Skills.SkillTree;

    using Unity.Entities;

    /// <summary>
    /// This struct holds information about a skill slot
    /// </summary>
    public struct SkillSlotInfo
    {
        /// <summary>
        /// The skill node shown in the slot and the entity whose skills it belongs to.
        /// </summary>
        public SkillNodeConfig NodeConfig;
        public Entity User;

        public SkillSlotInfo(SkillNodeConfig config, Entity user)
        {
            NodeConfig = config;
            User = user;
        }
    }
}
