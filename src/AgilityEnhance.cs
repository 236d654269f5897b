/*
 * Sets the player's slide stalling time to the skill's effective value for its duration while the
 * effect shows, then restores the earlier value.
 */
using System.Collections;
using UnityEngine;

public class AgilityEnhance : Skill
{
	public GameObject maintainFX;
	
	public override void Apply()
	{
		base.Apply();
		StartCoroutine(_AgilityEnhance());
	}
	
	private IEnumerator _AgilityEnhance()
	{
		maintainFX.SetActive(true);
		
		var storage = player.SlideStallingTime;
		player.SlideStallingTime = effective;
		yield return new WaitForSeconds(duration);
		player.SlideStallingTime = storage;
		
		maintainFX.SetActive(false);
	}
}
