using UnityEngine;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using SmartLocalization;

/// <summary>
/// The UI root: shows the round's values on their widgets, banners, the wait, message and result
/// panels, and opens and closes the game-over panel.
/// </summary>
public class UIController : MonoBehaviour {
	public Camera uiCamera;
	public UIGrid effetiveItemsGrid;
	public UILabel comboLabel;
	public UILabel coinLabel;
	public UILabel scoreLabel;
	public UILabel bulletNumberLabel;
	public GameObject[] bulletIcons;
	public GameObject bulletPiercingIndicator;
	public GameObject freeBulletIndicator;

	public Transform splashinkBoxs;
	public UILabel splashinkBoxPrefab;
	public float splashinkBoxTime = 1.5f;

	public UILabel pickupCoinPrefab;
	public float pickupCoinTime = 0.5f;

	public GameObject waitPanel;
	public UILabel waitPanelLabel;
	public GameObject messagePanel;
	public UILabel messagePanelLabel;
	public GameObject resultPanel;
	public UILabel resultPanelLabel;
	public float resultPanelTime = 1.5f;

	public GameOverPanelController gameOverPanel;

	public void DoCoinChange () {
		coinLabel.text = string.Format ("{0:N0}", GameManager.Instance.gameData.coin);
	}

	public void DoScoreChange () {
		scoreLabel.text = string.Format ("{0:N0}", GameManager.Instance.score);
	}

	public void DoBulletNumberChange () {
		bulletNumberLabel.text = GameManager.Instance.bulletNumber.ToString ();
		ResetBulletIcons ();
	}

	/// <summary>
	/// One icon a bullet left.
	/// </summary>
	public void ResetBulletIcons () {
		for (int i = 0; i < bulletIcons.Length; i++) {
			bulletIcons [i].SetActive (i < GameManager.Instance.bulletNumber);
		}
	}

	public void DoComboChange () {
		comboLabel.text = GameManager.Instance.currentCombo.ToString ();
		comboLabel.gameObject.SetActive (GameManager.Instance.currentCombo > 0);
	}

	public void DoIsBulletPiercingChange () {
		bulletPiercingIndicator.SetActive (GameManager.Instance.isBulletPiercing);
	}

	public void DoIsFreeBulletChange () {
		freeBulletIndicator.SetActive (GameManager.Instance.isFreeBullet);
	}

	/// <summary>
	/// A banner pops up with the text; once it has shown it goes and the callback, if any, runs.
	/// </summary>
	public void ShowSplashinkBox (string text, TweenCallback callback) {
		UILabel box = Instantiate (splashinkBoxPrefab) as UILabel;
		box.transform.parent = splashinkBoxs;
		box.text = text;
		box.gameObject.SetActive (true);
		box.transform.localScale = Vector3.zero;
		box.transform.DOScale (Vector3.one, splashinkBoxTime).SetEase (Ease.OutBack).SetUpdate (true).OnComplete (() => {
			Destroy (box.gameObject);
			if (callback != null) {
				callback ();
			}
		});
	}

	/// <summary>
	/// Every banner goes at once; their callbacks do not run.
	/// </summary>
	public void HideSplashinkBoxs () {
		foreach (Transform box in splashinkBoxs) {
			box.DOKill ();
			Destroy (box.gameObject);
		}
	}

	/// <summary>
	/// "+value" appears where the item was and flies to the coin display.
	/// </summary>
	public void PickupCoin (Transform item, int value) {
		UILabel label = Instantiate (pickupCoinPrefab) as UILabel;
		label.transform.parent = transform;
		label.transform.position = uiCamera.ScreenToWorldPoint (Camera.main.WorldToScreenPoint (item.position));
		label.text = "+" + value;
		label.gameObject.SetActive (true);
		label.transform.DOMove (coinLabel.transform.position, pickupCoinTime).SetUpdate (true).OnComplete (() => {
			Destroy (label.gameObject);
		});
	}

	public void showWaitPanel (string text) {
		waitPanelLabel.text = text;
		waitPanel.SetActive (true);
	}

	public void hideWaitPanel () {
		waitPanel.SetActive (false);
	}

	public void showMessagePanel (string text) {
		messagePanelLabel.text = text;
		messagePanel.SetActive (true);
	}

	public void showSlotFull () {
		ShowSplashinkBox (LanguageManager.Instance.GetTextValue ("Booster Slots Full"), null);
	}

	public void ShowSucceed (OnResultPanelCompletedEvent onCompleted) {
		ShowResultPanel (LanguageManager.Instance.GetTextValue ("Succeed"), onCompleted);
	}

	public void ShowFaild () {
		ShowResultPanel (LanguageManager.Instance.GetTextValue ("Failed"), null);
	}

	/// <summary>
	/// Once the panel has shown it closes and onCompleted, if any, runs.
	/// </summary>
	void ShowResultPanel (string text, OnResultPanelCompletedEvent onCompleted) {
		resultPanelLabel.text = text;
		resultPanel.SetActive (true);
		resultPanel.transform.localScale = Vector3.zero;
		resultPanel.transform.DOScale (Vector3.one, resultPanelTime).SetUpdate (true).OnComplete (() => {
			resultPanel.SetActive (false);
			if (onCompleted != null) {
				onCompleted ();
			}
		});
	}

	public void AddCoins (int n) {
		GameManager.Instance.SetCoin (GameManager.Instance.gameData.coin + n);
	}

	public void ShowGameOverPanel () {
		GameManager.Instance.FadeOutBGM ();
		StartCoroutine (DoShowGameOverPanel ());
	}

	/// <summary>
	/// Waits a frame after opening, so the panel's Start has found its labels.
	/// </summary>
	IEnumerator DoShowGameOverPanel () {
		gameOverPanel.gameObject.SetActive (true);
		yield return null;
		gameOverPanel.setContinueTimes (GameManager.Instance.continueTimes);
		gameOverPanel.PunchAnimator ();
	}

	void HideGameOverPanel () {
		gameOverPanel.gameObject.SetActive (false);
		GameManager.Instance.FadeInBGM ();
	}

	/// <summary>
	/// The game-over panel's Continue button.
	/// </summary>
	public void OnContinueButtonClick () {
		HideGameOverPanel ();
		GameManager.Instance.ContinuePlay ();
	}

	/// <summary>
	/// The game-over panel's Play Again button.
	/// </summary>
	public void OnPlayAgainButtonClick () {
		HideGameOverPanel ();
		GameManager.Instance.PlayAgain ();
	}
}
