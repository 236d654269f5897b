/*
 * Scripts a five-step tutorial that pauses play and shows tap hints before each player slide.
 * Zombies call WaitForNextStep to freeze time and show hints, and NextStep resumes time, slides
 * the player and advances currentStep. ZombieDead spawns the next zombie for the current step, and
 * once currentStep equals totalStep it records completion and types out a closing message.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
	public static Tutorial instance = null;

	public Text notification;

	public GameObject tapLeft;
	public GameObject tapRight;
	public GameObject handLeft;
	public GameObject handRight;

	public GameObject normalZombie;
	public GameObject startedZombie;
	public GameObject advanceZombie;

	public Transform leftSpawnPoint;
	public Transform rightSpawnPoint;

	private Player player;

	private int totalStep;
	private int currentStep;

	private void Awake()
	{
		instance = this;
		player = FindObjectOfType<Player>();
	}

	private void OnDestroy()
	{
		instance = null;
	}

	void Start()
	{
		totalStep = 5;
		currentStep = 0;
		// With currentStep at 0, this spawns the first zombie at the left point instead of
		// reporting a death.
		ZombieDead();
	}
	
	public void WaitForNextStep()
	{
		// A time scale of 0 freezes scaled movement until NextStep sets it back to 1.
		Time.timeScale = 0;

		switch(currentStep)
		{
			case 0:
				tapLeft.SetActive(true);
				handLeft.SetActive(true);
				break;
			case 1:
				tapRight.SetActive(true);
				handRight.SetActive(true);
				break;
			case 2:
				tapLeft.SetActive(true);
				handLeft.SetActive(true);
				break;
			case 3:
				tapLeft.SetActive(true);
				handLeft.SetActive(true);
				break;
			case 4:
				tapLeft.SetActive(true);
				handLeft.SetActive(true);
				break;
		}
	}

	public void ZombieDead()
	{
		// Steps 2 and 4 have no case, so no zombie is spawned at those steps.
		switch (currentStep)
		{
			case 0:
				SmartPool.Spawn(startedZombie, leftSpawnPoint.position, Quaternion.identity);
				break;
			case 1:
				SmartPool.Spawn(normalZombie, rightSpawnPoint.position, Quaternion.identity);
				break;
			case 3:
				SmartPool.Spawn(advanceZombie, leftSpawnPoint.position, Quaternion.identity);
				break;
		}

		if (currentStep == totalStep)
		{
			Database.instance.Tutorial = true;
			Management.instance.GetTutorial = true;
			StartCoroutine(Notification());
		}
	}

	public void NextStep()
	{
		Time.timeScale = 1;

		if (tapLeft.activeInHierarchy)
		{
			tapLeft.SetActive(false);
		}
		if (handLeft.activeInHierarchy)
		{
			handLeft.SetActive(false);
		}

		if (tapRight.activeInHierarchy)
		{
			tapRight.SetActive(false);
		}
		if (handRight.activeInHierarchy)
		{
			handRight.SetActive(false);
		}

		switch (currentStep)
		{
			case 0:
				player.Slide(-1);
				break;
			case 1:
				player.Slide(1);
				break;
			case 2:
				player.Slide(-1);
				break;
			case 3:
				player.Slide(-1);
				break;
			case 4:
				player.Slide(-1);
				break;
		}

		// Incrementing after the switch means the slide direction matches the step whose hint was
		// just shown.
		++currentStep;
	}

	IEnumerator Notification()
	{
		string notify = "Tutorial Complete. Unlock all character !";

		for (int i = 0; i < notify.Length; i++)
		{
			notification.text = notification.text + notify.Substring(i, 1);

			// Each character waits Time.deltaTime in scaled time, so the text appears at roughly
			// one character per frame.
			yield return new WaitForSeconds(Time.deltaTime);
		}

		yield return new WaitForSeconds(1);

		Management.instance.TutorialDone();
	}
}
