/*
 * Drives one pooled zombie that walks toward the player, attacks on contact and reacts to hits.
 * OnEnable resets its per-life state and adds GameOver to the Management game-over event. Update
 * applies the global slow-down, turns the zombie to face the player, toggles the health bar by
 * fight-zone distance, attacks on a timer and moves along a slide or knock-back. Dead reports the
 * kill, removes the handler, spawns a ragdoll and returns the object to the pool.
 */
using UnityEngine;
using System;

public class Zombie : MonoBehaviour
{
	enum State
	{
		Idle,
		Find,
		Dead,
		Slide,
		Attack,
		KnockBack
	};

	private bool isAlive;
	private bool slowDown;
	private bool canAttack;
	private bool isTutorial;
	private bool inFightZone;
	private bool facingRight;

	public int maxHealth;
	private int currentHealth;
	private int moveDirection;
	private int bothDirection;
	private float movementSpeed;
	private float fightZoneRange;
	private float lastTimeAttack;
	private float cameraHalfWidth;

	public float slideRange;
	public float attackSpeed;
	public float attackRange;
	public bool slideToBehind;
	public bool knockBackOnHit;

	public int score;
	public GameObject ragdoll;

	private State state;
	private Player player;
	private Vector3 target;
	private Animator animator;
	private ZombieHealth zombieHealth;
	private LayerMask playerLayerMask;
	private BoxCollider2D boxCollider2D;

	private Action<Zombie> gameOver;

	public bool CanAttack
	{
		set { canAttack = value; }
	}

	private void Awake()
	{
		animator = GetComponentInChildren<Animator>();
		boxCollider2D = GetComponent<BoxCollider2D>();
		playerLayerMask = LayerMask.GetMask("Player");
		cameraHalfWidth = Camera.main.orthographicSize * Camera.main.aspect;
		zombieHealth = GetComponentInChildren<ZombieHealth>();
		gameOver = GameOver;
	}

	private void OnEnable()
	{
		moveDirection = 1;
		state = State.Find;
		animator.Play("Walk");
		currentHealth = maxHealth;
		slowDown = inFightZone = false;
		transform.localScale = Vector3.one;

		player = FindObjectOfType<Player>();
		zombieHealth.gameObject.SetActive(true);
		Management.instance.gameOver += gameOver;

		isTutorial = Management.instance.GetTutorial;
		movementSpeed = ZombieSpawn.instance.MovementSpeed;
		animator.speed = movementSpeed / 3;

		facingRight = isAlive = canAttack = boxCollider2D.enabled = true;

		// Records which side of the player the zombie started on: 1 for right, -1 for left. Dead
		// passes it to Management, and a finished slide passes it to ZombieSpawn.Swap and then
		// negates it.
		bothDirection = transform.position.x > player.transform.position.x ? 1 : -1;
	}

	private void Update()
	{
		if (!isAlive)
		{
			return;
		}

		// The slowDown flag makes the reduction apply once per slow-down period: for example, 25
		// percent turns speed 4 into 3. When the slow-down ends, the speed is reread from
		// ZombieSpawn rather than undone.
		if (Management.instance.GetSlowDown && !slowDown)
		{
			slowDown = true;
			float percent = Management.instance.SlowDownEffective;
			movementSpeed = movementSpeed * (1 - percent/100);
			animator.speed = animator.speed * (1 - percent / 100);
		}

		else if (!Management.instance.GetSlowDown && slowDown)
		{
			slowDown = false;
			movementSpeed = ZombieSpawn.instance.MovementSpeed;
			animator.speed = movementSpeed / 3;
		}

		// Flipping also negates moveDirection, so both the walk in Find and the attack ray point
		// at the player.
		if ((player.transform.position.x < transform.position.x && facingRight) ||
			(player.transform.position.x > transform.position.x && !facingRight))
		{
			Flip();
		}

		fightZoneRange = player.GetFightZone;

		if (!inFightZone && Vector3.Distance(transform.position, player.transform.position) < fightZoneRange)
		{
			inFightZone = true;
			zombieHealth.Active();
			if (!isTutorial)
			{
				Tutorial.instance.WaitForNextStep();
			}
		}

		if (inFightZone && Vector3.Distance(transform.position, player.transform.position) > fightZoneRange)
		{
			inFightZone = false;
			zombieHealth.Deactive();
		}

		// Attacks repeat every attackSpeed seconds while a ray of attackRange still hits the
		// Player layer; once it misses, the zombie goes back to walking.
		if (state == State.Attack && Time.time - lastTimeAttack >= attackSpeed)
		{
			RaycastHit2D hit = Physics2D.Raycast(boxCollider2D.bounds.center, Vector2.right * moveDirection, attackRange, playerLayerMask);
			if (hit)
			{
				animator.Play(State.Attack.ToString());
				player.TakeDamage(this);
				lastTimeAttack = Time.time;
			}
			else
			{
				state = State.Find;
				animator.Play("Walk");
			}
		}

		if (state == State.Slide || state == State.KnockBack)
		{
			// Exact equality is reached because MoveTowards lands on the target once the remaining
			// distance is less than one step at 100 units per second.
			if(transform.position == target)
			{
				canAttack = true;
				// Only a slide ends behind the player; a knock-back stays on its side.
				if (state == State.Slide)
				{
					ZombieSpawn.instance.Swap(gameObject, bothDirection);
					bothDirection *= -1;
				}
				state = State.Find;
				animator.Play("Walk");
				if (!isTutorial)
				{
					Tutorial.instance.WaitForNextStep();
				}
			}
			else
			{
				transform.position = Vector3.MoveTowards(transform.position, target, Time.deltaTime * 100);
			}
		}

		if (state == State.Find)
		{
			transform.Translate(Vector2.right * moveDirection * movementSpeed * Time.deltaTime);
		}
		
	}
	
