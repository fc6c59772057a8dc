/*
 * Three attack modes, Primary, Secondary and Skill, numbered 0 to 2.
 */
namespace Oblelin.Game.Combat;

public enum AttackMode
{
	Primary,
	Secondary,
	Skill
}
