/*
 * Picks spawn positions from three pools of spawn points: a shared pool and one pool each for the
 * Delta and Recon teams. An inspector action fills the pools from the children of three holder
 * transforms. At run time GetSpawn chooses uniformly at random among the points whose isValid
 * returns true. When a team pool has no valid point, it falls back to the shared pool.
 */
using System.Collections.Generic;
using UnityEngine;

public enum Team{

    None,
    Delta,
    Recon,
    Free,
    All
}
public class MP_SpawnPos : MonoBehaviour {
	
    public Transform allspawnHolder;
	public Transform DeltaHolder;
	public Transform reconHolder;
	public List<MP_SpawnPoint> allSpawnPoints;
	public List<MP_SpawnPoint> DeltaSpawnPoint;
    public List<MP_SpawnPoint> ReconSpawnPoint ;

    /// <summary>
    /// Each Awake overwrites this, so the last MP_SpawnPos to wake is the one used.
    /// </summary>
    public static MP_SpawnPos  instance;

    public void Awake(){

        instance = this;
    }
	
	/// <summary>
	/// A point listed in several pools is simply cleared more than once.
	/// </summary>
	public void disableAll(){
		
		for(int i =0; i < allSpawnPoints.Count;i++){
			allSpawnPoints[i].shouldDraw = false;
		}
		
		for(int i =0; i < DeltaSpawnPoint.Count;i++){
			DeltaSpawnPoint[i].shouldDraw = false;
		}
		
		for(int i =0; i < ReconSpawnPoint.Count;i++){
			ReconSpawnPoint[i].shouldDraw = false;
		}
	
	}
	
    /// <summary>
    /// Inspector action that rebuilds each list from the direct children of its holder, in child
    /// order.
    /// </summary>
    [AdvancedInspector.Inspect]
    void getAllPoints( ){
        if(allSpawnPoints == null){
            allSpawnPoints = new List <MP_SpawnPoint>();
        }
        allSpawnPoints.Clear();
        for (int i = 0; i < allspawnHolder.childCount; i++)
        {
            allSpawnPoints.Add(allspawnHolder.GetChild(i).GetComponent<MP_SpawnPoint>());
        }

        if (DeltaSpawnPoint == null)
        {
            DeltaSpawnPoint = new List<MP_SpawnPoint>();
        }
        DeltaSpawnPoint.Clear();
        for (int i = 0; i < DeltaHolder.childCount; i++)
        {
            DeltaSpawnPoint.Add(DeltaHolder.GetChild(i).GetComponent<MP_SpawnPoint>() );
        }

        if (ReconSpawnPoint == null)
        {
            ReconSpawnPoint = new List<MP_SpawnPoint>();
        }

        ReconSpawnPoint.Clear();
        for (int i = 0; i < reconHolder.childCount; i++)
        {
            ReconSpawnPoint.Add(reconHolder.GetChild(i).GetComponent<MP_SpawnPoint>());
        }
	}
	
	private Vector3 GetFrom_All(){
		
        // Indices of valid points are gathered first so the random pick only lands on valid
        // points. For example, valid indices [1, 4] give Random.Range(0, 2), which selects point 1
        // or point 4.
        List <int>validIndex = new List<int>();
        for (int i = 0; i < allSpawnPoints.Count; i++)
        {
            if (allSpawnPoints[i].isValid())
            {
                validIndex.Add(i);
            }
        }

        // Returns Vector3.zero when no point in the shared pool is valid.
        if (validIndex.Count == 0)
        {
            return Vector3.zero;
        }
        int idx = UnityEngine.Random.Range(0,validIndex.Count);
        return allSpawnPoints[validIndex[idx]].transform.position;
	}
	
	private Vector3 GetFrom_Delta(){
		
        List <int>validIndex = new List<int>();
        for (int i = 0; i < DeltaSpawnPoint.Count; i++)
        {
            if (DeltaSpawnPoint[i].isValid())
            {
                validIndex.Add(i);
            }
        }

        // A team with no valid point spawns from the shared pool instead.
        if (validIndex.Count == 0)
        {
            return GetFrom_All();
        }
        int idx = UnityEngine.Random.Range(0, validIndex.Count);
        return DeltaSpawnPoint[validIndex[idx]].transform.position;
	}
	
	private Vector3 GetFrom_Recon(){
        List <int>validIndex = new List<int>();
        for (int i = 0; i < ReconSpawnPoint.Count; i++)
        {
            if (ReconSpawnPoint[i].isValid())
            {
                validIndex.Add(i);
            }
        }

        if (validIndex.Count == 0)
        {
            return GetFrom_All();
        }
        int idx = UnityEngine.Random.Range(0, validIndex.Count);
        return ReconSpawnPoint[validIndex[idx]].transform.position;
	}
	public Vector3 GetSpawn(Team team){

        switch (team)
        {
            // None, Free and All all draw from the shared pool.
            case Team.None: return GetFrom_All();
            case Team.Delta: return GetFrom_Delta();
            case Team.Recon: return GetFrom_Recon();
            case Team.Free: return GetFrom_All();
            case Team.All: return GetFrom_All();

        }
        // Reached only for a value outside the declared members, such as an integer cast to Team.
        Debug.Log(team);
        Debug.Log("Fail");
        return Vector3.zero;    
	}
}
