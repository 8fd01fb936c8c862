using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;

public class SpawnTrigger : MonoBehaviour
{
    public List<Transform> transformPoints;
    public Transform pointHolder;
    public Color gizmoColor;
    private List<int> viablePoints = new List<int>();
    // Use this for initialization
    void Start()
    {

    }

    void OnDrawGizmos()
    {
        for (int i = 0; i < transformPoints.Count; i++)
        {
            transformPoints[i].GetComponent<Spawnner>().DrawGizmo = false;
        }
    }

    /// <summary>
    /// Sets the target of this trigger's spawn points
    /// </summary>
    /// <param name="_target"></param>
    public void setTarget(Transform _target) {
        for(int i = 0; i < transformPoints.Count; i++) {
            transformPoints[i].GetComponent<Spawnner>().setTarget(_target);
        }
    }

    /// <summary>
    /// This class sets the viable points of the spawn manager/trigger
    /// </summary>
    public void SetViablePoints()
    {
        viablePoints.Clear();
        for (int i = 0; i < transformPoints.Count; i++)
        {
            if (transformPoints[i].GetComponent<Spawnner>().isViable())
            {
                viablePoints.Add(i);
            }
        }
        // When no point is viable, all points are allowed, so getRandomPoint has a choice as long
        // as transformPoints is not empty.
        if (viablePoints.Count < 1)
        {
            Debug.LogError("Aye man, not enough Viable Points");
            for (int i = 0; i < transformPoints.Count; i++)
            {
                viablePoints.Add(i);
            }
        }
    }

    /// <summary>
    /// Return a valid/random point
    /// </summary>
    /// <returns>the position found</returns>
    public Vector3 getRandomPoint()
    {
        // SetViablePoints must have run first, or viablePoints may be empty and this index throws.
        int rand = Random.Range(0, viablePoints.Count);
        int point = viablePoints[rand];
        return transformPoints[point].GetComponent<Spawnner>().SpawnPoint();
    }

    /// <summary>
    /// Called when entered by trigger
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter(Collider other) {
        // Only colliders tagged "Player" change the current trigger.
        if (other.tag == "Player") {
            SpawnManager.getInstance().setAsCurrent(this);
        }
    }

    /// <summary>
    /// Called when exited by trigger
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerExit(Collider other) {
        if (other.tag == "Player") {
            SpawnManager.getInstance().removeTriger(this);
        }
    }
    /// <summary>
    /// Adds points to spawn from editor
    /// </summary>
    [InspectAttribute]
    public void addPoints() {
        // This rebuilds the list from the direct children of pointHolder in hierarchy order,
        // replacing the points that were set by hand.
        transformPoints.Clear();
        for(int i = 0; i < pointHolder.childCount; i++) {
            transformPoints.Add(pointHolder.GetChild(i));
        }
    }
}
