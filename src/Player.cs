/*
 * Runs the player's melee fighter: input slides it sideways toward the nearest zombie found by a
 * ray on its facing side, then plays a random attack that damages that zombie. Initialize must run
 * before StartGame, because it sets the weapon index that sprites, trails, range bonus and
 * cooldowns all read. StartGame then launches two skill cooldown coroutines that restart
 * themselves. Each frame, Update moves a pending slide and counts down both the combo window that
 * returns the animator to Idle and the slide stall timer. Each hit costs one health unless the
 * player is invulnerable, and reaching zero runs the death path.
 */
using System.Collections;
using UnityEngine;

public class Player : MonoBehaviour
{
	public Character character;
	public Equipment equipment;
	public GameObject hitEffect;
	public GameObject slowEffect;
	public SpriteRenderer[] weapon;
	public XftWeapon.XWeaponTrail[] trail;

	private Skill skill;
	/// <summary>
	/// Zombie locked by the last Slide whose ray hit; Attack damages only this one and then clears
	/// it, so an attack without a locked zombie plays sound and effect only.
	/// </summary>
	private Zombie zombie;
	/// <summary>
	/// Destination of the current slide; Update moves toward it at 80 units per second and attacks
	/// on arrival.
	/// </summary>
	private Vector3 target;
	private Animator animator;
	private InputFilter inputFilter;
	private LayerMask zombieLayerMask;
	private BoxCollider2D boxCollider2D;

	private bool isAlive;
	private bool isSlide;
	private bool comboTime;
	private bool facingRight;
	private bool invulnerable;
	private bool uniqueSkillCooldown;

	private int weaponID;
	private int randomCombo;
	private int currentHealth;

	/// <summary>
	/// Blocks new slides while above zero; it is set only after a slide that found no zombie and
	/// counts down only while not sliding.
	/// </summary>
	private float stallingTime;
	/// <summary>
	/// Seconds left before the animator crosses back to Idle and the trails switch off, active only
	/// while comboTime is true.
	/// </summary>
	private float lastComboTime;
	private float bonusAttackRange;
	private float slideStallingTime;

	public bool FacingRight
	{
		get { return facingRight; }
	}

	public bool Invulnerable
	{
		set { invulnerable = value; }
	}

	public float GetAttackRange
	{
		get { return character.attackRange; }
	}

	public float BonusAttackRange
	{
		get { return bonusAttackRange; }
		set { bonusAttackRange = value; }
	}

	public float SlideStallingTime
	{
		get { return slideStallingTime; }
		set { slideStallingTime = value; }
	}

	public float GetFightZone
	{
		// Full reach of one slide, the same distance Slide casts its ray.
		get { return character.attackRange + character.slideRange + bonusAttackRange; }
	}

	private void Awake()
	{
		skill = GetComponent<Skill>();
		inputFilter = FindObjectOfType<InputFilter>();
		animator = GetComponentInChildren<Animator>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		zombieLayerMask = LayerMask.GetMask("Zombie");
	}

	private void OnEnable()
	{
		inputFilter.Initialize(this);

		// Facing resets to right with unit scale together, so Flip's negation of scale x stays in
		// step with facingRight.
		isAlive = facingRight = true;
		transform.localScale = Vector3.one;

		for (int i = 0; i < weapon.Length; i++)
		{
			weapon[i].sprite = equipment.attribute[weaponID].weaponGraphic;
		}

		isSlide = invulnerable = false;
		Management.instance.UpdateUniqueSkillIcon(character.uniqueSkillIcon);
	}

	public void StartGame()
	{
		StartCoroutine(UniqueSkillCooldown());
		StartCoroutine(WeaponSkillCooldown());
		for (int i = 0; i < trail.Length; i++)
		{
			trail[i].Activate();
		}
	}

