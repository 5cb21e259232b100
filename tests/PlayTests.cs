/*
 * Plays the game as a player would. Each test launches the built scene, taps objects by their path
 * of names from a root, waits a number of game seconds or ends the day, and then checks which
 * objects are shown, label texts, alert and hint messages, and saved values. Relaunch keeps the
 * saves, so tests use it to check what survives a restart: the daily bonus, a run to continue, the
 * mute setting, the fate gear level and play time. Launch starts over from cleared saves, because
 * the first test gets its daily bonus a second time after calling it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>What a player does, run through the host's scene as a player runs it.</summary>
public class PlayTests
{
	/// <summary>
	/// With no deaths recorded, only new game is offered. Once deadCount is saved as 1, a relaunch
	/// shows fate gear and a daily bonus hint. Ok pays 10, and a second relaunch on the same day
	/// gives no hint. After a fresh Launch, the hint's second button pays 20, twice the ok amount.
	/// </summary>
	[Fact]
	public void LaunchShowsTitleAndDailyBonusOncePerDay()
	{
		Launch();
		Assert.True(Shown("titlePanel/newGame"));
		Assert.False(Shown("titlePanel/continue"));
		Assert.False(Shown("titlePanel/fateGear"));
		Assert.False(Shown("titlePanel/ending"));
		Assert.Null(Hint);

		GData.deadCount = 1;
		GData.save();
		Relaunch();
		Assert.True(Shown("titlePanel/fateGear"));
		Assert.Equal("Daily bonus: 10 fate sand.", Hint);
		Tap("hint/dialog/ok");
		Assert.Equal(10f, GData.money);
		Relaunch();
		Assert.Null(Hint);

		Launch();
		GData.deadCount = 1;
		GData.save();
		Relaunch();
		Tap("hint/dialog/second");
		Assert.Equal(20f, GData.money);
	}

	/// <summary>
	/// The subtitles advance both by time and by tap: the first line shows at 0.7 s and the next
	/// one after 2 s more. skipAll is still hidden after one tap, so the loop taps three more times
	/// before skipAll is pressed. The game panel then opens with its talent tutorial alert.
	/// </summary>
	[Fact]
	public void NewGamePlaysTheOpeningUntilSkipped()
	{
		Launch();
		Tap("titlePanel/newGame");
		Wait(0.7f);
		Assert.Equal("I was sentenced to death.", Text("openningPanel/subtitle"));
		Wait(2f);
		Assert.Equal("The execution is set for a year from today.", Text("openningPanel/subtitle"));
		Tap("openningPanel/tap");
		Wait(0.4f);
		Assert.Equal("My cell is bare: no bed, no window.", Text("openningPanel/subtitle"));
		Assert.False(Shown("openningPanel/skipAll"));
		for (int i = 0; i < 3; i++) Tap("openningPanel/tap");
		Tap("openningPanel/skipAll");
		Wait(1);
		Assert.True(Shown("gamePanel/draw"));
		Assert.False(Shown("openningPanel/tap"));
		Assert.Equal("Your talents are shown at the top. Tap one to see what it does.", Alert("gamePanel"));
	}

	/// <summary>
	/// The run starts with 100 money, so a draw costing 10 leaves 90. The water card has index 7
	/// and lands in slot t7. Card 5 is SSR: it opens the SSR tip, which has closed by 3.5 s, and it
	/// pays one fate sand. With 5 money the draw is refused and drawCount stays at 2.
	/// </summary>
	[Fact]
	public void DrawCostsTenAndAddsTheCard()
	{
		Launch();
		NewGame();
		Pd.genius = new GeniusDc(new List<string> { "strong", "camel", "calm" });
		OnlyDraw(7);
		Tap("gamePanel/draw");
		Assert.Equal(90, Pd.money);
		Assert.Equal("Water x1", Text("gamePanel/inv/t7"));
		Assert.Equal("You got: Water", Text("gamePanel/tips/text"));

		OnlyDraw(5);
		Tap("gamePanel/draw");
		Assert.True(Shown("gamePanel/tipsSSR"));
		Assert.Equal("+1", Text("gamePanel/tipsSSR/SSRTip/fatesand/num"));
		Assert.Equal(1f, GData.money);
		Wait(3.5f);
		Assert.False(Shown("gamePanel/tipsSSR"));

		Pd.money = 5;
		Tap("gamePanel/draw");
		Assert.Equal("Not enough money to draw.", Alert("gamePanel"));
		Assert.Equal(2, Pd.drawCount);
	}

	/// <summary>
	/// Eating from hp 50 with one food card gives 55 to 58. With no card left, a hint offers the
	/// card, and its second button takes the offer and uses it. The card count stays at 0
	/// afterwards. Calming raises mind from 50 to exactly 59. Medic first checks for illness; for a
	/// fever with no pills, the second button cures it without using up card 9.
	/// </summary>
	[Fact]
	public void EatDrinkCalmAndTreatUseTheirCardOrOfferItForAVideo()
	{
		Launch();
		NewGame();
		Pd.hp = 50;
		Pd.inv.Add(6);
		Tap("gamePanel/eat");
		Assert.InRange(Pd.hp, 55, 58);
		Tap("gamePanel/eat");
		Assert.Equal("<size=20>You got: Food\nYou have none of this card.</size>", Hint);
		Tap("hint/dialog/second");
		Assert.InRange(Pd.hp, 60, 66);
		Assert.Equal(0, Pd.inv.getCount(6));

		Pd.water = 50;
		Tap("gamePanel/drink");
		Tap("hint/dialog/second");
		Assert.InRange(Pd.water, 56, 59);

		Pd.mind = 50;
		Tap("gamePanel/calm");
		Tap("hint/dialog/second");
		Assert.Equal(59, Pd.mind);

		Tap("gamePanel/medic");
		Assert.Equal("You are not ill.", Alert("gamePanel"));
		CloseAlerts("gamePanel");
		Pd.disease = PlayerData.eDisease.fever;
		Tap("gamePanel/medic");
		Assert.Equal("You have no Fever pills.", Alert("gamePanel"));
		Tap("hint/dialog/second");
		Assert.Equal(PlayerData.eDisease.normal, Pd.disease);
		Assert.Equal(0, Pd.inv.getCount(9));
		Assert.Equal("You are cured.", Alert("gamePanel"));
		Assert.Equal("Healthy", Text("gamePanel/health"));
	}

	/// <summary>
	/// After one day, hp and water fall to the ranges shown, money rises by 72 to 131, and
	/// yesterday's tomorrow prices become today's prices. Setting the private perDisease field to 1
	/// by reflection makes the next day's illness certain. Day 365 ends by execution even with full
	/// stats, and water 1 ends the run by thirst on day 2.
	/// </summary>
	[Fact]
	public void NextDayCostsPaysRefreshesAndEnds()
	{
		Launch();
		NewGame();
		int money = Pd.money;
		Dictionary<int, float> tomorrow = new Dictionary<int, float>(Pd.tradeSys.tomorrowPriceDc);
		NextDay();
		Assert.Equal("2", Text("gamePanel/days"));
		Assert.InRange(Pd.hp, 80, 97);
		Assert.InRange(Pd.water, 80, 94);
		Assert.InRange(Pd.money - money, 72, 131);
		Assert.Equal(tomorrow, Pd.tradeSys.todayPriceDc);

		typeof(PlayerData).GetField("perDisease", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(Pd, 1f);
		NextDay();
		Assert.NotEqual(PlayerData.eDisease.normal, Pd.disease);
		Assert.StartsWith("You fell ill: ", Alert("gamePanel"));

		Pd.days = 365;
		Pd.hp = Pd.water = Pd.mind = 100;
		NextDay();
		Assert.True(Shown("gameOverPanel/reason"));
		Assert.Equal("Your execution day came.", Text("gameOverPanel/reason"));

		Launch();
		NewGame();
		Pd.water = 1;
		NextDay();
		Assert.Equal("You died of thirst.", Text("gameOverPanel/reason"));
		Assert.Equal("2 days", Text("gameOverPanel/days"));
	}

	[Fact]
	public void StoreTradesCommonCardsAndSellsForMoney()
	{
		Launch();
		Tap("titlePanel/newGame");
		Pd.genius = new GeniusDc(new List<string> { "businessman", "strong", "camel" });
		SkipOpening();
		Tap("gamePanel/trade");
		string deal = "gamePanel/store/" + UIMgr.instance.gameMain.cardObjs[0].name;
		Assert.True(Shown(deal + "/card1"));
		// The deal object's name holds the card to pay and the amount, separated by '_'. The test
		// adds payNum + 1 of that card, so exactly one remains after paying.
		string[] cost = UIMgr.instance.gameMain.cardObjs[0].name.Split('_');
		int payCard = int.Parse(cost[0]), payNum = int.Parse(cost[1]);
		int dealCard = Pd.tradeSys.todayDealCardDc.Keys.First();
		Tap(deal + "/buyBtn2 (1)");
		Assert.StartsWith("Not enough", Alert("gamePanel"));
		Pd.inv.Add(payCard, payNum + 1);
		Tap(deal + "/buyBtn2 (1)");
		Assert.Equal(1, Pd.inv.getCount(payCard));
		Assert.Equal(1, Pd.inv.getCount(dealCard));

		// The deal may have given food already.
		Pd.inv.Add(6);
		int food = Pd.inv.getCount(6), money = Pd.money;
		Tap("gamePanel/store/sell");
		// Each tap sells one food card at today's price, and the button hides once none are left.
		Assert.Equal("(" + food + ")", Text("gamePanel/sellStore/sell0/card1/count"));
		for (int i = 0; i < food; i++) Tap("gamePanel/sellStore/sell0/buyBtn2 (1)");
		Assert.Equal(money + food * Pd.tradeSys.getPrice(6), Pd.money);
		Assert.False(Shown("gamePanel/sellStore/sell0/buyBtn2 (1)"));

		// A deal for a card not held when the sell store opened shows its sell button, which sells.
		int k = Pd.tradeSys.todayDealCardDc.Keys.ElementAt(1) == 6 ? 2 : 1;
		int card = Pd.tradeSys.todayDealCardDc.Keys.ElementAt(k);
		GameObject offer = UIMgr.instance.gameMain.cardObjs[k];
		Pd.inv.Add(int.Parse(offer.name.Split('_')[0]), int.Parse(offer.name.Split('_')[1]));
		// Two deals can ask for the same cards and so share a name: this deal's own button is pressed.
		offer.transform.Find("buyBtn2 (1)").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		money = Pd.money;
		// Sell rows start at card 6: for example, card 7 is sold from the row named sell1.
		Tap("gamePanel/sellStore/sell" + (card - 6) + "/buyBtn2 (1)");
		Assert.Equal(money + Pd.tradeSys.getPrice(card), Pd.money);

		Pd.inv.Add(7);
		// The bussiness toggle swaps the sell button for tomorrow's price; a second tap brings the
		// button back.
		Tap("gamePanel/sellStore/bussiness");
		Assert.True(Shown("gamePanel/sellStore/sell1/card1/tomorrow"));
		Assert.False(Shown("gamePanel/sellStore/sell1/buyBtn2 (1)"));
		Tap("gamePanel/sellStore/bussiness");
		Assert.True(Shown("gamePanel/sellStore/sell1/buyBtn2 (1)"));
	}

	[Fact]
	public void TalentTapShowsItsDescription()
	{
		Launch();
		Tap("titlePanel/newGame");
		Pd.genius = new GeniusDc(new List<string> { "gambler", "strong", "camel" });
		SkipOpening();
		Tap("gamePanel/genius/gambler");
		Assert.Equal("Gambler: you see the chance of every card you draw.", Alert("gamePanel"));
	}

	/// <summary>
	/// Dying of hunger at 1 hp pays 1.0 fate sand and counts one death. While ads are on, the video
	/// revive is offered instead of the paid one, and it restores hp to 100. With ads off, the paid
	/// revive opens the purchase dialog until 60 fate sand is added. Afterwards the balance is 2,
	/// so the revive took 60 of the 62 held if the second death paid 1 like the first.
	/// </summary>
	[Fact]
	public void GameOverShowsTheRunAndRevives()
	{
		Launch();
		NewGame();
		Pd.hp = 1;
		NextDay();
		Assert.Equal("You starved to death.", Text("gameOverPanel/reason"));
		Assert.Equal("1.0 fate sand", Text("gameOverPanel/getMoney"));
		Assert.Equal("0 draws", Text("gameOverPanel/drawCount"));
		Assert.Equal(1f, GData.money);
		Assert.Equal(1, GData.deadCount);
		Assert.False(Shown("gameOverPanel/resurrection"));
		Tap("gameOverPanel/resurrectionVideo");
		Wait(1);
		Assert.True(Shown("gamePanel/draw"));
		Assert.Equal(100, Pd.hp);

		GameConfig.ins.hasAD = false;
		try
		{
			Relaunch();
			Tap("titlePanel/continue");
			Wait(1);
			Pd.water = 1;
			NextDay();
			Tap("gameOverPanel/resurrection");
			Wait(0.5f);
			Assert.True(Shown("gameOverPanel/IAPDialog/item1"));
			Tap("gameOverPanel/IAPDialog/close");
			GData.addMoney(60);
			Tap("gameOverPanel/resurrection");
			Wait(1);
			Assert.True(Shown("gamePanel/draw"));
			Assert.Equal(2f, GData.money);
		}
		finally
		{
			GameConfig.ins.hasAD = true;
		}
		Pd.hp = 1;
		NextDay();
		Tap("gameOverPanel/close");
		Wait(1);
		Assert.True(Shown("titlePanel/newGame"));
		Assert.False(Shown("gameOverPanel/reason"));
	}

	/// <summary>
	/// Money and inventory saved on day 2 come back unchanged through continue after a relaunch.
	/// </summary>
	[Fact]
	public void ContinueResumesTheSavedRun()
	{
		Launch();
		NewGame();
		Tap("gamePanel/draw");
		NextDay();
		int money = Pd.money;
		List<int> inv = Pd.inv.saveData;
		Relaunch();
		Assert.True(Shown("titlePanel/continue"));
		Tap("titlePanel/continue");
		Wait(1);
		Assert.Equal("2", Text("gamePanel/days"));
		Assert.Equal(money, Pd.money);
		Assert.Equal(inv, Pd.inv.saveData);
	}

	/// <summary>
	/// Holding 99 SSR cards, the forced SSR draw reaches 100 and wins. The win is recorded, the
	/// run's save is removed, and the ending becomes replayable from the title.
	/// </summary>
	[Fact]
	public void HundredSsrWinsAndUnlocksTheEnding()
	{
		Launch();
		NewGame();
		Pd.inv.Add(5, 99);
		OnlyDraw(5);
		Tap("gamePanel/draw");
		Wait(4);
		Assert.Equal("On the last day the door opened. With a hundred SSR cards in your hands, you walked out free.", Text("WinPanel/ending"));
		Assert.True(GData.hasGameWin());
		Assert.False(Pd.hasSaveData());
		Tap("WinPanel/back");
		Wait(1);
		Assert.True(Shown("titlePanel/ending"));
		Tap("titlePanel/ending");
		Wait(1);
		Assert.True(Shown("WinPanel/ending"));
	}

	/// <summary>
	/// After one draw and a death on day 2, the records show one death, one draw and a longest run
	/// of 2. The shortest run shows 999 while no win is recorded.
	/// </summary>
	[Fact]
	public void StatisticsPanelShowsTheRecords()
	{
		Launch();
		NewGame();
		Tap("gamePanel/draw");
		Pd.hp = 1;
		NextDay();
		Tap("gameOverPanel/close");
		Wait(1);
		Tap("titlePanel/rank");
		Wait(1);
		Assert.Equal("1", Text("rankPanel/deadCount"));
		Assert.Equal("1", Text("rankPanel/drawCount"));
		Assert.Equal("2", Text("rankPanel/maxDay"));
		Assert.Equal("999", Text("rankPanel/minDay"));
		Tap("rankPanel/back");
		Wait(1);
		Assert.True(Shown("titlePanel/newGame"));
	}

	/// <summary>
	/// Level 0 of 5 costs 10, so the 10 fate sand buys exactly one level and leaves 0. That level
	/// adds one to card 5's draw weight. The next level is refused while the balance is 0. The free
	/// reward pays between 1 and 2.5, and the level survives a relaunch.
	/// </summary>
	[Fact]
	public void FateGearBuysLevelsWithFateSand()
	{
		Launch();
		Tap("titlePanel/newGame");
		Wait(1);
		Returning(10);
		Tap("titlePanel/fateGear");
		Wait(1.5f);
		Assert.Equal("LV 0/5", Text("titlePanel/fategearLayer/fateGear/lv"));
		Assert.Equal("10", Text("titlePanel/fategearLayer/fateGear/needMoney"));
		int weight = Pd.cardWeight[5];
		Tap("titlePanel/fategearLayer/fateGear/lvUp");
		Assert.Equal(1, FateGearData.fateData.SSRLv);
		Assert.Equal(0f, GData.money);
		Assert.Equal(weight + 1, Pd.cardWeight[5]);
		Assert.Equal("LV 1/5", Text("titlePanel/fategearLayer/fateGear/lv"));
		Tap("titlePanel/fategearLayer/fateGear/lvUp");
		Assert.Equal("Not enough fate sand.", Alert("titlePanel"));
		Assert.Equal(1, FateGearData.fateData.SSRLv);

		Tap("titlePanel/fategearLayer/fateGear/gears/food");
		Assert.Equal("More food cards.", Text("titlePanel/fategearLayer/fateGear/des"));
		Tap("titlePanel/fategearLayer/fateGear/free");
		Tap("hint/dialog/ok");
		Assert.InRange(GData.money, 1f, 2.5f);
		Tap("titlePanel/fategearLayer/fateGear/IAP");
		Assert.True(Shown("titlePanel/fategearLayer/fateGear/IAPDialog/item6"));
		Tap("titlePanel/fategearLayer/fateGear/close");
		Assert.False(Shown("titlePanel/fategearLayer/fateGear/lv"));
		Relaunch();
		Assert.Equal(1, FateGearData.fateData.SSRLv);
	}

	[Fact]
	public void PurchaseDialogAddsTheItemsFateSand()
	{
		// Buying item2 adds its 150 fate sand, and the dialog shows the new balance with one
		// decimal place.
		Launch();
		Returning(0);
		Tap("titlePanel/fateGear");
		Tap("titlePanel/fategearLayer/fateGear/IAP");
		Wait(1);
		Assert.Equal("150 fate sand", Text("titlePanel/fategearLayer/fateGear/IAPDialog/item2/Text"));
		Tap("titlePanel/fategearLayer/fateGear/IAPDialog/item2");
		Assert.Equal(150f, GData.money);
		Assert.Equal("150.0", Text("titlePanel/fategearLayer/fateGear/IAPDialog/fateSand"));
	}

	/// <summary>
	/// Trade mode stays locked until a win is tagged, then costs 2 fate sand. It starts with 0
	/// money and 10 of each card except SSR, and drawing there does not count.
	/// </summary>
	[Fact]
	public void TradeModeIsLockedUntilAWinThenCostsTwo()
	{
		Launch();
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/trade");
		Assert.Equal("Win the game once to unlock this mode.", Hint);
		GData.tagGameWin();
		Tap("titlePanel/challengePanel/trade");
		Assert.Equal("Not enough fate sand.", Alert("titlePanel"));
		GData.addMoney(2);
		Tap("titlePanel/challengePanel/trade");
		Wait(1.5f);
		Assert.Equal(0f, GData.money);
		Assert.Equal("Trade mode: you start with 10 of each card. Sell high, buy low.", Alert("gamePanel"));
		Assert.Equal(0, Pd.money);
		Assert.Equal("N card x10", Text("gamePanel/inv/t0"));
		Assert.Equal("SSR card x0", Text("gamePanel/inv/t5"));
		Tap("gamePanel/draw");
		Assert.Equal(0, Pd.drawCount);
	}

	/// <summary>
	/// Survive mode starts at 49 hp. Its run is kept apart from the normal save: continue stays
	/// hidden on the title, and survive's own confirm dialog resumes it at day 2.
	/// </summary>
	[Fact]
	public void SurviveModeStartsNewOrContinues()
	{
		Launch();
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/survive");
		Assert.Equal("Win the game once to unlock this mode.", Hint);
		GData.tagGameWin();
		Tap("titlePanel/challengePanel/survive");
		Wait(1);
		Assert.Equal(49, Pd.hp);
		Assert.Equal("Survive mode: no execution day. How long can you last?", Text("gamePanel/modeTip"));
		NextDay();
		Relaunch();
		Assert.False(Shown("titlePanel/continue"));
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/survive");
		Tap("titlePanel/surviveConfirm/continue");
		Wait(1);
		Assert.Equal("2", Text("gamePanel/days"));
	}

	/// <summary>
	/// The mode costs 3 fate sand and starts with 1000 money. Setting money to 20 pays for two
	/// draws of 10; the third tap finds 0 left, ends the mode and reports 2% for the two SSR cards.
	/// That count is kept as the best result.
	/// </summary>
	[Fact]
	public void Combo100ModeCountsTheSsrOfItsDraws()
	{
		Launch();
		GData.tagGameWin();
		GData.addMoney(3);
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/combo100");
		Wait(1.5f);
		Assert.Equal(1000, Pd.money);
		Assert.Equal(0f, GData.money);
		Assert.StartsWith("Chance of an SSR card:", Alert("gamePanel"));
		CloseAlerts("gamePanel");
		OnlyDraw(5);
		Pd.money = 20;
		Tap("gamePanel/draw");
		Tap("gamePanel/draw");
		Tap("gamePanel/draw");
		Assert.Equal("All draws are done (0 money left). Your SSR rate: 2%", Alert("gamePanel"));
		Assert.Equal(2, GData.combo100ModeMaxCount);
		Tap("gamePanel/alertLayer/alert/content/ok");
		Wait(1);
		Assert.True(Shown("titlePanel/newGame"));
	}

	/// <summary>
	/// Hard mode has its own save beside a normal one. Its day 60 is the execution day, and ending
	/// it deletes only the hard save, while the normal save remains.
	/// </summary>
	[Fact]
	public void HardModeHasSixtyDaysAndItsOwnSave()
	{
		Launch();
		NewGame();
		Relaunch();
		GData.tagGameWin();
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/hard");
		Wait(1);
		Pd.days = 60;
		Pd.hp = Pd.water = Pd.mind = 100;
		Pd.save();
		Relaunch();
		Tap("titlePanel/challenge");
		Tap("titlePanel/challengePanel/hard");
		Tap("titlePanel/hardConfirm/continue");
		Wait(1);
		Assert.Equal("60", Text("gamePanel/days"));
		NextDay();
		Assert.Equal("Your execution day came.", Text("gameOverPanel/reason"));
		Assert.False(Pd.hasHardModeData());
		Assert.True(Pd.hasSaveData());
	}

	/// <summary>
	/// The mute choice survives a relaunch and also mutes the background music.
	/// </summary>
	[Fact]
	public void SoundToggleIsKeptAcrossLaunches()
	{
		Launch();
		Tap("titlePanel/muteOff");
		Assert.True(Shown("titlePanel/muteOn"));
		Relaunch();
		Assert.True(Shown("titlePanel/muteOn"));
		Assert.True(SoundMgr.instance.bgm.mute);
		Tap("titlePanel/muteOn");
		Assert.True(Shown("titlePanel/muteOff"));
	}

	/// <summary>
	/// The gift timer starts at 01:59 and reads 00:29 after the "key P" command. A revived run
	/// waits 30 s more until the bag opens. It then gives two cards in total from indexes 0 to 4,
	/// hides itself, and comes back in the next new game.
	/// </summary>
	[Fact]
	public void GiftBagCountsDownGivesOnceAndComesBackWithTheGame()
	{
		Launch();
		NewGame();
		Assert.Equal("01:59", Text("gamePanel/giftTime"));
		Tap("gamePanel/giftBag");
		Assert.StartsWith("The gift bag holds ", Hint);
		Tap("hint/dialog/ok");
		Player.Command("key P");
		Assert.Equal("00:29", Text("gamePanel/giftTime"));

		Pd.hp = 1;
		NextDay();
		Tap("gameOverPanel/resurrectionVideo");
		Wait(1);
		Wait(30);
		Tap("gamePanel/giftBag");
		Assert.StartsWith("The gift bag is open!", Hint);
		int[] before = Enumerable.Range(0, 5).Select(i => Pd.inv.getCount(i)).ToArray();
		Tap("hint/dialog/second");
		Assert.Equal(2, Enumerable.Range(0, 5).Sum(i => Pd.inv.getCount(i) - before[i]));
		Wait(0.1f);
		Assert.False(Shown("gamePanel/giftBag"));

		Pd.hp = 1;
		NextDay();
		Tap("gameOverPanel/close");
		Wait(1);
		NewGame();
		Assert.True(Shown("gamePanel/giftBag"));

		// The first tap of a launch rolls the gift, which is not always the first card.
		Launch();
		NewGame();
		Tap("gamePanel/giftBag");
		// Each retry relaunches and taps the bag again, up to 30 times, until the first roll of a
		// launch is not the N card.
		for (int i = 0; i < 30 && Hint.Contains(">N card<"); i++)
		{
			Launch();
			NewGame();
			Tap("gamePanel/giftBag");
		}
		Assert.DoesNotContain(">N card<", Hint);
	}

	[Fact]
	public void TitleExtrasOpenTheirPanelsAndLinks()
	{
		// OpenURL and the score report write to standard output, which is captured here and
		// restored in finally, even when a tap fails.
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Launch();
			Tap("titlePanel/credits");
			Tap("titlePanel/creditsPanel/mail");
			Tap("titlePanel/creditsPanel/website");
			Tap("titlePanel/creditsPanel/close");
			Assert.False(Shown("titlePanel/creditsPanel"));
			Tap("titlePanel/rate");
			Tap("titlePanel/challenge");
			Assert.True(Shown("titlePanel/challengePanel/hard"));
			AchievementMgr.instance.reportScore("board", 7);
			Tap("titlePanel/leaderboard");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Contains("OpenURL: mailto:support@studio.example", output.ToString());
		Assert.Contains("OpenURL: https://studio.example", output.ToString());
		Assert.Contains("OpenURL: market://details?id=com.quanera.drawcardlife", output.ToString());
		Assert.Contains("board 7", output.ToString());
	}

	[Fact]
	public void PlayTimeAddsUpAcrossLaunches()
	{
		Launch();
		Wait(2);
		Relaunch();
		Wait(1);
		Tap("titlePanel/rank");
		Assert.Equal("00:00:05", Text("rankPanel/playTime"));
	}
}
