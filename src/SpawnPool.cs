using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
/// <summary>
/// This class acts as the pool of zombies to select from when called from the spawn manager
/// </summary>
public class SpawnPool : MonoBehaviour {
    [Group("Zombies")] public GameObject zombiePrefab;
    [Group("Zombies")] public List<GameObject> allZombiePrefab;
    [Group("Zombies")] public List<GameObject> allZombies;
    [Group("Zombies")] public List<GameObject> availableZombies;
    [Group("Zombies")] public List<GameObject> unavailableZombies;
    [Group("Zombies")] public Transform zombieHolder;
    [Group("Zombies")] public Transform availableHolder;
    [Group("Zombies")] public int zombiePoolAmount = 15;
    [Group("Zombies")] public int zombieAmount = 2;

    // Use this for initialization
    void Start () {
        unavailableZombies = new List<GameObject>();

    }
    /// <summary>
    /// Creates zombies based on the number of zombies that has been entered in the list as well as per number of zombies requested in the editor fields
    /// </summary>
    public void generateZombies() {
        if(allZombies == null) {
            allZombies = new List<GameObject>();
        }
        if(availableZombies == null) {
            availableZombies = new List<GameObject>();
        }

        // Each round creates one instance of every prefab. For example, 3 prefabs with
        // zombieAmount 2 make 6, and then 9 random ones pad the pool to zombiePoolAmount 15.
        // Nothing is added to availableZombies here, because ResetPool fills it at the start of
        // each wave.
        for (int i = 0; i < zombieAmount; i++)
        {
            //instantiate one zombie of each prefab
            for (int j = 0; j < allZombiePrefab.Count; j++)
            {
                GameObject go = Instantiate(allZombiePrefab[j], zombieHolder.position, Quaternion.identity);
                SetZombieActive(go, false);
                allZombies.Add(go);
                go.transform.parent = availableHolder;
            }
        }

        if (allZombies.Count < zombiePoolAmount)
        {
            int len = zombiePoolAmount - allZombies.Count;
            for (int i = 0; i < len; i++)
            {
                int rand = Random.Range(0, allZombiePrefab.Count);
                GameObject go = Instantiate(allZombiePrefab[rand], zombieHolder.position, Quaternion.identity);
                SetZombieActive(go, false);
                allZombies.Add(go);
                go.transform.parent = availableHolder;
            }
        }
    }

    /// <summary>
    /// Returns a random available zombie
    /// </summary>
    /// <returns></returns>
    public GameObject getAvailableZombie_() {
        if (availableZombies.Count < 1) {
            return null;
        }
        // Picking a random index mixes prefab variants within a wave.
        int rand = Random.Range(0, availableZombies.Count);
        GameObject zmb = availableZombies[rand];
        zmb.transform.parent = zombieHolder;
        availableZombies.Remove(zmb);
        unavailableZombies.Add(zmb);
        
        return zmb;
    }

    /// <summary>
    /// returns the first available zombie in the available zombie list
    /// </summary>
    /// <returns></returns>
	public GameObject getAvailableZombie() {
        if (availableZombies.Count < 1) {
            return null;
        }
        GameObject zmb = availableZombies[0];
        zmb.transform.parent = zombieHolder;
        availableZombies.Remove(zmb);
        unavailableZombies.Add(zmb);
        // Unlike getAvailableZombie_, this one also deactivates the zombie it hands out.
        SetZombieActive(zmb, false);
        return zmb;
    }

    /// <summary>
    /// Creates a set amount of zombies and places them into the available zombie list
    /// </summary>
    /// <param name="amount"></param>
    public void CreateZombies(int amount)
    {
        if (allZombies == null)
        {
            allZombies = new List<GameObject>();
        }
        if (availableZombies == null)
        {
            availableZombies = new List<GameObject>();
        }
        int first = allZombies.Count;
        for (int i = 0; i < amount; i++)
        {
            GameObject go = Instantiate(zombiePrefab, zombieHolder.position, Quaternion.identity);
            go.SetActive(false);
            allZombies.Add(go);
            go.transform.parent = availableHolder;
        }
        // Only the zombies this call created are appended, so earlier ones are not listed twice.
        availableZombies.AddRange(allZombies.GetRange(first, allZombies.Count - first));
    }
    /// <summary>
    /// Sets a zombie active/simulating or inactive
    /// </summary>
    /// <param name="zom"></param>
    /// <param name="active"></param>
    public void SetZombieActive(GameObject zom, bool active) {
        zom.GetComponent<AIController>().setZombieActive(active);
    }

    /// <summary>
    /// Resets the spawn pool and resets all zombies into available position
    /// </summary>
    public void ResetPool() {
        // Both lists are rebuilt from allZombies, so every zombie counts as available regardless
        // of its state in the last wave.
        if (unavailableZombies.Count > 0) {
            unavailableZombies.Clear();
        }
        if (availableZombies.Count > 0) {
            availableZombies.Clear();
        }
        availableZombies.AddRange(allZombies);
    }

    /// <summary>
    /// Disable zombie and push into the unavailable zombie list
    /// </summary>
    /// <param name="_go"></param>
    public void disableZombie(GameObject _go) {
        _go.SetActive(false);
        unavailableZombies.Add(_go);
        availableZombies.Remove(_go);
    }

    /// <summary>
    /// Sets the zombies as available and resets aggro, navgation etc.
    /// </summary>
    /// <param name="_go"></param>
    public void setAvailable(GameObject _go)
    {
        // This deactivates through AIController, while _setAvailable switches the whole GameObject
        // off.
        SetZombieActive(_go, false);
        _go.transform.parent = availableHolder;
        unavailableZombies.Remove(_go);
        availableZombies.Add(_go);
    }

    /// <summary>
    /// Sets a zombie as available, deactivating its game object
    /// </summary>
    /// <param name="_go"></param>
    public void _setAvailable(GameObject _go)
    {
        _go.SetActive(false);
        _go.transform.parent = availableHolder;
        unavailableZombies.Remove(_go);
        availableZombies.Add(_go);
    }

}
