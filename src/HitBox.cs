/*
 * Attaches a hit box to a named bone of a character rig and sets its local offset, rotation and
 * scale from its hit type. Setup places it for the single-player HitType. MP_Setup and
 * Proxy_MP_Setup place it for the multiplayer MP_HitType and also link its MP_HitBox to a damage
 * manager and character system. Bones are found by a depth-first name search from the character
 * root. DisableBox and EnableBox toggle the BoxCollider, fetching it on first use when no setup
 * cached it.
 */
using UnityEngine;
#pragma warning disable
public class HitBox : MonoBehaviour {
	public HitType hitType;
	public MP_HitType mp_HitType;
	public HitDir hitDir;
	public Health parentHealth;
	public AIController parentAI;
	public Transform _parent;
	public bool teamMate;
	/// <summary>
	/// When false, the setup methods do not cache the BoxCollider, so DisableBox and EnableBox
	/// fetch it themselves.
	/// </summary>
	public bool hasCollider = true;
	/// <summary>
	/// Stays null until a setup method runs with hasCollider set, or until a toggle method fetches
	/// it.
	/// </summary>
	BoxCollider _collider;
	
	/// <summary>
	/// Parents the box to the bone chosen by hitType and offsets it in that bone's local space. A
	/// hitType with no case leaves the transform untouched.
	/// </summary>
	public void Setup(GameObject _character){
		if(hasCollider) _collider = GetComponent<BoxCollider>();
		switch (hitType){
			
			case HitType.HEAD:
                
                // Assigning transform.parent keeps the world pose, so the localPosition set next
                // is what places the box. If no bone has the name, the parent becomes null and the
                // box stays at the scene root.
                transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Head");
				transform.localPosition = new Vector3(0f,-0.141f,0f);
				break;
				
			case HitType.BODY:
                
                transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Spine");
				transform.localPosition = new Vector3(0,0.324f,0);
				// Only the body box has its local rotation reset. Head and leg boxes keep whatever
				// local rotation reparenting computed from their world rotation.
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				break;
				
			case HitType.LEG:
                
                transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Hips");
				transform.localPosition = new Vector3(0f,-0.481f,0f);
				break;
		}
	}

    void DestroyBoxCollider()
    {
        Destroy(GetComponent<BoxCollider>());
    }

	/// <summary>
	/// Copies the team flag to this component and to the MP_HitBox. Without an MP_HitBox it returns
	/// before teamMate is changed.
	/// </summary>
	public void MP_Init_Setup(bool isTeam)
	{
		if(GetComponent<MP_HitBox>()==null) return;
		teamMate = isTeam;
		GetComponent<MP_HitBox>().teamMate = teamMate;
    }

