/*
 * Editor-creatable asset holding an array of balance property sets with difficulty, kill counts
 * and backgrounds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Balance")]
public class Balance : ScriptableObject
{
	[System.Serializable]
	public struct Properties
	{
		public int startDifficultLevel;
		public int conditionToUpBalance;
		public int[] zombieKillToUpLevel;
		public GameObject[] backgrounds;
	}
	
	public Properties[] properties;
}
