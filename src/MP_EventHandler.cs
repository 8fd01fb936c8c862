public class MP_EventHandler
{
    public delegate void KillFeedEvent(string kl, string kd, string hw, string m_team, float t);
    public delegate void ChatFeedEvent(string pN, string c, string team);

    public static KillFeedEvent OnKillFeed;
    public static ChatFeedEvent OnChatFeed;

    /// <summary>
    /// The null check avoids a NullReferenceException when nothing is subscribed. MP_KillFeed
    /// subscribes only while it is enabled.
    /// </summary>
    public static void ChatEvent(string pN, string c, string _team)
    {
        if (OnChatFeed != null)
            OnChatFeed(pN, c, _team);
    }

    public static void KillEvent(string kl, string kd, string hw, string t_team, float t)
    {
        if (OnKillFeed != null)
            OnKillFeed(kl, kd, hw, t_team, t);
    }


}
