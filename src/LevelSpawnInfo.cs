/*
 * Holds one day's spawn settings, editable in the Unity inspector; ToString labels each entry by
 * its day.
 */
using UnityEngine;

[System.Serializable]
public class LevelSpawnInfo
{
	public int day; // The day
	public int amountToSpawn;
	public int baseHealth,baseDamage;
	public int walkerWeight,joggerWeight = 0,runnerWeight = 0,sprinterWeight = 0;
	
	public override string ToString()
	{
		return "Day " + day;
	}
}
