/*
 * Runs the game-over panel. When UIMgr shows it, initData awards one unit of money and fills the
 * death reason, comic, day count, draw count, SSR count and SSR percentage from PlayerData; it
 * then stops the music and, for new users, sends an analytics event. The money label is refreshed
 * in initData and on each FATESAND_CHANGE message; that listener is added in Start and removed in
 * OnDestroy. Resurrecting either spends 60 money or waits for a rewarded video, then restores the
 * player and returns to the game panel. If money is short and IAP is on, the purchase dialog opens
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine.Purchasing;

public class UIGameOver : MonoBehaviour, I_UIPanel {

	public GameObject closeBtn;
	public GameObject resurrectionBtn;
	public GameObject resurrectionVideoBtn;
	public GameObject IAPBtn;

	public Text reason;
	public Text days;
	public Text drawCount;
	public Text ssrCount;
	public Text per;
	public Text moneyTxt;
	public Text getMoneyTxt;

	public Image comic;
	public Sprite die1;
	public Sprite die2;
	public Sprite die3;
	public Sprite die4;
	public Sprite die5;
	// Use this for initialization
	void Start () {
		MsgCenter.instance.addListener("FATESAND_CHANGE", updateFateSand);
		// Visibility follows GameConfig, and hasAD makes the paid and video resurrection buttons
		// mutually exclusive.
		IAPBtn.SetActive(GameConfig.ins.hasIAP);
		resurrectionBtn.SetActive(!GameConfig.ins.hasAD);
		resurrectionVideoBtn.SetActive(GameConfig.ins.hasAD);
	}
	
	void OnDestroy ()
	{
		MsgCenter.instance.removeListener("FATESAND_CHANGE", updateFateSand);
	}
	
	void I_UIPanel.open ()
	{
		gameObject.SetActive(true);

		closeBtn.SetActive(true);

		// Slides to the parent's centre in half a second; close slides it back to y = -805 over
		// the same time.
		transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).SetEase(Ease.Linear);
	}
	void I_UIPanel.close ()
	{
		closeBtn.SetActive(false);
		transform.DOLocalMove(new Vector3(0f, -805f, 0f), 0.5f).SetEase(Ease.Linear);
	}
	void I_UIPanel.initData ()
	{
		// Every game over grants 1 money. The label shows tempFatesand + 1 to one decimal, e.g.
		// tempFatesand 2.5 shows 3.5.
		GData.addMoney(1f);

		getMoneyTxt.text = string.Format(LocalizationManager.GetTermTranslation("fatesand2"), (PlayerData.instance.tempFatesand + 1).ToString("F1"));
		// Values 0 to 4 pick die_reason1..5 and die1..die5; any other value leaves the previous
		// text and sprite in place.
		int reason = PlayerData.instance.dieReason;

		if (reason == 0)
		{
			this.reason.text = LocalizationManager.GetTermTranslation("die_reason1");
			comic.sprite = die1;
		}
		else if (reason == 1)
		{
			this.reason.text = LocalizationManager.GetTermTranslation("die_reason2");
			comic.sprite = die2;
		}
		else if (reason == 2)
		{
			this.reason.text = LocalizationManager.GetTermTranslation("die_reason3");
			comic.sprite = die3;
		}
		else if (reason == 3)
		{
			this.reason.text = LocalizationManager.GetTermTranslation("die_reason4");
			comic.sprite = die4;
		}
		else if (reason == 4)
		{
			this.reason.text = LocalizationManager.GetTermTranslation("die_reason5");
			comic.sprite = die5;
		}

		days.text = PlayerData.instance.days + " " + LocalizationManager.GetTermTranslation("days2");
		drawCount.text = string.Format(ScriptLocalization.Get("draw_times"), PlayerData.instance.drawCount);
		ssrCount.text = PlayerData.instance.inv.getCount((int)ListMgr.eCardsIndex.SSR) + " " + LocalizationManager.GetTermTranslation("SSR_card");


		// Zero draws would divide by zero, so it shows a fixed 0%. Otherwise, e.g. 3 SSR cards
		// over 40 draws gives 3/40*100 = 7.5%.
		if (PlayerData.instance.drawCount == 0)
		{
			this.per.text = "0%";
		}
		else
		{
			this.per.text = (float)PlayerData.instance.inv.getCount((int)ListMgr.eCardsIndex.SSR) / PlayerData.instance.drawCount * 100 + "%";
		}

		// Refreshes the money label after the addMoney above.
		updateFateSand();

		SoundMgr.instance.playEft ("sfx/dead", false, 1f, 1f);
		// Resets the background source's pitch and stops it; resurrection restarts the track
		// later.
		SoundMgr.instance.bgm.pitch = 1;
		SoundMgr.instance.bgm.Stop ();
		// Sends only while GData.newUser is set; the title panel sends the same two values under
		// "player" for returning users.
		if (GData.newUser)
		{
			string eventName = "playerNew";
			Dictionary<string, object> customData = new Dictionary<string, object>();
			customData.Add("dead", GData.deadCount);
			customData.Add("maxday", GData.maxDays);

			Analytics.CustomEvent(eventName, customData);
		}
	}
	
	
	UnityEngine.GameObject I_UIPanel.content
	{
		get
		{
			return gameObject;
		}
	}
	
	/// <summary>
	/// The optional Message lets this method serve as a MsgCenter listener and as a direct call.
	/// Below 60, the paid resurrection price, the amount is shown in dark red before "/60".
	/// </summary>
	void updateFateSand (Message msg = null)
	{
		if(GData.money < 60f){
			moneyTxt.text = "<color=#aa0000>"+GData.fixMoney+"</color>/60";
		}else{
			moneyTxt.text = GData.fixMoney + "/" + 60;
		}
	}
	/// <summary>
	/// UIMgr.showPanel also calls close on curPanel, which here is this panel.
	/// </summary>
	public void btnClose()
	{
		((I_UIPanel)this).close();
		UIMgr.instance.showPanel("titlePanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	void delayHide ()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Needs at least 60 money. It deducts 60, calls PlayerData.resurrection(0), hides this panel
	/// and shows the game panel, fading music from 0 to 0.8 over 0.5 s. With too little money and
	/// no IAP, the tap does nothing.
	/// </summary>
	public void resurrection ()
	{
		if (GData.money >= 60f)
		{
			SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
			GData.addMoney(-60f);
			PlayerData.instance.resurrection(0);
			((I_UIPanel)this).close();
			UIMgr.instance.showPanel("gamePanel");
			SoundMgr.instance.playBgm ("sfx/Focus on This", true, 1f);
			SoundMgr.instance.SetBgmVolume (0f);
			SoundMgr.instance.bgm.DOFade (0.8f, 0.5f);
		}
		else
		{
		    if(GameConfig.ins.hasIAP)
		    {
		        showIAPPanel();
		    }
		}
	}

	public void resurrectionVideo()
	{
		// Same steps as the paid path but without the deduction; they run only when the ad call
		// invokes this callback.
		UnityAction callback = delegate(){
			SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
			PlayerData.instance.resurrection(0);
			((I_UIPanel)this).close();
			UIMgr.instance.showPanel("gamePanel");
			SoundMgr.instance.playBgm ("sfx/Focus on This", true, 1f);
			SoundMgr.instance.SetBgmVolume (0f);
			SoundMgr.instance.bgm.DOFade (0.8f, 0.5f);
		};
		RaldabexAD.ins.showRewardedVideo(callback);
	}

	public void showIAPPanel()
	{
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
		// Passes this panel's transform to the dialog's show call.
		IAPDialog.intc.show (transform);
	}
}
