/*
 * Shows a player's name above other players. SetName colours the text and the down arrow for team
 * or enemy, and turns the component off for the local player. Update then yaws the indicator
 * toward the main camera, showing the name when near and the arrow when far.
 */
using UnityEngine;

public class MP_DrawName : MonoBehaviour {

    public float HideDistance;
    
    public Transform indicatorGO;
    public GameObject textGO;
    public GameObject downArrowGO;

    public Color teamColor = new Color(0.85f,0,0);
    public Color enemyColor = new Color(0.85f, 0, 0);
    private SpriteRenderer downArrowSprite;
    private TextMesh nameText;

    private Transform cam;

    private Transform myTransform; // the transform

    private float m_dist;
    private bool isClose_n;
    private bool isClose_i;


    void Awake()
    {
        nameText = textGO.GetComponent<TextMesh>();
        downArrowSprite = downArrowGO.GetComponent<SpriteRenderer>();
        myTransform = GetComponent<Transform>(); // get the transform for the target
    }
	/// <summary>
	/// The null check covers a call made before Awake has run. Without a main camera, the text and
	/// arrow stay hidden until Update finds one.
	/// </summary>
	public void SetName (string pName , bool _ismine , bool sameTeam) {
        indicatorGO.gameObject.SetActive(!_ismine);

        if (_ismine)
        {
            this.enabled = !_ismine;
            return;
        }

        if (nameText == null)
        {
            nameText = textGO.GetComponent<TextMesh>();
            downArrowSprite = downArrowGO.GetComponent<SpriteRenderer>();
        }
        nameText.text = pName;
        Color textColor = textGO.GetComponent<MeshRenderer>().material.GetColor("_Color");
        if (sameTeam)
        {
            nameText.color = teamColor;
            downArrowSprite.color = teamColor;
            textColor = teamColor;
        }
        else
        {
            nameText.color = enemyColor;
            downArrowSprite.color = enemyColor;
            textColor = enemyColor;
        }

        textGO.GetComponent<MeshRenderer>().material.SetColor("_Color" , textColor);

        if(Camera.main != null)
        {
            cam = Camera.main.transform;
        }
        else
        {
            textGO.SetActive(false);
            downArrowGO.SetActive(false);
        }
	
	}
    void Update()
    {
        if (Camera.main == null)
            return;
        if (cam == null)
        {
            cam = Camera.main.transform;
        }
        Vector3 dir = (cam.position - this.transform.position);
        // Zeroing x and z keeps only the height difference. The look target is therefore the
        // camera's x and z at this object's height, so the indicator turns only about the vertical
        // axis. For example, an object at (0,1,0) with the camera at (5,3,5) looks at (5,1,5).
        dir.x = dir.z = 0.0f;
        indicatorGO.LookAt(cam.position - dir);
        m_dist = GetDistance(myTransform.position, cam.position);
        isClose_n = m_dist < HideDistance;
        textGO.SetActive(isClose_n);
        downArrowGO.SetActive(!isClose_n);
    }

    public static float GetDistance(Vector3 posA, Vector3 posB)
    {
        return Vector3.Distance(posA, posB);
    }
}
