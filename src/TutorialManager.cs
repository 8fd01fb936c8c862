/*
 * Steps through tutorial panels and a level-up panel while the game is paused. ShowTutorial(true)
 * shows the first panel after 0.65 s and pauses time. Each showPanel call shows the next panel,
 * and one call past the last restores time and the crosshair.
 */
using UnityEngine;
using System.Collections.Generic;
public class TutorialManager : MonoBehaviour {
	public List<GameObject> _panels;
	public GameObject crosshairCanvas, levelUpGO;

	int currentPanel;
	public void ShowTutorial(bool show) {
		if (show) {
			// Invoke runs on scaled time, so timeScale must be above 0 when this is scheduled.
			Invoke("startPanels", .65f);
		}else {
			Destroy(gameObject);
		}
	}

	void startPanels() {
		crosshairCanvas.SetActive(false);
		showPanel();
		Time.timeScale = 0;
	}

	void disablePanels() {
		for (int i =0; i < _panels.Count; i ++) {
			_panels[i].SetActive(false);
		}
	}

	public void ShowUpgrade() {
		Invoke("showUpgradePanel", .65f);
	}
	
	void showUpgradePanel() {
		crosshairCanvas.SetActive(false);
		levelUpGO.SetActive(true);
		Time.timeScale = 0;
	}
	
	public void DestroyTutorial() {
		Time.timeScale = 1;
		crosshairCanvas.SetActive(true);
		Destroy(gameObject);
	}

	public void showPanel() {
		if (currentPanel == _panels.Count) {
			Time.timeScale = 1;
			crosshairCanvas.SetActive(true);
			disablePanels();


		}else {

			disablePanels();
			_panels[currentPanel].SetActive(true);
			currentPanel ++;
		}

	}

	
}