	/// <summary>
	/// Uses the same placement table as MP_Setup, but always wires the MP_HitBox to the damage
	/// manager and character system, with no isMine branch. The object must therefore carry an
	/// MP_HitBox.
	/// </summary>
	public void Proxy_MP_Setup(GameObject _character, MP_DamageManager _dm, MP_CharacterSystem chSys){
		if(hasCollider) _collider = GetComponent<BoxCollider>();
		GetComponent<MP_HitBox>()._damageManager = _dm;
		GetComponent<MP_HitBox>()._charSystem = chSys;
		switch(mp_HitType){
			case MP_HitType.HEAD:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Head");
                transform.localPosition = new Vector3(-0.015f,-0.141f,0.015f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.8689733f,1.096808f,1.096807f);
				break;
				
			case MP_HitType.BODY:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Spine");
				transform.localPosition = new Vector3(0,0.405f,0);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.9217463f,0.9396121f,1.096807f);
				break;

			case MP_HitType.LeftLeg:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_LeftUpLeg");
                transform.localPosition = new Vector3(0f,-0.181f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.4450244f,0.5354241f);
				break;
				
			case MP_HitType.LeftShin:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_LeftLeg");
                transform.localPosition = new Vector3(0f,-0.36f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366312f,0.535424f);
				break;
				
			case MP_HitType.RightLeg:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_RightUpLeg");
				transform.localPosition = new Vector3(0f,-0.195f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366313f,0.5354239f);
				break;
				
			case MP_HitType.RightShin:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_RightLeg");
				transform.localPosition = new Vector3(0f,-0.335f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366312f,0.5354239f);
				break;
				
		}
	}

	/// <summary>
	/// Places the box on a multiplayer character. isMine decides whether the box keeps its hit
	/// components or has them removed.
	/// </summary>
	public void MP_Setup(GameObject _character, MP_DamageManager _dm, MP_CharacterSystem chSys, bool isMine){
		if(hasCollider) _collider = GetComponent<BoxCollider>();
		// For the player's own character, the MP_HitBox and Rigidbody are destroyed at once. The
		// BoxCollider is removed half a second later through DestroyBoxCollider.
		if(isMine){
			Destroy(GetComponent<MP_HitBox>());
			Destroy(GetComponent<Rigidbody>());
            Invoke("DestroyBoxCollider", 0.5f);
		}else{
			// Other characters keep their MP_HitBox and receive the damage manager and character
			// system references.
			GetComponent<MP_HitBox>()._damageManager = _dm;
			GetComponent<MP_HitBox>()._charSystem = chSys;
		}
		// Each case pairs a bone with a local offset, a zero local rotation and a fixed scale.
		// These match the cases in Proxy_MP_Setup.
		switch(mp_HitType){
			case MP_HitType.HEAD:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Head");
                transform.localPosition = new Vector3(-0.015f,-0.141f,0.015f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.8689733f,1.096808f,1.096807f);
				break;
				
			case MP_HitType.BODY:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_Spine");
				transform.localPosition = new Vector3(0,0.405f,0);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.9217463f,0.9396121f,1.096807f);
				break;

			case MP_HitType.LeftLeg:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_LeftUpLeg");
                transform.localPosition = new Vector3(0f,-0.181f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.4450244f,0.5354241f);
				break;
				
			case MP_HitType.LeftShin:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_LeftLeg");
                transform.localPosition = new Vector3(0f,-0.36f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366312f,0.535424f);
				break;
				
			case MP_HitType.RightLeg:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_RightUpLeg");
				transform.localPosition = new Vector3(0f,-0.195f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366313f,0.5354239f);
				break;
				
			case MP_HitType.RightShin:
				
				transform.parent=SearchHierarchyForGameObject(_character.transform, "Character_RightLeg");
				transform.localPosition = new Vector3(0f,-0.335f,0f);
				transform.localRotation = Quaternion.Euler(new Vector3(0,0f,0));
				transform.localScale = new Vector3(0.3089084f,0.5366312f,0.5354239f);
				break;
				
		}
	}

	/// <summary>
	/// Fetches the collider here when no setup cached it, for example when hasCollider is false.
	/// </summary>
	public void DisableBox(){
		if(_collider==null) _collider = GetComponent<BoxCollider>();
		_collider.enabled = false;
	}
	public void EnableBox(){
		if(_collider==null) _collider = GetComponent<BoxCollider>();
		_collider.enabled = true;
	}

	/// <summary>
	/// Searches depth-first in pre-order: the node itself is checked before its children, the
	/// children in index order, and the first match wins. A later or deeper node with the same name
	/// is never returned.
	/// </summary>
	public Transform SearchHierarchyForGameObject(Transform current, string name)
	{
		if (current.name == name)
		{
			return current;
		}
		    for (int i = 0; i < current.childCount; i++)
		    {
		        Transform found = SearchHierarchyForGameObject(current.GetChild(i), name);
		        if (found != null)
		        {
		            return found;
		        }
		    }
		    // Null means no node in this subtree has the name; the caller then continues with the
		    // next sibling.
		    return null;
	}
}
