/// <summary>
/// Static relay for kill-feed and chat events. Callers invoke KillEvent or ChatEvent, which pass
/// the arguments to whatever handlers are subscribed to OnKillFeed or OnChatFeed. Nothing happens
/// when no handler is subscribed.
/// </summary>
public class MP_EventHandler
{
    public delegate void KillFeedEvent(string killer, string killed, string howKill, string team, float timer);
    public delegate void ChatFeedEvent(string playerName, string chatMessage, string team);

    public static KillFeedEvent OnKillFeed;
    public static ChatFeedEvent OnChatFeed;

    public static void ChatEvent(string playerName, string chatMessage, string team)
    {
        if (OnChatFeed != null)
            OnChatFeed(playerName, chatMessage, team);
    }

    public static void KillEvent(string killer, string killed, string howKill, string team, float timer)
    {
        if (OnKillFeed != null)
            OnKillFeed(killer, killed, howKill, team, timer);
    }


}
