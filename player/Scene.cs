// The game's scene, built in code as the Unity editor would have saved it: the panels under Canvas
// with their fields filled, the prefabs in Resources, the animation clip events, and each button
// wired to the method it calls.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each panel, prefab and wiring from code. Build is the entry point and the only member
/// outside this class can call; each panel builder returns its root so Build can place it in
/// UIMgr.panelAry. Buttons store a target, a method name and an optional argument, and the call
/// happens only when the button is tapped.
/// </summary>
public static class Scene
{
	/// <summary>
	/// A null parent leaves the object at the root, as the prefabs are. Objects built inactive,
	/// such as the dialogs, stay hidden until a script activates them.
	/// </summary>
	static GameObject Node(Transform parent, string name, bool active = true)
	{
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent);
		g.SetActive(active);
		return g;
	}

	/// <summary>
	/// Returns the Text so callers can keep it in a field or hang children under its transform, as
	/// the card slots do with "Text (1)".
	/// </summary>
	static Text Txt(Transform parent, string name, string text = "")
	{
		Text t = Node(parent, name).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A button labelled with its name, wired to target.method (with arg) unless target is null.</summary>
	static Button Btn(Transform parent, string name, Object target, string method = null, object arg = null)
	{
		GameObject g = Node(parent, name);
		// The label Text is what Show prints. For the g0 to g2 buttons it is also the Text kept in
		// geniusTxtAry.
		g.AddComponent<Text>().text = name;
		Button b = g.AddComponent<Button>();
		// With a null target the button has no listener. Tapping it still invokes onClick, which
		// then does nothing unless a script adds a listener, as the genius loop below does with
		// its own argument.
		if (target != null) b.onClick.AddPersistentListener(target, method, arg);
		return b;
	}

	/// <summary>
	/// Returns the new component so the caller keeps a typed reference instead of looking it up
	/// later.
	/// </summary>
	static T With<T>(Transform parent, string name) where T : Component, new()
	{
		return Node(parent, name).AddComponent<T>();
	}

	public static GameObject[] Build()
	{
		// UIMgr, SoundMgr and TotalTime share the Canvas object, so their Awake methods run when
		// the scene is loaded, before any panel is used.
		GameObject canvas = Node(null, "Canvas");
		UIMgr mgr = canvas.AddComponent<UIMgr>();
		canvas.AddComponent<SoundMgr>();
		canvas.AddComponent<TotalTime>();
		// Built once without a parent and passed to both the title and game panels as their alert
		// prefab.
		GameObject alertPrb = Alert();
		// The array order must match eUIPanelIndex: titlePanel, openningPanel, gamePanel,
		// gameOverPanel, rankPanel, WinPanel.
		mgr.panelAry = new[] { Title(canvas.transform, alertPrb), Openning(canvas.transform), Game(canvas.transform, alertPrb),
			GameOver(canvas.transform), Rank(canvas.transform), Win(canvas.transform) };
		Hint(canvas.transform);
		// Registered under this name so code can load the dialog from Resources instead of holding
		// a field.
		Resources.Register("IAPDialog", IAPDialogPrefab());
		// Only the Canvas is returned; every other object hangs beneath it or is a prefab held by
		// a field.
		return new[] { canvas };
	}

	static GameObject Title(Transform canvas, GameObject alertPrb)
	{
		GameObject panel = Node(canvas, "titlePanel");
		Transform p = panel.transform;
		UITitlePanel ui = panel.AddComponent<UITitlePanel>();
		With<Image>(p, "bg");
		ui.titleImg = With<Image>(p, "title");
		Btn(p, "newGame", ui, "newGameBtn");
		ui.continueBtnObj = Btn(p, "continue", ui, "continueBtn").gameObject;
		ui.fateGearBtn = Btn(p, "fateGear", ui, "openFateGear").gameObject;
		Btn(p, "rank", ui, "showRankPanel");
		ui.challengeBtn = Btn(p, "challenge", ui, "showChallenge").gameObject;
		ui.edBtn = Btn(p, "ending", ui, "playEd").gameObject;
		// Both mute buttons call toggleSFX; which of the two is shown is left to the title panel's
		// code.
		ui.muteOn = Btn(p, "muteOn", ui, "toggleSFX").gameObject;
		ui.muteOff = Btn(p, "muteOff", ui, "toggleSFX").gameObject;
		Btn(p, "credits", ui, "showCredits");
		Btn(p, "rate", ui, "rateGame");
		ui.moreGames = Btn(p, "moreGames", ui, "showMoregames").gameObject;
		ui.leaderboardBtn = Btn(p, "leaderboard", ui, "showLeaderboard").gameObject;

		// Each overlay is built inactive, and its close button passes the overlay itself as the
		// argument to closePanel.
		ui.creditsPanel = Node(p, "creditsPanel", false);
		Btn(ui.creditsPanel.transform, "mail", ui, "mailTo");
		Btn(ui.creditsPanel.transform, "website", ui, "gotoURL");
		Btn(ui.creditsPanel.transform, "close", ui, "closePanel", ui.creditsPanel);

		ui.challengePanel = Node(p, "challengePanel", false);
		Btn(ui.challengePanel.transform, "trade", ui, "enterTradeMode");
		Btn(ui.challengePanel.transform, "survive", ui, "enterSurviveMode");
		Btn(ui.challengePanel.transform, "combo100", ui, "enterCombo100Mode");
		Btn(ui.challengePanel.transform, "hard", ui, "enterHardMode");
		Btn(ui.challengePanel.transform, "close", ui, "closePanel", ui.challengePanel);

		ui.surviveModeConfirmDialog = Node(p, "surviveConfirm", false);
		Btn(ui.surviveModeConfirmDialog.transform, "new", ui, "surviveModeNewGame");
		Btn(ui.surviveModeConfirmDialog.transform, "continue", ui, "surviveModeContinue");
		Btn(ui.surviveModeConfirmDialog.transform, "close", ui, "closePanel", ui.surviveModeConfirmDialog);
		ui.hardModeConfirmDialog = Node(p, "hardConfirm", false);
		Btn(ui.hardModeConfirmDialog.transform, "new", ui, "hardModeNewGame");
		Btn(ui.hardModeConfirmDialog.transform, "continue", ui, "hardModeContinue");
		Btn(ui.hardModeConfirmDialog.transform, "close", ui, "closePanel", ui.hardModeConfirmDialog);

		// These layers stay active under the title panel. They are where fate gear and alert
		// copies get placed.
		ui.fategearLayer = Node(p, "fategearLayer").transform;
		ui.alertLayer = Node(p, "alertLayer").transform;
		ui.alertPrb = alertPrb;
		// The fate gear prefab is built fresh and has no parent, so it is not under the Canvas.
		ui.fateGearPrb = FateGear();
		return panel;
	}

	static GameObject Openning(Transform canvas)
	{
		GameObject panel = Node(canvas, "openningPanel");
		UIOpenning ui = panel.AddComponent<UIOpenning>();
		ui.subTitleAnimator = panel.AddComponent<Animator>();
		// Clip events on "openTextAnima": at 0 seconds showNextSubtitle runs, and at 2 seconds
		// playSubTitle runs.
		ui.subTitleAnimator.AddEvent("openTextAnima", 0f, "showNextSubtitle");
		ui.subTitleAnimator.AddEvent("openTextAnima", 2f, "playSubTitle");
		Btn(panel.transform, "tap", ui, "tapToSkip");
		ui.subTitleTxt = Txt(panel.transform, "subtitle");
		ui.skipAllObj = Btn(panel.transform, "skipAll", ui, "skipAll").gameObject;
		return panel;
	}

	static GameObject Game(Transform canvas, GameObject alertPrb)
	{
		GameObject panel = Node(canvas, "gamePanel");
		Transform p = panel.transform;
		UIGameMain ui = panel.AddComponent<UIGameMain>();
		ui.animator = panel.AddComponent<Animator>();
		// Halfway through the 1-second FadeInOut clip, at 0.5, nextDayEvent runs.
		ui.animator.AddEvent("FadeInOut", 0.5f, "nextDayEvent");
		ui.comicMovie = With<Animator>(p, "comic");
		ui.hpBar = With<Slider>(p, "hp");
		ui.waterBar = With<Slider>(p, "water");
		ui.mindBar = With<Slider>(p, "mind");
		ui.moneyTxt = Txt(p, "money");
		ui.daysTxt = Txt(p, "days");
		ui.healtTxt = Txt(p, "health");
		ui.mindStateTxt = Txt(p, "mindState");
		Transform genius = Node(p, "genius").transform;
		ui.geniusTxtAry = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			// No target is passed here. The listener is added on the next lines, once the button's
			// Text exists to serve as the argument.
			Button b = Btn(genius, "g" + i, null);
			ui.geniusTxtAry[i] = b.GetComponent<Text>();
			// Each talent button passes its own Text, so showGeniusDes can tell which of the three
			// was tapped.
			b.onClick.AddPersistentListener(ui, "showGeniusDes", ui.geniusTxtAry[i]);
		}
		ui.invObj = Node(p, "inv").transform;
		// The inventory has twelve Texts, t0 to t11, as many as eCardsIndex has kinds.
		for (int i = 0; i < 12; i++) Txt(ui.invObj, "t" + i);
		ui.modeTip = Txt(p, "modeTip");
		ui.gameTip = Node(p, "gameTip");
		ui.giftBagBtn = Btn(p, "giftBag", null);
		ui.giftBayTimeText = Txt(p, "giftTime");
		ui.newRecordPt = With<ParticleSystem>(p, "newRecord");

		// The buy store starts hidden and holds three deal slots. Each slot has the child paths
		// card1/Text (1) and buyBtn2 (1), and the buy buttons have no listener here.
		ui.storeObj = Node(p, "store", false);
		ui.cardObjs = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			ui.cardObjs[i] = Node(ui.storeObj.transform, "deal" + i);
			Txt(Txt(ui.cardObjs[i].transform, "card1").transform, "Text (1)");
			Btn(ui.cardObjs[i].transform, "buyBtn2 (1)", null);
		}
		// The sell store has six slots, each card1 holding "Text (1)", "tomorrow" and "count". It
		// is passed as an argument to the buttons below rather than kept in a field.
		GameObject sellStore = Node(p, "sellStore", false);
		ui.cardSellObjs = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			ui.cardSellObjs[i] = Node(sellStore.transform, "sell" + i);
			Text card = Txt(ui.cardSellObjs[i].transform, "card1");
			Txt(card.transform, "Text (1)");
			Txt(card.transform, "tomorrow");
			Txt(card.transform, "count");
			Btn(ui.cardSellObjs[i].transform, "buyBtn2 (1)", null);
		}
		Toggle bussiness = With<Toggle>(sellStore.transform, "bussiness");
		// The business toggle calls onToggleValueChanged with no argument when its value changes.
		bussiness.onValueChanged.AddPersistentListener(ui, "onToggleValueChanged");
		ui.bussinessBtn = bussiness.gameObject;
		Btn(sellStore.transform, "close", ui, "closeObj", sellStore);
		// The "sell" button inside the buy store opens the sell store. Each close button passes
		// its own store to closeObj.
		Btn(ui.storeObj.transform, "sell", ui, "showSellStore", sellStore);
		Btn(ui.storeObj.transform, "close", ui, "closeObj", ui.storeObj);

		ui.actDraw = Btn(p, "draw", ui, "drawCard").gameObject;
		ui.actEat = Btn(p, "eat", ui, "eatFood").gameObject;
		ui.actDrink = Btn(p, "drink", ui, "drinkWater").gameObject;
		ui.actMedic = Btn(p, "medic", ui, "treatment").gameObject;
		ui.actCalm = Btn(p, "calm", ui, "calmDown").gameObject;
		// The trade action opens the buy store by passing storeObj to showObj.
		ui.actTrade = Btn(p, "trade", ui, "showObj", ui.storeObj).gameObject;
		ui.actNextDay = Btn(p, "nextDay", ui, "nextDay").gameObject;

		ui.tipsObj = Node(p, "tips", false);
		Node(ui.tipsObj.transform, "bgC");
		Node(ui.tipsObj.transform, "bgfood");
		ui.tipsTxt = Txt(ui.tipsObj.transform, "text");
		ui.tipsSSRObj = Node(p, "tipsSSR", false);
		// Builds the nested path tipsSSR/SSRTip/fatesand/num, with a Text only at its end.
		Txt(Node(Node(ui.tipsSSRObj.transform, "SSRTip").transform, "fatesand").transform, "num");
		ui.alertLayer = Node(p, "alertLayer").transform;
		ui.alertPrb = alertPrb;
		return panel;
	}

	static GameObject GameOver(Transform canvas)
	{
		GameObject panel = Node(canvas, "gameOverPanel");
		Transform p = panel.transform;
		UIGameOver ui = panel.AddComponent<UIGameOver>();
		ui.reason = Txt(p, "reason");
		ui.days = Txt(p, "days");
		ui.drawCount = Txt(p, "drawCount");
		ui.ssrCount = Txt(p, "ssrCount");
		ui.per = Txt(p, "per");
		ui.moneyTxt = Txt(p, "money");
		ui.getMoneyTxt = Txt(p, "getMoney");
		ui.comic = With<Image>(p, "comic");
		// The five death comics are loaded from Resources while the scene is built, not when the
		// panel opens.
		ui.die1 = Resources.Load<Sprite>("die1");
		ui.die2 = Resources.Load<Sprite>("die2");
		ui.die3 = Resources.Load<Sprite>("die3");
		ui.die4 = Resources.Load<Sprite>("die4");
		ui.die5 = Resources.Load<Sprite>("die5");
		ui.closeBtn = Btn(p, "close", ui, "btnClose").gameObject;
		ui.resurrectionBtn = Btn(p, "resurrection", ui, "resurrection").gameObject;
		ui.resurrectionVideoBtn = Btn(p, "resurrectionVideo", ui, "resurrectionVideo").gameObject;
		ui.IAPBtn = Btn(p, "IAP", ui, "showIAPPanel").gameObject;
		return panel;
	}

	static GameObject Rank(Transform canvas)
	{
		GameObject panel = Node(canvas, "rankPanel");
		Transform p = panel.transform;
		UIRankPanel ui = panel.AddComponent<UIRankPanel>();
		ui.deadCount = Txt(p, "deadCount");
		ui.drawCount = Txt(p, "drawCount");
		ui.ssrCount = Txt(p, "ssrCount");
		ui.chance = Txt(p, "chance");
		ui.maxDay = Txt(p, "maxDay");
		ui.playTime = Txt(p, "playTime");
		ui.minDay = Txt(p, "minDay");
		ui.tradeMaxMoney = Txt(p, "tradeMaxMoney");
		ui.surviveDay = Txt(p, "surviveDay");
		ui.combo100 = Txt(p, "combo100");
		Btn(p, "back", ui, "backToTitle");
		return panel;
	}

	static GameObject Win(Transform canvas)
	{
		GameObject panel = Node(canvas, "WinPanel");
		UIWinPanel ui = panel.AddComponent<UIWinPanel>();
		ui.endingTxt = Txt(panel.transform, "ending");
		Btn(panel.transform, "back", ui, "backToTitle");
		return panel;
	}

	static void Hint(Transform canvas)
	{
		// The ok and second buttons get no listener here. Their Texts are stored so the labels can
		// be changed per hint.
		UiShareClass hint = Node(canvas, "hint").AddComponent<UiShareClass>();
		hint.hintPanel = Node(hint.transform, "dialog");
		hint.hintTxt = Txt(hint.hintPanel.transform, "info");
		hint.okBtn = Btn(hint.hintPanel.transform, "ok", null);
		hint.okTxt = hint.okBtn.GetComponent<Text>();
		hint.secondBtn = Btn(hint.hintPanel.transform, "second", null);
		hint.secondTxt = hint.secondBtn.GetComponent<Text>();
	}

	static GameObject Alert()
	{
		// The alert prefab has the child paths content/info and content/ok, and ok has no
		// listener.
		GameObject alert = Node(null, "alert");
		GameObject content = Node(alert.transform, "content");
		Txt(content.transform, "info");
		Btn(content.transform, "ok", null);
		return alert;
	}

	static GameObject FateGear()
	{
		GameObject gear = Node(null, "fateGear");
		Transform p = gear.transform;
		UIFateGear ui = gear.AddComponent<UIFateGear>();
		ui.moneyTxt = Txt(p, "money");
		ui.desTxt = Txt(p, "des");
		ui.LvTxt = Txt(p, "lv");
		ui.needMoneyTxt = Txt(p, "needMoney");
		ui.lvUpBtn = Btn(p, "lvUp", ui, "handleLvUp");
		ui.pt = With<ParticleSystem>(p, "pt");
		ui.IAPBtn = Btn(p, "IAP", ui, "buyIAP").gameObject;
		ui.freeBtn = Btn(p, "free", ui, "freeFateSand").gameObject;
		Btn(p, "close", ui, "close");
		// The six gear toggles share one ToggleGroup, named by the upgrade lines of FateGearData.
		ToggleGroup group = With<ToggleGroup>(p, "gears");
		string[] names = { "ssr", "earnMoney", "food", "water", "medic", "daily" };
		ui.gearAry = new Toggle[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			Toggle t = With<Toggle>(group.transform, names[i]);
			t.gameObject.AddComponent<Text>().text = names[i];
			t.group = group;
			// isOn is set before the listener is added, so building the group does not call
			// onToggleSelected. Only "ssr" starts on.
			t.isOn = i == 0;
			// Each toggle passes itself, so onToggleSelected knows which gear was picked.
			t.onValueChanged.AddPersistentListener(ui, "onToggleSelected", t);
			ui.gearAry[i] = t;
		}
		// Matches the toggle left on, so selectToggle and the group agree from the start.
		ui.selectToggle = ui.gearAry[0];
		return gear;
	}

	static GameObject IAPDialogPrefab()
	{
		GameObject dialog = Node(null, "IAPDialog");
		Transform p = dialog.transform;
		IAPDialog ui = dialog.AddComponent<IAPDialog>();
		ui.itemList = new GameObject[6];
		for (int i = 0; i < 6; i++)
		{
			// Items item1 to item6 each call buyItem with their own name. Each has a Text child
			// and a price/txt child.
			ui.itemList[i] = Btn(p, "item" + (i + 1), ui, "buyItem", "item" + (i + 1)).gameObject;
			Txt(ui.itemList[i].transform, "Text");
			Txt(Node(ui.itemList[i].transform, "price").transform, "txt");
		}
		ui.waitObj = Node(p, "wait");
		Txt(ui.waitObj.transform, "text");
		ui.fsTxt = Txt(p, "fateSand");
		Btn(p, "close", ui, "hide");
		return dialog;
	}
}