	public void TakeDamage(int damageTaken, Vector2 direction, Vector2 position)
	{
		if (!isAlive || state == State.Slide)
		{
			return;
		}

		// Damage is capped at the remaining health, so 8 against 5 removes 5 and health stops at
		// 0.
		currentHealth -= (damageTaken > currentHealth) ? currentHealth : damageTaken;

		zombieHealth.Display(currentHealth);

		if (currentHealth > 0)
		{
			if (slideToBehind && state != State.Slide)
			{
				// With the player at x 0, slideRange 3 and moveDirection 1, the target is x 3,
				// which is the far side of the player.
				target = new Vector3(player.transform.position.x + (slideRange * moveDirection), transform.position.y, transform.position.z);
				state = State.Slide;
				animator.Play(State.Slide.ToString());
			}
			// If both flags are set, this block runs second and its knock-back target replaces the
			// slide target.
			if (knockBackOnHit && state != State.KnockBack)
			{
				target = new Vector3(transform.position.x + (slideRange * -moveDirection), transform.position.y, transform.position.z);
				state = State.KnockBack;
			}
		}
		else
		{
			Dead(direction, position);
		}
	}

	private void GameOver(Zombie victim)
	{
		state = State.Idle;
		zombieHealth.gameObject.SetActive(false);
		animator.Play((victim == this) ? "Last Hit" : State.Idle.ToString());
	}

	private void Flip()
	{
		moveDirection *= -1;
		facingRight = !facingRight;
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}

	public void Dead(Vector2 direction, Vector2 position)
	{
		isAlive = false;

		boxCollider2D.enabled = false;
		zombieHealth.gameObject.SetActive(false);

		Management.instance.ZombieDead(gameObject, bothDirection, score);
		Management.instance.gameOver -= gameOver;

		GameObject ragdoll = SmartPool.Spawn(this.ragdoll, transform.position, Quaternion.identity);
		ragdoll.transform.localScale = new Vector3(facingRight ? 1 : -1, 1, 1);
		ragdoll.GetComponent<Ragdoll>().ApplyForce(direction * UnityEngine.Random.Range(80, 120), position, UnityEngine.Random.Range(0, 2) > 0 ? true : false);

		if (!isTutorial)
		{
			Tutorial.instance.ZombieDead();
		}

		// Moves the zombie out of view, to y -10, before returning it to the pool.
		transform.position = Vector3.zero + Vector3.down * 10;
		SmartPool.Despawn(gameObject);
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		if (collider.tag == "Player")
		{
			if (isAlive && state == State.Attack)
			{
				// Zeroing the last attack time lets the next attack fire at once after the zombie
				// re-enters.
				lastTimeAttack = 0;
				state = State.Find;
				animator.Play("Walk");
			}
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		if (collider.tag == "Player")
		{
			// canAttack is set true on enable and at the end of each slide or knock-back, and it
			// can also be set through CanAttack.
			if (isAlive && canAttack)
			{
				state = State.Attack;
			}
		}
	}
}
