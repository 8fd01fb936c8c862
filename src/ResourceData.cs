/// <summary>
/// Gold and gem balances as plain ints in the save data.
/// </summary>
[System.Serializable]
public class ResourceData
{
    public int Gold;
    public int Gem;
}
