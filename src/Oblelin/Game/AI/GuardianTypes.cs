/*
 * Actions, skills and slash modes for the guardian AI; each enum starts at a Null value, so a
 * default means none is selected.
 */
namespace Oblelin.Game.AI
{
    public enum GuardianActionEnum
    {
        NullAction,
        Shoot,
        ChargedShoot,
        Slash,
        ScytheBeam,
        BirdStrike
    }

    public enum GuardianSkillEnum
    {
        NullSkill,
        ShootCombo,
        DefaultSlashCombo,
        ScytheBeam,
        SlashCombo,
        BirdStrike
    }

    public enum GuardianSlashMode
    {
        NullMode,
        PureCombo,
        MixedCombo
    }
}
