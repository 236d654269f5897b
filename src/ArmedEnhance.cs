/*
 * Scales each weapon's local size and the player's bonus attack range by the skill's effective
 * factor for its duration, then restores them. Start records the base weapon scales and hooks
 * PowerDown to game over, and OnDisable puts the base scales back.
 */
using System.Collections;
using UnityEngine;

public class ArmedEnhance : Skill
{
	public GameObject maintainFX;
	
	private Vector3[] weapon;
	private float bonusAttackRange;
	
	private void Start()
	{
		weapon = new Vector3[player.weapon.Length];
		for (var i = 0; i < player.weapon.Length; i++) weapon[i] = player.weapon[i].transform.localScale;
		Management.instance.gameOver += PowerDown;
	}
	
	private void OnDisable()
	{	
		for (var i = 0; i < player.weapon.Length; i++) player.weapon[i].transform.localScale = weapon[i];
	}
	
	public override void Apply()
	{
		base.Apply();
		StartCoroutine(_ArmedEnhance());
	}
	
	private IEnumerator _ArmedEnhance()
	{
		maintainFX.SetActive(true);
		
		for (var i = 0; i < player.weapon.Length; i++) player.weapon[i].transform.localScale = weapon[i] * effective;

		// Saved so PowerDown can restore it; for example, range 2 with effective 1.5 becomes 3,
		// then returns to 2.
		bonusAttackRange = player.BonusAttackRange;
		player.BonusAttackRange = bonusAttackRange * effective;
		
		yield return new WaitForSeconds(duration);
		
		PowerDown();
	}

	private void PowerDown(Zombie zombie = null)
	{
		// Nothing to restore when the boost is not on, as at a game over before any boost.
		if (!maintainFX.activeSelf) return;
		player.BonusAttackRange = bonusAttackRange;
		for (var i = 0; i < player.weapon.Length; i++) player.weapon[i].transform.localScale = weapon[i];
		maintainFX.SetActive(false);
	}
}
