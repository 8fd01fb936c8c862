/*
 * While calculate is set, tests anObjCollider's bounds against the main camera's frustum planes
 * each frame and calls Visible or NotVisible on the ZombieAI taken from anObject in Start.
 */
using UnityEngine;

public class ZombieHelper : MonoBehaviour {

    public GameObject anObject;

    public Collider anObjCollider;

    public bool calculate = false;

	
    ZombieAI _zom;

    public Camera cam;
    Plane[] planes;

    private void Start()
    {
        cam = Camera.main;
        _zom = anObject.GetComponent<ZombieAI>();
    }

    // Update is called once per frame
    void Update () {

        if(calculate)
        {
            planes = GeometryUtility.CalculateFrustumPlanes(cam);
            if (GeometryUtility.TestPlanesAABB(planes, anObjCollider.bounds))
            {
                _zom.Visible();
            }
            else
            {
                _zom.NotVisible();
            }
        }
	
	}
}