	public void Initialize(int equipmentID)
	{
		weaponID = equipmentID;

		currentHealth = character.maxHealth;

		slideStallingTime = character.stallingTime;
		for (int i = 0; i < trail.Length; i++)
		{
			trail[i].MyColor = equipment.attribute[weaponID].trailColor;
		}

		for (int i = 0; i < weapon.Length; i++)
		{
			weapon[i].sprite = equipment.attribute[weaponID].weaponGraphic;
		}

		// The bonus is a percentage of base range: attackRange 2 with a bonus of 25 gives 2 * 25 /
		// 100 = 0.5.
		bonusAttackRange = (character.attackRange * equipment.attribute[weaponID].bonusAttackRange) / 100;
	}

	private void Update()
	{
		if (!isAlive)
		{
			return;
		}

		if (isSlide)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 80);
			// Exact equality holds because MoveTowards returns the target itself once the
			// remaining distance fits in one step.
			if (transform.position == target)
			{
				Attack();
				isSlide = false;
			}
		}

		if (lastComboTime > 0 && comboTime)
		{
			lastComboTime -= Time.deltaTime;
			if (lastComboTime <= 0)
			{
				for (int i = 0; i < trail.Length; i++)
				{
					trail[i].Deactivate();
				}

				animator.CrossFade("Idle", 0.5f);
				comboTime = false;
			}
		}

		if (!isSlide && stallingTime > 0)
		{
			stallingTime -= Time.deltaTime;
		}
	}

	public void Slide(int direction)
	{
		if (isSlide || stallingTime > 0 || !isAlive)
		{
			return;
		}

		for (int i = 0; i < trail.Length; i++)
		{
			trail[i].Activate();
		}

		// Direction is 1 for right and -1 for left; turning first matters because Raycast aims
		// along facingRight.
		if ((direction == 1 && !facingRight) || (direction == -1 && facingRight))
		{
			Flip();
		}

		RaycastHit2D hit = Raycast(character.slideRange + character.attackRange + bonusAttackRange);

		// No zombie within reach: slide a plain slideRange and start the stall.
		if (!hit)
		{
			target = new Vector3(transform.position.x + (direction * character.slideRange), transform.position.y, transform.position.z);
			stallingTime = slideStallingTime;
			isSlide = true;
			return;
		}

		zombie = hit.collider.GetComponent<Zombie>();
		zombie.CanAttack = false;

		float distance = Vector3.Distance(transform.position, hit.transform.position);

		// With attackRange 2, bonus 0.5, a distance of 6 and hit.point.x 10 facing right, the
		// target x is 10 - 2.5 = 7.5, stopping just within reach. Distance is measured to the
		// zombie's transform, while the target is placed from the ray's hit point.
		if (distance > character.attackRange + bonusAttackRange)
		{
			target = new Vector3(hit.point.x - (direction * (character.attackRange + bonusAttackRange)), transform.position.y, transform.position.z);
			isSlide = true;
		}
		else
		{
			Attack();
		}
	}

	public void Attack()
	{
		int random;
		// Rerolls until the pick differs from the previous one, so the same clip never plays twice
		// in a row; picks 0 to 2 map to "Attack 1" to "Attack 3".
		while (true)
		{
			random = Random.Range(0, 3);
			if (random != randomCombo)
			{
				randomCombo = random;
				break;
			}
		}

		animator.Play("Attack " + (1 + random), 0, 0);
		DelayToIdle(1);

		RaycastHit2D hit = Raycast(character.attackRange + bonusAttackRange);

		if (!hit)
		{
			Audio.instance.Play("Attack Miss");
			return;
		}

		Audio.instance.Play("Attack Hit");
		// The effect is pushed one collider width past the hit point in the facing direction.
		SmartPool.Spawn(hitEffect, hit.point + Vector2.right * (facingRight ? 1 : -1) * hit.collider.bounds.size.x, Quaternion.identity);

		if (zombie == null)
		{
			return;
		}

		Vector2 hitPosition = hit.point;
		// Knockback points diagonally up and away; normalized it is about (±0.707, 0.707).
		Vector2 hitDirection = new Vector2(facingRight ? 1 : -1, 1);
		zombie.TakeDamage(1, hitDirection.normalized, hitPosition);
		zombie = null;
	}

	public void Flip()
	{
		facingRight = !facingRight;
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}

	public void Revive()
	{
		isAlive = true;
		StopAllCoroutines();
		// StopAllCoroutines also stops NoDelay, so its slide delay is restored here.
		slideStallingTime = character.stallingTime;
		animator.Play("Idle");
		currentHealth = character.maxHealth;
		Management.instance.UpdateHealthBar(character.maxHealth, currentHealth);

		for (int i = 0; i < weapon.Length; i++)
		{
			weapon[i].sprite = equipment.attribute[weaponID].weaponGraphic;
		}
	}

	private void Dead(Zombie victim)
	{
		isAlive = false;

		float victimPosition = victim.transform.position.x;

		for (int i = 0; i < trail.Length; i++)
		{
			trail[i].Deactivate();
		}

		for (int i = 0; i < weapon.Length; i++)
		{
			weapon[i].sprite = null;
		}

		// Turns toward the zombie that dealt the killing hit.
		if ((victimPosition > transform.position.x && !facingRight) || (victimPosition < transform.position.x && facingRight))
		{
			Flip();
		}

		Management.instance.GameOver(victim);
		animator.Play("Death");
	}

	public void DelayToIdle(float time)
	{
		comboTime = true;
		lastComboTime = time;
	}

	RaycastHit2D Raycast(float distance)
	{
		return Physics2D.Raycast(boxCollider2D.bounds.center, Vector2.right * (facingRight ? 1 : -1), distance, zombieLayerMask);
	}

	public void TakeDamage(Zombie victim)
	{
		if (!isAlive || invulnerable)
		{
			return;
		}

		currentHealth -= 1;
		Management.instance.UpdateHealthBar(character.maxHealth, currentHealth);

		// Health falls by exactly one per accepted hit, and once dead the isAlive check rejects
		// further hits.
		if (currentHealth == 0)
		{
			Dead(victim);
		}
	}

	public void UniqueSkill()
	{
		StartCoroutine(UniqueSkillCooldown());

		Audio.instance.Play("Unique Skill");
		animator.Play("Unique Skill");
		DelayToIdle(1);
		skill.Apply();
	}

	void GlobelSlowDown()
	{
		animator.Play("Weapon Skill");

		Audio.instance.Play("Weapon Skill");
		DelayToIdle(1);

		slowEffect.SetActive(true);

		Management.instance.GlobleSlowDown(80, 7);

		// Fast slides last 7 seconds, the same value passed as the second argument to
		// GlobleSlowDown.
		StartCoroutine(NoDelay(7));
	}

	private IEnumerator NoDelay(float time)
	{
		// Restores the character's base stall time, not the value in place before, so any other
		// change to SlideStallingTime in the meantime is overwritten.
		float storage = character.stallingTime;
		slideStallingTime = 0.1f;
		yield return new WaitForSeconds(time);
		slideStallingTime = storage;
	}

	IEnumerator UniqueSkillCooldown()
	{
		// Reports the remaining fraction once per second: a cooldown of 5 sends 0.8, 0.6, 0.4, 0.2
		// and then 0. UniqueSkill starts this coroutine again, so the skill keeps repeating.
		int cooldown = (character.uniqueSkillCooldown - equipment.attribute[weaponID].uniqueSkillCooldownReduce);
		int count = cooldown;

		while (count != 0)
		{
			--count;
			Management.instance.UniqueSkillCooldown((float)count / cooldown);
			yield return new WaitForSeconds(1f);
		}

		// A player who has died stops the chain here.
		if (!isAlive)
		{
			yield break;
		}

		UniqueSkill();
	}

	IEnumerator WeaponSkillCooldown()
	{
		int cooldown = (character.weaponSkillCooldown - equipment.attribute[weaponID].weaponSkillCooldownReduce);
		int count = cooldown;

		while (count != 0)
		{
			--count;
			Management.instance.WeaponSkillCooldown((float)count/cooldown);
			yield return new WaitForSeconds(1f);
		}

		if (!isAlive)
		{
			yield break;
		}

		GlobelSlowDown();
		// Restarts itself after firing, giving a repeating cycle.
		StartCoroutine(WeaponSkillCooldown());
	}
}
