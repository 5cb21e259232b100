/*
 * Drives the title screen and entry into every game mode. Start runs once and initialises GData,
 * its money and the sound manager. It also handles the daily bonus, analytics, button visibility,
 * mute icons, title music and an achievement login. initData runs each time UIMgr shows the panel
 * and refreshes the continue, fate gear and ending buttons and the background. Mode buttons set
 * the shared GData mode fields, create a PlayerData, and then call either createInit or load
 * before showing the game panel. Extra modes first require a finished game, and some also cost
 * money.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine.Events;
using UnityEngine.Analytics;

public class UITitlePanel : MonoBehaviour, I_UIPanel {

	public GameObject fateGearBtn;
	public GameObject continueBtnObj;
	public Image titleImg;
	public Transform alertLayer;
	public Transform fategearLayer;
	public GameObject alertPrb;
	public GameObject fateGearPrb;
	private GameObject fateObj;

	public GameObject muteOn;
	public GameObject muteOff;

	public GameObject creditsPanel;
	public GameObject edBtn;
	public GameObject moreGames;
	public GameObject challengePanel;
	public GameObject challengeBtn;
	public GameObject leaderboardBtn;
	public GameObject surviveModeConfirmDialog;
	public GameObject hardModeConfirmDialog;

	// Use this for initialization
	void Start () {
		// GData must be initialised before the code below reads newUser, money and mute state.
		GData.init ();
		GData.initMoney ();

		SoundMgr.instance.init (5);

		// After half a second, returning players get the daily bonus check, plus an analytics
		// event and the more-games button when configured; new players never see that button.
		if (!GData.newUser)
		{
			Invoke ("dailyBonus", 0.5f);

			string eventName = "player";
			Dictionary<string, object> customData = new Dictionary<string, object>();
			customData.Add("dead", GData.deadCount);
			customData.Add("maxday", GData.maxDays);
			Analytics.CustomEvent(eventName, customData);
			moreGames.SetActive(GameConfig.ins.hasMoreGames);
		}
		else
		{
			moreGames.SetActive(false);
		}

		// New users see the fate gear button only once GData.isOpenFateGear is set, while
		// returning users always see it; initData repeats this check.
		if (GData.newUser) 
		{
			if (GData.isOpenFateGear == false) 
			{
				fateGearBtn.SetActive (false);
			} 
			else 
			{
				fateGearBtn.SetActive (true);
			}
		}
		else 
		{
			fateGearBtn.SetActive (true);
		}

		if (SoundMgr.instance.isMute ()) 
		{
			muteOn.SetActive (true);
			muteOff.SetActive (false);
		}
		else 
		{
			muteOn.SetActive (false);
			muteOff.SetActive (true);
		}

		if (SoundMgr.instance != null) 
		{
			SoundMgr.instance.playBgm ("sfx/Focus on This", true, 1f);
			SoundMgr.instance.SetBgmVolume (0f);
			SoundMgr.instance.bgm.DOFade (0.8f, 0.5f);
		}

		leaderboardBtn.SetActive(GameConfig.ins.hasRank);
		
		AchievementMgr.instance.login(false);
	}


	void I_UIPanel.open ()
	{
		gameObject.SetActive(true);
		transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).SetEase(Ease.Linear);

		if(SoundMgr.instance!=null)
		{
			SoundMgr.instance.playBgm ("sfx/Focus on This", true, 1f);
			SoundMgr.instance.SetBgmVolume (0f);
			SoundMgr.instance.bgm.DOFade (0.8f, 0.5f);
		}
	}
	void I_UIPanel.close ()
	{
		// Slides up to +805, whereas the other panels leave downward, and hides any open fate gear
		// object.
		transform.DOLocalMove(new Vector3(0f, 805f, 0f), 0.5f).SetEase(Ease.Linear);
		if (fateObj != null)
		{
			fateObj.SetActive(false);
		}
	}
	void I_UIPanel.initData ()
	{
		if(PlayerData.instance.hasSaveData()){
			continueBtnObj.SetActive(true);
		}else{
			continueBtnObj.SetActive(false);
		}

		if (GData.newUser) 
		{
			if (GData.isOpenFateGear == false) 
			{
				fateGearBtn.SetActive (false);
			} 
			else 
			{
				fateGearBtn.SetActive (true);
			}
		}
		else 
		{
			fateGearBtn.SetActive (true);
		}

		if(GData.hasGameWin()){
			edBtn.SetActive(true);
		}else{
			edBtn.SetActive(false);
		}

		// After a hard-mode win, the "bg" child's sprite is replaced by one loaded from Resources,
		// with aspect preservation turned off.
		if(GData.hasHardModeWin()){
			Image img = transform.Find("bg").GetComponent<Image>();
			img.preserveAspect = false;
			img.sprite = Resources.Load<Sprite>("nopersonBg");
		}
		
	}
	
	UnityEngine.GameObject I_UIPanel.content
	{
		get
		{
			return gameObject;
		}
	}
	
	public void resizeTitle()
	{
		Invoke ("delayResize", 0.1f);
	}
	void delayResize()
	{
		titleImg.SetNativeSize();
	}
	
	public void newGameBtn()
	{
		// Deletes every PlayerPrefs key. It then sets normal mode with a 365-day limit and no hard
		// mode, creates and initialises the player, and plays the opening panel.
		PlayerPrefs.DeleteAll();
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.limitDay = 365;
		GData.isHardMode = false;

		PlayerData.createNewPlayer();
		PlayerData.instance.createInit ();
		UIMgr.instance.showPanel("openningPanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void continueBtn()
	{
		// Uses the same normal-mode settings as a new game, but loads the saved player and skips
		// the opening.
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.limitDay = 365;
		GData.isHardMode = false;

		PlayerData.createNewPlayer();
		PlayerData.instance.load ();
		UIMgr.instance.showPanel("gamePanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void showRankPanel()
	{
		UIMgr.instance.showPanel("rankPanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	void dailyBonus()
	{
		if (GData.dailyBonus ()) 
		{
			// The bonus is 10 plus the fate gear daily value, e.g. daily 5 gives 15, or 30 via the
			// rewarded video. The first delegate handles OK and the second the double button.
			float tempFS = 10 + FateGearData.fateData.daily;
			string des = string.Format (LocalizationManager.GetTermTranslation ("dailybonus_des"), tempFS);

			UiShareClass._instance.SetUIHintData
			(
				des, 
				delegate {
					GData.addMoney (tempFS);
				},(
					delegate {
						RaldabexAD.ins.showRewardedVideo(()=>{
							GData.addMoney (tempFS * 2f);
						});
						
					}), 
				ScriptLocalization.Get ("ok"), ScriptLocalization.Get ("button_double")
			);
		}
	}

	public void openFateGear()
	{
		// The fate gear object is created once and reused. Each call reparents it, resets its
		// scale and position, and replays a pop-in from half size.
		if (fateObj == null) 
		{
			fateObj = Instantiate (fateGearPrb);
		}

		fateObj.transform.SetParent (fategearLayer);
		fateObj.transform.localScale = Vector3.one;
		fateObj.transform.localPosition = new Vector3(0f, 55f, 0f);
		fateObj.SetActive (true);
		fateObj.transform.DOScale(new Vector3(0.5F, 0.5F,1f), 0.3f).From().SetEase(Ease.OutBack);
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void alert (string info, UnityAction act=null)
	{
		// Each alert is a new prefab instance under alertLayer, stretched by a zero sizeDelta. A
		// given action replaces the OK button's onClick event; the destroy listener is added
		// afterwards, so both run on OK.
		GameObject alertObj = Instantiate (alertPrb);
		alertObj.transform.SetParent(alertLayer);
		alertObj.transform.localScale = Vector3.one;
		alertObj.transform.localPosition = Vector3.zero;

		alertObj.GetComponent<RectTransform> ().sizeDelta = Vector2.zero;

		if (act != null) 
		{
			Button.ButtonClickedEvent evt = new Button.ButtonClickedEvent();
			evt.AddListener(act);
			alertObj.transform.Find("content/ok").GetComponent<Button>().onClick = evt;
		}

		alertObj.transform.Find ("content/ok").GetComponent<Button> ().onClick.AddListener (delegate {
			Destroy(alertObj);
			
		});

		Transform content = alertObj.transform.GetChild (0);
		content.DOScale(new Vector3(0.5F, 0.5F, 1f), 0.3f).From().SetEase(Ease.OutBack);

		alertObj.transform.Find ("content/info").GetComponent<Text>().text = info;
	}

	public void toggleSFX()
	{
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
		// Flips the mute state, then sets GData.isMute and the icons from the state SoundMgr
		// reports back.
		bool isMute = !SoundMgr.instance.isMute ();
		SoundMgr.instance.mute (isMute);
		if (SoundMgr.instance.isMute ()) 
		{
			GData.isMute = true;
			muteOn.SetActive (true);
			muteOff.SetActive (false);
		}
		else 
		{
			GData.isMute = false;
			muteOn.SetActive (false);
			muteOff.SetActive (true);
		}
	}

	public void showCredits()
	{
		creditsPanel.SetActive(true);
		creditsPanel.transform.DOScale(new Vector3(0.5F, 0.5F,1f), 0.3f).From().SetEase(Ease.OutBack);
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void showChallenge()
	{
		challengePanel.SetActive(true);
		challengePanel.transform.DOScale(new Vector3(0.5F, 0.5F,1f), 0.3f).From().SetEase(Ease.OutBack);
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void rateGame()
	{
		Application.OpenURL ("market://details?id=com.quanera.drawcardlife");
	}

	public void playEd()
	{
		UIMgr.instance.showPanel("WinPanel");
	}

	public void showMoregames()
	{
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void closePanel(GameObject panel)
	{
		panel.SetActive(false);
	}

	public void enterTradeMode()
	{
		// Requires a finished game and costs 2 money; with less, an alert is shown instead. The
		// new player gets 10 each of card indices 0 to 11, except SSR.
		if(!GetUnLockMode()){
			return;
		}
		if(GData.money < 2){
			UIMgr.instance.titlePanel.alert(LocalizationManager.GetTermTranslation("tip_notfatesand"));
		}else{
			GData.addMoney(-2);
			GData.gameMode = UIGameMain.eGameMode.trade;
			PlayerData.createNewPlayer();
			PlayerData.instance.createInit ();
			for(int i=0; i<12;i++){
				if(i == (int)ListMgr.eCardsIndex.SSR)continue;
				PlayerData.instance.inv.Add(i, 10);
			}
			UIMgr.instance.showPanel("gamePanel");
		}
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void enterSurviveMode(){
		if(!GetUnLockMode()){
			return;
		}
		GData.gameMode = UIGameMain.eGameMode.survive;
		PlayerData.createNewPlayer();
		// With an existing survive save, the dialog calls surviveModeNewGame or
		// surviveModeContinue, which reuse the PlayerData created here.
		if(PlayerData.instance.hasSurviveSaveData()){
			surviveModeConfirmDialog.SetActive(true);
		}else{
			PlayerData.instance.createInit();
			UIMgr.instance.showPanel("gamePanel");
		}
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public bool GetUnLockMode()
	{
		// Shared gate for the extra modes: before any game win, it shows the unlock hint and
		// returns false.
		if(!GData.hasGameWin()){
			UiShareClass._instance.SetUIHintData(ScriptLocalization.Get("tip_unlock_mode"), null, null, ScriptLocalization.Get("ok"));
			return false;
		}
		return true;
	}

	public void surviveModeNewGame(){
		surviveModeConfirmDialog.SetActive(false);
		PlayerData.instance.createInit();
		UIMgr.instance.showPanel("gamePanel");
	}

	public void surviveModeContinue(){
		surviveModeConfirmDialog.SetActive(false);
		PlayerData.instance.load();
		UIMgr.instance.showPanel("gamePanel");
	}

	public void enterCombo100Mode(){
		if(!GetUnLockMode()){
			return;
		}
		// Combo100 costs 3 money and always starts a fresh player.
		if(GData.money < 3){
			UIMgr.instance.titlePanel.alert(LocalizationManager.GetTermTranslation("tip_notfatesand"));
		}else{
			GData.addMoney(-3);
			GData.gameMode = UIGameMain.eGameMode.combo100;
			PlayerData.createNewPlayer();
			PlayerData.instance.createInit();
			UIMgr.instance.showPanel("gamePanel");
		}
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void showLeaderboard()
	{
		AchievementMgr.instance.showLeaderboardUI();
	}

	public void mailTo()
	{
		Application.OpenURL ("mailto:support@studio.example");
	}
	public void gotoURL(){
		// The address comes from a localization term, so it can differ by language.
		Application.OpenURL(LocalizationManager.GetTermTranslation("website2"));
	}

	public void enterHardMode()
	{
		if(!GetUnLockMode()){
			return;
		}
		// Hard mode is normal mode with isHardMode set and a 60-day limit. With existing hard-mode
		// data, the dialog picks new or continue, and both handlers set the same three fields
		// again.
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.isHardMode = true;
		GData.limitDay = 60;
		PlayerData.createNewPlayer();
		if(PlayerData.instance.hasHardModeData()){
			hardModeConfirmDialog.SetActive(true);
		}else{
			PlayerData.instance.createInit();
			UIMgr.instance.showPanel("gamePanel");
			SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
		}	
	}

	public void hardModeNewGame(){
		hardModeConfirmDialog.SetActive(false);
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.isHardMode = true;
		GData.limitDay = 60;
		PlayerData.instance.createInit();
		UIMgr.instance.showPanel("gamePanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}

	public void hardModeContinue(){
		hardModeConfirmDialog.SetActive(false);
		GData.gameMode = UIGameMain.eGameMode.normal;
		GData.isHardMode = true;
		GData.limitDay = 60;
		PlayerData.instance.load();
		UIMgr.instance.showPanel("gamePanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}
}
