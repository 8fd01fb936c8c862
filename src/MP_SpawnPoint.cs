/*
 * A spawn area made of child transforms. It counts as free when no upward ray from any point hits
 * checkLayer. getAllPoints, run from the inspector, rebuilds the list from the direct children.
 * Update draws the test rays while shouldDraw is set.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;

public class MP_SpawnPoint : MonoBehaviour
{
    public List<Transform> allPoints;
    public LayerMask checkLayer;
    public bool shouldDraw = true;

    [Inspect]
    void getAllPoints()
    {
        if (allPoints == null)
            allPoints = new List<Transform>();

        allPoints.Clear();

        for(int i = 0; i < transform.childCount; i++)
        {
            allPoints.Add(transform.GetChild(i));
        }
    }

    public bool isValid()
    {
        for(int i = 0; i < allPoints.Count; i++)
        {
            // A hit within 10 units above any point marks the whole area blocked. An empty list
            // counts as valid.
            if(Physics.Raycast(allPoints[i].position, Vector3.up, 10f, checkLayer))
            {
                return false;
            }
        }

        return true;
    }

    public void draw()
    {
        for(int i = 0; i < allPoints.Count; i++)
        {
            Debug.DrawRay(allPoints[i].position, (Vector3.up * 10), Color.green);
        }
    }

    // Use this for initialization
    void Start () {
    

    }

    void OnDrawGizmos()
    {
       
	}

    // Update is called once per frame
    void Update () {
        
        if (shouldDraw)
            draw();
	}
}
