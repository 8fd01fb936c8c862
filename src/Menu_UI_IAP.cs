/*
 * Runs the gem shop and the exchange of gems for gold, in single-player or multiplayer mode as
 * isMultiplayer selects. A buy button stores the offer in target, sets activeG (1 for gold, 2 for
 * gems) and opens confirm panel 0. buyCurrent then routes to the gold or gem path for the current
 * mode. Gold purchases check and spend gems through the resource managers, while gem purchases
 * pass target to the purchase manager's BuyConsumable. The raycaster stays on while either the
 * gold or the gem window is open, and the gem price labels are filled from the store once a
 * controller exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu_UI_IAP : MonoBehaviour {
	public GameObject IAPGO, _ingame_IAPGO;
	public GameObject[] panels;
	public bool isMultiplayer = true;
	/// <summary>
	/// Stays -1 until a buy button is pressed, and buyCurrent does nothing while it is -1.
	/// </summary>
	int activeG = -1;
	public GraphicRaycaster rayCaster;
	public Text gem50, gem275, gem600, gem1875, gem6300;


	/// <summary>
	/// The gem amount of the pending offer. The gold exchanges only handle 50, 150, 250, 500 and
	/// 1500, so any other value does nothing there.
	/// </summary>
	int target;
	bool goldisOpen, gemisOpen;
	void Awake () {
		rayCaster = GetComponent<GraphicRaycaster>();
	}

	void Start() {
		InitGemCost();
	}

	/// <summary>
	/// The raycaster follows the gold window, but stays on when the gold window closes while the
	/// gem window is still open.
	/// </summary>
	public void OpenGold(bool open) {
		rayCaster.enabled = open;

		goldisOpen = open;
		if (!open) {
			if (gemisOpen) {
				rayCaster.enabled = true;
			}
		}
	}

	/// <summary>
	/// Unlike OpenGold, this forces the raycaster on whenever the gold window is open, whatever the
	/// value of open.
	/// </summary>
	public void OpenGem(bool open) {
		rayCaster.enabled = open;

		gemisOpen = open;
		if (goldisOpen) {
			rayCaster.enabled = true;
		}
		if (!hasInit && open) {
			InitGemCost();
		}



	}

	public void setCurrent(int m) {
		target = m;
	}
	public void BuyGod(int gemAount) {
		SoundManager.PlayUISound(UISoundTab.ButtonClick);
		setCurrent(gemAount);
		openIAP_Panel(0);
		activeG = 1;
	}

	public void buyCurrentGold() {
		// Gold per gem rises with the offer size: 50 gems give 750 gold (15 each), while 1500 give
		// 27000 (18 each). On success the gold is added, the gems are removed and the panel
		// closes. Otherwise the error sound plays and panel 1 opens.
		switch (target)
		{
		case 50:
			
				if(ResourceManager.GetInstance().canBuyWithGem(50))
				{
					SoundManager.PlayUISound(UISoundTab.Success);
					ResourceManager.GetInstance().addGold(750);
					ResourceManager.GetInstance().removeGem(50);
				_closeIAP_Panel();
			}else
				{
					SoundManager.PlayUISound(UISoundTab.Error);
					openIAP_Panel(1);
					//not enough gem
				}
			
			break;
		case 150:
			if(ResourceManager.GetInstance().canBuyWithGem(150))
			{
				SoundManager.PlayUISound(UISoundTab.Success);
				ResourceManager.GetInstance().addGold(2250);
				ResourceManager.GetInstance().removeGem(150);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 250:
			if(ResourceManager.GetInstance().canBuyWithGem(250))
			{
				SoundManager.PlayUISound(UISoundTab.Success);
				ResourceManager.GetInstance().addGold(4200);
				ResourceManager.GetInstance().removeGem(250);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 500:
			if(ResourceManager.GetInstance().canBuyWithGem(500))
			{
				SoundManager.PlayUISound(UISoundTab.Success);
				ResourceManager.GetInstance().addGold(8700);
				ResourceManager.GetInstance().removeGem(500);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 1500:
			if(ResourceManager.GetInstance().canBuyWithGem(1500))
			{
				SoundManager.PlayUISound(UISoundTab.Success);
				ResourceManager.GetInstance().addGold(27000);
				ResourceManager.GetInstance().removeGem(1500);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		}
	}


	/// <summary>
	/// Same offers and amounts as buyCurrentGold, but through MP_ResourceManager's virtual currency
	/// calls, each passing true as the last argument.
	/// </summary>
	public void MP_buyCurrentGold() {
		switch (target)
		{
		case 50:
			
			if(MP_ResourceManager.GetInstance().canBuyWithGem(50))
			{
				SoundManager.PlayUISound(UISoundTab.Success);

				MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, 750, true);
				MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.GEM, 50, true);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 150:
			if(MP_ResourceManager.GetInstance().canBuyWithGem(150))
			{
				SoundManager.PlayUISound(UISoundTab.Success);

				MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, 2250, true);
				MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.GEM, 150, true);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 250:
			if(MP_ResourceManager.GetInstance().canBuyWithGem(250))
			{
				SoundManager.PlayUISound(UISoundTab.Success);

				MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, 4200, true);
				MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.GEM, 250, true);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 500:
			if(MP_ResourceManager.GetInstance().canBuyWithGem(500))
			{
				SoundManager.PlayUISound(UISoundTab.Success);

				MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, 8700, true);
				MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.GEM, 500, true);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		case 1500:
			if(MP_ResourceManager.GetInstance().canBuyWithGem(1500))
			{
				SoundManager.PlayUISound(UISoundTab.Success);

				MP_ResourceManager.GetInstance().addVirtualCurrency(VirtualCurrency.Gold, 27000, true);
				MP_ResourceManager.GetInstance().removeVirtualCurrency(VirtualCurrency.GEM, 1500, true);
				_closeIAP_Panel();
			}else
			{
				SoundManager.PlayUISound(UISoundTab.Error);
				openIAP_Panel(1);
				//not enough gem
			}
			
			break;
		}
	}

	/// <summary>
	/// Shows only panels[index]; -1 or any out-of-range index hides them all while the IAP root stays
	/// active.
	/// </summary>
	public void openIAP_Panel(int index) {
		IAPGO.SetActive(true);

		for (int i=0; i < panels.Length; i++) {
			if (i == index) {
				panels[i].SetActive(true);
			}else {
				panels[i].SetActive(false);
			}
		}

	}

	/// <summary>
	/// Opens the in-game shop root with no sub-panel showing and turns the raycaster on.
	/// InGameClose reverses all three steps.
	/// </summary>
	public void OpenIAP_Panel() {
		if (!hasInit) {
			InitGemCost();
		}
		openIAP_Panel(-1);
		IAPGO.SetActive(true);
		_ingame_IAPGO.SetActive(true);
		rayCaster.enabled = true;
	}

	public void InGameClose() {
		openIAP_Panel(-1);
		IAPGO.SetActive(false);
		_ingame_IAPGO.SetActive(false);
		rayCaster.enabled = false;
	}

	/// <summary>
	/// Closes without a click sound and is called after purchases. closeIAP_Panel is the button
	/// version with a click.
	/// </summary>
	public void _closeIAP_Panel() {
		openIAP_Panel (-1);
		IAPGO.SetActive (false);
	}
	public void closeIAP_Panel() {
		SoundManager.PlayUISound(UISoundTab.ButtonClick);
		openIAP_Panel(-1);
		IAPGO.SetActive(false);
	}
	/// <summary>
	/// Leaves this shop and asks MP_MenuManager to switch to the gem window.
	/// </summary>
	public void OpenGem() {
		_closeIAP_Panel();
		MP_MenuManager.GetInstance().ChangeWindow(menuType.GemIAP);
	}

	bool hasInit = false;
	void InitGemCost() {
		
		// The store answers OnInitialized a frame after it starts; until then hasInit stays
		// false and OpenGem retries.
		if (gem50 != null && (isMultiplayer ? MP_PurchaseManager.m_StoreController : PurchaseManager.m_StoreController) != null) {
		if (isMultiplayer) {
				gem50.text = MP_PurchaseManager.m_StoreController.products.WithID("gem_50").metadata.localizedPriceString;
				gem275.text = MP_PurchaseManager.m_StoreController.products.WithID("gem_275").metadata.localizedPriceString;
				gem600.text = MP_PurchaseManager.m_StoreController.products.WithID("gem_600").metadata.localizedPriceString;
				gem1875.text = MP_PurchaseManager.m_StoreController.products.WithID("gems_1875").metadata.localizedPriceString;
				gem6300.text = MP_PurchaseManager.m_StoreController.products.WithID("gems_6300").metadata.localizedPriceString;
				hasInit = true;
			}else {
				gem50.text = PurchaseManager.m_StoreController.products.WithID("gem_50").metadata.localizedPriceString;
				gem275.text = PurchaseManager.m_StoreController.products.WithID("gem_275").metadata.localizedPriceString;
				gem600.text = PurchaseManager.m_StoreController.products.WithID("gem_600").metadata.localizedPriceString;
				gem1875.text = PurchaseManager.m_StoreController.products.WithID("gems_1875").metadata.localizedPriceString;
				gem6300.text = PurchaseManager.m_StoreController.products.WithID("gems_6300").metadata.localizedPriceString;
				hasInit = true;
			}
		}

	}

	public void BuyGem(int gemAount) {
		SoundManager.PlayUISound(UISoundTab.ButtonClick);
		setCurrent(gemAount);
		openIAP_Panel(0);
		activeG = 2;
	}

	/// <summary>
	/// The panel closes before the purchase request is sent, and target carries the gem amount to
	/// BuyConsumable.
	/// </summary>
	public void buyCurrentGem() {
		_closeIAP_Panel();
		BuyConsumable();
	}

	public void MP_buyCurrentGem() {
		_closeIAP_Panel();
		MP_PurchaseManager.GetInstance().BuyConsumable(target);
	}

	void BuyConsumable() {
		PurchaseManager.GetInstance().BuyConsumable(target);
	}

	/// <summary>
	/// Neither activeG nor target is cleared here, so both keep the last offer's values.
	/// </summary>
	public void buyCurrent() {
		if (activeG == 1) {
			if (isMultiplayer) {
				MP_buyCurrentGold();
			}else {
				buyCurrentGold();
			}
		}
		else if (activeG == 2) {

			if (isMultiplayer) {
				MP_buyCurrentGem();
			}else {
				buyCurrentGem();
			}
		}

	}
}
