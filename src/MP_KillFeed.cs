/*
 * Shows kill and chat notifications as timed rows. While enabled, it listens to MP_EventHandler
 * and broadcasts each event by RPC to all clients. Each client then formats the entry, inserts it
 * at the front of its list and trims the list to MaxNotify. Every Update counts down each entry,
 * fades its UI slot, and removes expired entries. Slot text is rewritten whenever the list has
 * shifted. Slot i shows entry i, so each UI list needs at least MaxNotify slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class MP_KillFeed : bl_PhotonHelper
{
    public List<KillFeed_UI> killFeedUI;
    /// <summary>
    /// Contains all killfeed notifications
    /// </summary>
    public List<KillFeed> m_KillFeed = new List<KillFeed>();
    public List<KillFeed> m_chatFeed = new List<KillFeed>();

    /// <summary>
    /// The max amount for it, to show killfeed notifications
    /// </summary>
    public float MaxNotify = 5.0f;
    public List<KillFeed_UI> chatFeedUI;

    private MP_SettingProperties setting;
    /// <summary>
    /// Set when entries shift position, so that every live slot rewrites its text on the next pass;
    /// cleared at the end of that pass.
    /// </summary>
    private bool k_Rephresh;
    private bool c_Rephresh;

    protected override void Awake()
    {
        setting = GetComponent<MP_SettingProperties>();

    }

    #region Startup

    void Start()
    {
        if (PhotonNetwork.room != null)
        {
            Invoke("OnJoined", 1f);
        }
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
        // feed from receiving events.
        MP_EventHandler.OnKillFeed += OnKillFeed;
        MP_EventHandler.OnChatFeed += OnChatFeed;
    }

    void OnDisable()
    {
        MP_EventHandler.OnKillFeed -= OnKillFeed;
        MP_EventHandler.OnChatFeed -= OnChatFeed;
    }

    #endregion

    #region Loop Control

    void Update()
    {
        chatFeedControl();
        KillFeedControl();
    }

    void chatFeedControl()
    {

        for (int i = 0; i < m_chatFeed.Count; i++)
        {
            m_chatFeed[i].m_Timer -= Time.deltaTime;
            // Alpha follows the remaining seconds, so a slot fades out as its timer runs down to
            // zero.
            chatFeedUI[i].getCanvas().alpha = m_chatFeed[i].m_Timer;

            if (m_chatFeed[i].m_Timer > 0)
            {
                // Text is written only when the slot was hidden or the list has shifted, not every
                // frame.
                if (!chatFeedUI[i].GetGameObject().activeInHierarchy || c_Rephresh)
                {
                    chatFeedUI[i].GetGameObject().SetActive(true);
                    chatFeedUI[i]._text.text = m_chatFeed[i].m_Killer + m_chatFeed[i].m_HowKill + m_chatFeed[i].m_Killed;
                }
            }
            else
            {
                // The later entries move up a slot: the highest slot goes off and the rest take
                // their new text, starting with the entry now at i.
                chatFeedUI[m_chatFeed.Count - 1].GetGameObject().SetActive(false);
                m_chatFeed.RemoveAt(i);
                c_Rephresh = true;
                // Step back so that the entry that moved into index i is processed in this same
                // pass.
                i--;
            }
        }
        if (c_Rephresh)
            c_Rephresh = false;
    }

    //Method that made it possible to remove killfeeds in time 
    void KillFeedControl()
    {
        //if kill feed list is not empty
        for (int i = 0; i < m_KillFeed.Count; i++)
        {
            m_KillFeed[i].m_Timer -= Time.deltaTime;
            killFeedUI[i].getCanvas().alpha = m_KillFeed[i].m_Timer;

            if (m_KillFeed[i].m_Timer > 0)
            {
                if (!killFeedUI[i].GetGameObject().activeInHierarchy || k_Rephresh)
                {
                    killFeedUI[i].GetGameObject().SetActive(true);
                    killFeedUI[i]._text.text = m_KillFeed[i].m_Killer + m_KillFeed[i].m_HowKill + m_KillFeed[i].m_Killed;
                }
            }
            else
            {
                // The later entries move up a slot: the highest slot goes off and the rest take
                // their new text, starting with the entry now at i.
                killFeedUI[m_KillFeed.Count - 1].GetGameObject().SetActive(false);
                m_KillFeed.RemoveAt(i);
                k_Rephresh = true;
                i--;
            }
        }
        if (k_Rephresh)
            k_Rephresh = false;
    }

    #endregion

    #region Network Sync
    public void OnChatFeed(string playerName, string chatMessage, string _team)
    {
        // Targets All, so the sending client also runs AddNewChatFeed and shows its own message.
        photonView.RPC("AddNewChatFeed", PhotonTargets.All, playerName, chatMessage, _team);
    }

    [PunRPC]
    void AddNewChatFeed(string playerName, string _chatMessage, string m_team)
    {
        string namePrefix = string.Empty;

        if (playerName != PhotonNetwork.player.name)
        {
            namePrefix = "<color=orange>" + playerName + ": </color>";
        }
        else
        {
            namePrefix = "<color=green>" + playerName + ": </color>";
        }

        // In TDM, messages from another team are dropped before they are stored.
        if (MP_GameManager.GetInstance().gameMode == GameMode.TDM)
        {
            if (m_team != PlayerProperties.GetPlayerTeam(PhotonNetwork.player).ToString())
            {
                return;
            }
        }

        c_Rephresh = true;
        // Reuses KillFeed fields: m_Killer holds the coloured name prefix, m_Killed holds the
        // message, and m_HowKill is empty. The slot therefore shows prefix plus message, and the
        // entry lives 10 seconds.
        m_chatFeed.Insert(0, new KillFeed(namePrefix, _chatMessage, string.Empty, 10f));

        // MaxNotify is 5 by default, so a sixth entry removes the oldest one at the end of the
        // list.
        if (m_chatFeed.Count > MaxNotify)
        {
            chatFeedUI[0].GetGameObject().SetActive(false);
            m_chatFeed.RemoveAt(m_chatFeed.Count - 1);
        }
    }


    /// <summary>
    /// Send Player Death info to another client
    /// </summary>
    public void OnKillFeed(string t_Killer, string t_Killed, string t_HowKill, string t_team, float t_Timer)
    {
        // The timer is truncated to whole seconds for the RPC. For example, 4.7 becomes 4.
        photonView.RPC("AddNewKillFeed", PhotonTargets.All, t_Killer, t_Killed, t_HowKill, t_team.ToString(), (int)t_Timer);
    }

    #endregion

    void OnJoined()
    {
    }

    //Method that will add new killfeed notifications
    [PunRPC]
    void AddNewKillFeed(string t_Killer, string t_Killed, string t_HowKill, string m_team, int t_Timer)
    {
        string _Killer = t_Killer, _Killed = t_Killed;

        // In TDM, when the killer's team matches the local team, the killer is shown green and the
        // victim red; otherwise the colours are swapped.
        if (MP_GameManager.GetInstance().gameMode == GameMode.TDM)
        {
            if (m_team == PlayerProperties.GetPlayerTeam(PhotonNetwork.player).ToString())
            {
                t_Killer = "<color=green>" + _Killer + "</color>";
                t_Killed = "<color=red>" + _Killed + "</color>";
            }
            else
            {
                t_Killer = "<color=red>" + _Killer + "</color>";
                t_Killed = "<color=green>" + _Killed + "</color>";
            }
        }
        else if (MP_GameManager.GetInstance().gameMode == GameMode.FFA)
        {
            // In FFA only the local player's name is coloured green, and the killer check comes
            // first.
            if (t_Killer == PhotonNetwork.player.name)
                t_Killer = "<color=green>" + _Killer + "</color>";
            else if (t_Killed == PhotonNetwork.player.name)
                t_Killed = "<color=green>" + _Killed + "</color>";
        }

        k_Rephresh = true;
        // The newest entry goes to index 0, so it shows in slot 0, and the refresh flag makes
        // every older entry redraw one slot lower.
        m_KillFeed.Insert(0, new KillFeed(t_Killer, t_Killed, t_HowKill, t_Timer));

        if (m_KillFeed.Count > MaxNotify)
        {
            killFeedUI[0].GetGameObject().SetActive(false);
            m_KillFeed.RemoveAt(m_KillFeed.Count - 1);
        }
    }

    bool isMy(string n)
    {
        return n == LocalName;
    }
}

/// <summary>
/// Contains Killer, Killed, MOTD
/// </summary>
[System.Serializable]
public class KillFeed
{
    public KillFeed(string t_Killer, string t_Killed, string t_HowKill, float t_Timer)
    {
        m_Killer = t_Killer;
        m_HowKill = t_HowKill;
        m_Killed = t_Killed;
        m_Timer = t_Timer;
    }

    /// <summary>
    /// Killer Name
    /// </summary>
    public string m_Killer;
    /// <summary>
    /// Method Of Destruction
    /// </summary>
    public string m_HowKill;
    /// <summary>
    /// Killed Name
    /// </summary>
    public string m_Killed;
    /// <summary>
    /// Time remaining for the killfeed
    /// </summary>
    public float m_Timer;
}
