/*
 * Serializable pairing of a zombie class with its spawn wave and weight.
 */
using UnityEngine;

[System.Serializable]
public class SpawnTypeInfo
{
	public ZombieClass zomClass;
	public int spawnWave;
	public int weight;
}
