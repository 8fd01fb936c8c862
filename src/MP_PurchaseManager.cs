/// <summary>
/// Multiplayer gem store: the same Unity IAP store listener, whose confirmed purchases credit the
/// PlayFab wallet of MP_ResourceManager.
/// </summary>
public class MP_PurchaseManager : PurchaseManager
{
    public static new MP_PurchaseManager GetInstance()
    {
        return instance as MP_PurchaseManager;
    }

    protected override void Credit(int gems)
    {
        MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.GEM, gems, true);
    }
}
