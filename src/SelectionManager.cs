/*
 * Runs a horizontally scrolling picker of characters or weapons. Every frame, Reposition picks the
 * entry nearest m_Center, plays a sound and refreshes the weapon stat sliders whenever that pick
 * changes. While no drag is in progress, Update eases the scroll panel so the picked entry is
 * centered, and enlarges it. StartDrag and EndDrag must bracket user drags so the easing does not
 * fight the drag. UpdateSelectionState applies lock shading from CharacterManager data. OpenPanel
 * and closePanel show the purchase and upgrade panels, raising this canvas's sorting order while a
 * panel is open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AdvancedInspector;

public class SelectionManager : MonoBehaviour
{
    [Tab(TabEnum.First)]
    public Text m_SelectionNameText;
    [Tab(TabEnum.First)]
    public Shader defaultShader;
    [Tab(TabEnum.First)]
    public Shader greyShader;
    [Tab(TabEnum.First)]
    public bool isCharacter;
    [Tab(TabEnum.Second)]
    public RectTransform m_ScrollPanel;
    [Tab(TabEnum.Second)]
    public float resizeWeight = 2f;
    [Tab(TabEnum.Second)]
    public RectTransform m_Center;
    [Tab(TabEnum.Third)]
    public GameObject[] selectButton;
    [Tab(TabEnum.Third)]
    public GameObject BuyPanel;
    [Tab(TabEnum.Third)]
    public GameObject unlockPanel;
    [Tab(TabEnum.Third)]
    public GameObject upgradePanel;
    [Tab(TabEnum.Four)]
    public Selectable[] m_Characters;
    /// <summary>
    /// Absolute and signed horizontal distances from m_Center to each entry, refilled by every
    /// Reposition call.
    /// </summary>
    float[] distances;
    float[] distReposition;
    bool isDragging;
    [Tab(TabEnum.Third)]
    public RectTransform weaponGO;
    [Tab(TabEnum.Third)]
    public GameObject panelGO;
    [Tab(TabEnum.Third)]
    public GameObject[] allPanel;
    string selectedChar;
    int imageDistance;
    [Tab(TabEnum.Four)]
    public bool Primary = true;
    /// <summary>
    /// Index into m_Characters of the entry closest to the center, or the one set by PositionOn.
    /// </summary>
    int selectedCharacter;
    int imageLength;
    [Tab(TabEnum.Four)]
    public Text cost;
    [Tab(TabEnum.Four)]
    public Text upgradeCost;
    [Tab(TabEnum.Four)]
    public Transform charHolder;
    [Tab(TabEnum.Five)]
    public Slider damageStat;
    [Tab(TabEnum.Five)]
    public Slider rangeStat;
    [Tab(TabEnum.Five)]
    public Slider accuracyStat;
    [Tab(TabEnum.Five)]
    public Slider fireRateStat;
    private string selectedName = string.Empty;
    /// <summary>
    /// Starts at -1, so the first Reposition always counts as a change and plays the sound and
    /// loads stats.
    /// </summary>
    private int lastSelected = -1;
  
    private Canvas pCanvas;
    void Start()
    {
        imageLength = m_Characters.Length;
        distances = new float[imageLength];
        distReposition = new float[imageLength];
        // Spacing between the first two entries. m_Characters must therefore hold at least two.
        imageDistance = (int)Mathf.Abs(m_Characters[1].GetComponent<RectTransform>().anchoredPosition.x -
           m_Characters[0].GetComponent<RectTransform>().anchoredPosition.x);
        pCanvas = GetComponent<Canvas>();
    }
    void Update()
    {
        Reposition();
        // Unity's overloaded bool check skips the snapping while the selected entry is missing or
        // destroyed.
        if (!isDragging && m_Characters[selectedCharacter])
        {
            RepositionToCharacter(-m_Characters[selectedCharacter].GetComponent<RectTransform>().anchoredPosition.x);
            AdjustSelectedImageSize();
            m_SelectionNameText.text = m_Characters[selectedCharacter].selectionName;
        }
    }
    void Reposition()
    {
        for (int i = 0; i < m_Characters.Length; i++)
        {
            distReposition[i] = m_Center.GetComponent<RectTransform>().position.x - m_Characters[i].GetComponent<RectTransform>().position.x;
            distances[i] = Mathf.Abs(distReposition[i]);
        }

        // On a tie the later index wins, because the loop below does not break.
        float minDistance = Mathf.Min(distances);


        for (int i = 0; i < m_Characters.Length; i++)
        {
            if (minDistance == distances[i])
            {

                selectedCharacter = i;
                // Uses the GameObject name, not selectionName, so updateStats looks weapons up by
                // the object's name.
                selectedName = m_Characters[i].name;
                if (selectedCharacter != lastSelected)
                {
                    SoundManager.PlayUISound(UISoundTab.Neutral);
                    updateStats(selectedName);
                }
                lastSelected = selectedCharacter;
            }

        }
    }
    void OnEnable()
    {

    }
    void OnDisable()
    {

    }
    /// <summary>
    /// The target is the negative of the entry's anchored x, which brings that entry to the panel
    /// origin. With t = deltaTime * 5, at 60 fps (t ≈ 0.083) each frame covers about 8% of the
    /// remaining gap, so the movement eases out.
    /// </summary>
    void RepositionToCharacter(float position)
    {
        float newX = Mathf.Lerp(m_ScrollPanel.anchoredPosition.x, position, Time.deltaTime * 5f);
        m_ScrollPanel.anchoredPosition = new Vector2(newX, m_ScrollPanel.anchoredPosition.y);
    }
    void AdjustSelectedImageSize()
    {

        for (int i = 0; i < imageLength; i++)
        {
            // All entries are reset first, so only the current selection stays enlarged after it
            // changes.
            m_Characters[i].GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }

        m_Characters[selectedCharacter].GetComponent<RectTransform>().localScale = new Vector3(resizeWeight, resizeWeight, resizeWeight);


    }
    public void StartDrag()
    {
        isDragging = true;
    }
    public void EndDrag()
    {
        isDragging = false;
    }
    public void PositionOn(string selectName)
    {
        closePanel(false);
        // Stores the name selected before this jump, because selectedName is only refreshed by the
        // next Reposition.
        selectedChar = selectedName;
        int pos = -1;
        for (int i = 0; i < m_Characters.Length; i++)
        {
            if (m_Characters[i].selectionName == selectName)
            {
                pos = i;
                break;
            }
        }
        selectedCharacter = pos;
        // Jumps at once, without easing. The following Reposition then confirms the selection from
        // the new distances.
        m_ScrollPanel.anchoredPosition = new Vector2(-m_Characters[pos].GetComponent<RectTransform>().anchoredPosition.x, m_ScrollPanel.anchoredPosition.y);

    }
    /// <summary>
    /// Fills selectedName only when it is empty: index 0 reads the current character, and any other
    /// index reads weapon slot index - 1. After that the cached name is returned whatever the
    /// index.
    /// </summary>
    public string getCurrentCharacter(int index)
    {
        if (string.IsNullOrEmpty(selectedName))
        {
            if (index == 0)
                selectedName = CharacterManager.GetInstance().currentCharacter;
            else
                selectedName = CharacterManager.GetInstance().getCurrentWeapon((index - 1));
        }
        return selectedName;
    }
    public void RephressUIState(string name)
    {
        cost.text = (CharacterManager.GetInstance().getWeapon(name).cost.ToString());
        // The upgrade cost shown is half the purchase cost.
        upgradeCost.text = (CharacterManager.GetInstance().getWeapon(name).cost / 2).ToString();

    }
    public void setName(string name)
    {
        WeaponInfo info = CharacterManager.GetInstance().getWeapon(name).weaponInfo;
        selectedName = name;
        damageStat.value = info.infoDamageAmount;
        rangeStat.value = info.range;
        accuracyStat.value = info.infoAccuracy;
        fireRateStat.value = info.fireRate;
    }
    /// <summary>
    /// selectButton[0] shows for unlocked items and [1] for locked ones. Both are hidden when the
    /// selected name is already equipped in weapon slot 0 or 1.
    /// </summary>
    public void SetButtonState(bool unlocked)
    {
        selectButton[0].SetActive(unlocked);
        selectButton[1].SetActive(!unlocked);
        if (CharacterManager.GetInstance().getCurrentWeapon(0) == selectedName || CharacterManager.GetInstance().getCurrentWeapon(1) == selectedName)
        {
            selectButton[0].SetActive(false);
            selectButton[1].SetActive(false);
        }
    }
    /// <summary>
    /// Matches by selectionName and shades only the first match for each character. Entries with no
    /// match keep their current shaders.
    /// </summary>
    public void UpdateSelectionState(List<Character> _characters)
    {
        for (int j = 0; j < _characters.Count; j++)
        {
            for (int i = 0; i < m_Characters.Length; i++)
            {
                if (m_Characters[i].selectionName == _characters[j].name)
                {
                    m_Characters[i].processLockState(defaultShader, greyShader, _characters[j].unlockState);
                    break;
                }
            }
        }

    }
    /// <summary>
    /// Does the same as the character overload, using each weapon's unlock state.
    /// </summary>
    public void UpdateSelectionState(List<Weapon> _weapon)
    {
        for (int j = 0; j < _weapon.Count; j++)
        {
            for (int i = 0; i < m_Characters.Length; i++)
            {
                if (m_Characters[i].selectionName == _weapon[j].name)
                {
                    m_Characters[i].processLockState(defaultShader, greyShader, _weapon[j].unlockState);
                    break;
                }
            }
        }
    }
    public void updateStats(string wepName)
    {
        if (isCharacter)
            return;
        WeaponInfo info = CharacterManager.GetInstance().getWeapon(wepName).weaponInfo;
        damageStat.value = info.infoDamageAmount;
        rangeStat.value = info.range;
        accuracyStat.value = info.infoAccuracy;
        fireRateStat.value = info.fireRate;
    }

    
    public void OpenPanel(int index, bool sound)
    {
        if (sound)
        {
            SoundManager.PlayUISound(UISoundTab.ButtonClick);
        }
        if (!pCanvas)
        {
            pCanvas = GetComponent<Canvas>();
        }
        if (!panelGO.activeInHierarchy)
        {
            panelGO.SetActive(true);
        }
        // The motion is forced to its closed state before Open, so the opening animation replays
        // from the start even if the panel was already open.
        panelGO.transform.GetChild(0).GetChild(0).GetComponent<EMOpenCloseMotion>().SetStateToClose();
        panelGO.transform.GetChild(0).GetChild(0).GetComponent<EMOpenCloseMotion>().Open(false);
        // Only the first four panels are considered. Null slots are skipped, and only the one at
        // the given index is shown.
        for (int j = 0; j < 4; j++)
        {
            if (!allPanel[j])
                continue;
            if (index == j)
            {
                allPanel[j].SetActive(true);
            }
            else
            {
                allPanel[j].SetActive(false);
            }
        }
    
        // Draws this canvas above sibling canvases while a panel is shown. closePanel restores the
        // order to 0.
        pCanvas.sortingOrder = 1;
    }
    public void OpenPanel(int index)
    {
        OpenPanel(index, true);
    }
    public void closePanel()
    {
        if (!pCanvas)
        {
            pCanvas = GetComponent<Canvas>();
        }
        // When no panel object is assigned, nothing changes, including the sorting order.
        if (panelGO)
        {
            panelGO.SetActive(false);
            pCanvas.sortingOrder = 0;
        }
    }
    public void closePanel(bool sound)
    {
        // This overload differs from the parameterless one only by the optional cancel sound.
        // PositionOn calls it silently.
        if (sound)
        {
            SoundManager.PlayUISound(UISoundTab.CancelPanel);
        }
        if (!pCanvas)
        {
            pCanvas = GetComponent<Canvas>();
        }
        if (panelGO)
        {
            panelGO.SetActive(false);
            pCanvas.sortingOrder = 0;
        }
    }
    [Inspect][Tab(TabEnum.Four)]
    public void getChar()
    {
        // Rebuilds the list from exactly the first 28 children of charHolder, so charHolder needs
        // at least that many children, each with a Selectable.
        m_Characters = new Selectable[28];
        for (int i = 0; i < m_Characters.Length; i++)
        {
            m_Characters[i] = charHolder.GetChild(i).GetComponent<Selectable>();
        }
    }
}
