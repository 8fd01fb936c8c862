/// <summary>
/// Plain serializable data holder for one player's settings, progress and gift fields.
/// </summary>
[System.Serializable]
public class GamePlayerData {
	public string playerName;
	public int cameraEffect;
	public float cameraSensitivity;
	public int playerLevel;
	public int bestDay;
	public Activity giftActivity;
	public int giftCount = 0;
}
