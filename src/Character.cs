/*
 * Editor-creatable asset of character stats: health, slide and attack range, stalling time, score,
 * cooldowns and icon.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Character")]
public class Character : ScriptableObject
{
	public int maxHealth;
	public float slideRange;
	public float attackRange;
	public float stallingTime;
	public int zombieKillScore;

	public int weaponSkillCooldown;
	public int uniqueSkillCooldown;

	public Sprite uniqueSkillIcon;
}
