using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ResultPanel : MonoBehaviour {
	public Text daysSurvived, zombieKilled, headShot;
	public Text CoinAmount;
	public GameObject newGO, doubleGO;

	private int _allDays, _allZom, _allHead, _allCoin;
	private bool newBest;

	/* initialize all needed variable */
	public void InitializePanel(int _day, int killed, int _headShot, int _coin, bool _newBestDay) {
		gameObject.SetActive (true);

		newGO.SetActive (false);

		_allDays = _day;
		_allZom = killed;
		_allHead = _headShot;
		_allCoin = _coin;
		newBest = _newBestDay;

		// Started by name so StopAllCoroutines in doublePoints can cut the tally short.
		StartCoroutine ("SetPanel");	//start the counting event
	}

	public void ShowRewardedAd()
	{
		// Nothing happens and nothing is reported when the ad is not ready.
		if (Advertisement.IsReady("rewardedVideo"))
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo", options);
		}
	}

	//when rewash to watch ad is successfull
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		case ShowResult.Finished:
			doubleGO.SetActive (false);
			// The base amount is added once more, so the player ends with twice the earned coins;
			// the label shows the doubled total, e.g. 40 becomes 80.
			ResourceManager.GetInstance().addGold (_allCoin);
			CoinAmount.text = (_allCoin * 2).ToString();
			break;
		case ShowResult.Skipped:
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}

	/* Double the amount of credit earned */
	public void doublePoints() {
		StopAllCoroutines ();
		daysSurvived.text = _allDays.ToString();
		zombieKilled.text = _allZom.ToString();
		headShot.text = _allHead.ToString ();
		CoinAmount.text = _allCoin.ToString();
		newGO.SetActive (newBest);
		ShowRewardedAd ();
	}
		
	IEnumerator SetPanel() {
		bool firstDone = false, secondDone = false, thirdDone = false, forthDone = false;
		int currentDay = 0;
		int currentZom = 0;
		int currentHead = 0;
		int currentCoin = 0;

		// Each counter climbs by 3 per frame while at least 4 remain, then by 1, so it lands
		// exactly on the total; 10 goes 3, 6, 9, 10.
		yield return new WaitForSeconds (0.5f);
		while (!firstDone) {					//counting days
			// Equality is the only exit, so a negative total would never be reached and the loop
			// would not end.
			if (currentDay == _allDays)
				firstDone = true;
			else {
				if (currentDay + 3 < _allDays)
					currentDay += 3;
				else
					currentDay += 1;					//speed up the counting
				SoundManager.PlayUISound(UISoundTab.Spring);
			}
			daysSurvived.text = currentDay.ToString ();
			yield return null;
		}

		// The new-best badge appears after the day count finishes, or at once when doublePoints
		// cuts the tally short.
		newGO.SetActive (newBest);

		yield return new WaitForSeconds (0.5f);

		while (!secondDone) {					//counting killed
			if (currentZom == _allZom)
				secondDone = true;
			else {
				if (currentZom + 3 < _allZom)
					currentZom += 3;
				else
					currentZom += 1;					//speed up the counting
				SoundManager.PlayUISound(UISoundTab.Spring);
			}
			zombieKilled.text = currentZom.ToString ();
			yield return null;
		}

		yield return new WaitForSeconds (0.5f);

		while (!thirdDone) {					//couting head shots
			if (currentHead == _allHead)
				thirdDone = true;
			else {
				if (currentHead + 3 < _allHead)
					currentHead += 3;
				else
					currentHead += 1;					//speed up the counting
				SoundManager.PlayUISound(UISoundTab.Spring);
			}
			headShot.text = currentHead.ToString();
			yield return null;
		}

		yield return new WaitForSeconds(0.5f);

		while (!forthDone) {					//count coins ,cause we all love counting
			if (currentCoin == _allCoin)
				forthDone = true;
			else {
				if (currentCoin + 3 < _allCoin)
					currentCoin += 3;
				else
					currentCoin += 1;					//speed up the counting
				SoundManager.PlayUISound(UISoundTab.Spring);
			}
			CoinAmount.text = currentCoin.ToString();
			yield return null;
		}

	}
}
