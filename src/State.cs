/*
 * Asset created from the editor's Create menu that holds zombie prefabs and an array of Properties
 * records with spawn and movement values; it stores data only.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "State")]
public class State : ScriptableObject
{
	[System.Serializable]
	public struct Properties
	{
		public int minZombieLength;
		public int maxZombieLength;
		public int zombieTotalLimit;
		public int[] zombieSpawnRate;
		public float minSpawnTimeTotal;
		public float maxSpawnTimeTotal;
		public float minZombieSpawnRate;
		public float maxZombieSpawnRate;
		public float zombieMovementSpeed;
	}

	public GameObject[] zombies;
	public Properties[] properties;
}
