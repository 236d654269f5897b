/*
 * Runs an area strike. It hides the game panel and picks zombies within half the camera width,
 * then freezes time for 0.6 real seconds while the animator keeps playing. After that it spawns
 * the effect, shakes the camera, restores time and damages each picked zombie.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UltimateStrike : Skill
{
	private Camera360 camera360;

	private void Start()
	{
		camera360 = Camera.main.GetComponent<Camera360>();
	}

	public override void Apply()
	{
		StartCoroutine(_UltimateStrike());
	}

	IEnumerator _UltimateStrike()
	{
		Management.instance.gamePanel.SetActive(false);

		Zombie[] zombie = FindObjectsOfType<Zombie>();
		List<Zombie> zombies = new List<Zombie>();

		// Half the visible width of an orthographic camera: for example, size 5 and aspect 1.6
		// give 8 units.
		float cameraHalfWidth = Camera.main.aspect * Camera.main.orthographicSize;
		for (int i = 0; i < zombie.Length; i++)
		{
			if (Vector3.Distance(transform.position, zombie[i].transform.position) > cameraHalfWidth)
			{
				continue;
			}
			zombies.Add(zombie[i]);
		}

		animator.updateMode = AnimatorUpdateMode.UnscaledTime;
		Time.timeScale = 0;
		yield return new WaitForSecondsRealtime(0.6f);
		SmartPool.Spawn(visualFX, transform.position, Quaternion.identity);
		camera360.CameraShake();

		Time.timeScale = 1;
		animator.updateMode = AnimatorUpdateMode.Normal;
		for (int i = 0; i < zombies.Count; i++)
		{
			Vector2 position = new Vector2(zombies[i].transform.position.x, zombies[i].transform.position.y);
			// Knocks each zombie up and away from the player; (-1, 3) normalizes to about (-0.32,
			// 0.95).
			Vector2 direction = (transform.position.x > zombies[i].transform.position.x) ? new Vector2(-1f, 3f) : new Vector2(1f, 3f);
			zombies[i].TakeDamage((int)effective, direction.normalized, position);
		}

		Management.instance.gamePanel.SetActive(true);
	}
}
