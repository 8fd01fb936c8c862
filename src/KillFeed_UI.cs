/*
 * Holds a kill-feed text entry and finds its parent object and that parent's CanvasGroup. Awake
 * caches both, and each getter looks them up again when its cached reference is null, for example
 * before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;

[SerializeField]
public class KillFeed_UI : MonoBehaviour
{
    public Text _text;
    public CanvasGroup _canvas;
    private GameObject parentGO;
    void Awake()
    {
        parentGO = transform.parent.gameObject;
        _canvas = parentGO.GetComponent<CanvasGroup>();
    }

    public CanvasGroup getCanvas()
    {
        if (_canvas == null)
        {
            parentGO = transform.parent.gameObject;
            _canvas = parentGO.GetComponent<CanvasGroup>();
        }
        return _canvas;
    }

    public GameObject GetGameObject()
    {
        if (parentGO == null)
        {
            parentGO = transform.parent.gameObject;
            _canvas = parentGO.GetComponent<CanvasGroup>();
        }
        return parentGO;
    }


}
