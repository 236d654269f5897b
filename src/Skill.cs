/*
 * Base for player skills. Awake caches the Player and a child Animator for subclasses, and Apply
 * by default spawns visualFX from the pool at this object's position.
 */
using UnityEngine;

public abstract class Skill : MonoBehaviour
{
	public float duration;
	public float effective;

	public GameObject visualFX;
	protected Player player;
	protected Animator animator;

	public virtual void Awake()
	{
		player = GetComponent<Player>();
		animator = GetComponentInChildren<Animator>();
	}

	public virtual void Apply()
	{
		SmartPool.Spawn(visualFX, transform.position, Quaternion.identity);
	}
}
