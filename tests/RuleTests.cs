/*
 * Runs the game's rules on a fresh run in a throwaway save folder and checks what play depends on:
 * inventory counts, prices, daily deals, drawing, day end, treatment, card weights, saving per
 * mode, listeners and persistent fate sand. Each test calls Fresh first, except the inventory
 * test, so no save or global state carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules play rests on, called as the game calls them.</summary>
public class RuleTests
{
	/// <summary>A new run in a new save folder, as the title starts one.</summary>
	static PlayerData Fresh(UIGameMain.eGameMode mode = UIGameMain.eGameMode.normal, bool hard = false)
	{
		// Host.Unload comes before the save path is replaced, so nothing left from an earlier test
		// is written into the new folder.
		Host.Unload();
		// A new GUID folder per run means the save checks never find files from another test.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "dcl-rule-" + Guid.NewGuid());
		Directory.CreateDirectory(Application.persistentDataPath);
		GData.init();
		GData.initMoney();
		GData.gameMode = mode;
		GData.isHardMode = hard;
		// The hard run ends at day 60 rather than 365; the turn-end test depends on this.
		GData.limitDay = hard ? 60 : 365;
		PlayerData.createNewPlayer();
		PlayerData.instance.createInit();
		return PlayerData.instance;
	}

	[Fact]
	public void InvMergesConsumesTradesAndSavesPairs()
	{
		// The list holds id and count pairs, so this starts with two of card 5 and one of card 7.
		Inv inv = new Inv(new List<int> { 5, 2, 7, 1 });
		inv.Add(5, 3);
		Assert.Equal(5, inv.getCount(5));
		// A consume that asks for more than is held fails, as does one for an absent card.
		Assert.False(inv.consume(7, 2));
		Assert.False(inv.consume(9));
		Assert.True(inv.consume(7, 1));
		Assert.False(inv.tradeCard(5, 6, 6));
		// Trading four of card 5 for card 6 leaves one of card 5, and card 7 has already been used
		// up, giving the pairs 5,1 and 6,1.
		Assert.True(inv.tradeCard(5, 6, 4));
		Assert.Equal(new List<int> { 5, 1, 6, 1 }, inv.saveData);
	}

	[Fact]
	public void PricesStayBetweenFloorAndCapOutsideTradeMode()
	{
		Fresh();
		TradeSystem trade = new TradeSystem(true);
		Dictionary<int, float> low = CardData.basePriceDc.Keys.ToDictionary(id => id, id => 0.01f);
		Dictionary<int, float> high = CardData.basePriceDc.Keys.ToDictionary(id => id, id => 2.99f);
		// Thirty rounds push each price as far as the drift can, so the bounds hold after repeated
		// refreshes and not only a single one.
		for (int i = 0; i < 30; i++)
		{
			trade.refresh(low);
			trade.refresh(high);
		}
		Assert.All(low.Values, v => Assert.True(v >= 0.08f));
		Assert.All(high.Values, v => Assert.True(v <= 3f));
	}

	[Fact]
	public void DealsAskForCommonCardsByDayAndTalent()
	{
		PlayerData pd = Fresh();
		pd.genius = new GeniusDc(new List<string> { "haggler", "strong", "camel" });
		pd.days = 40;
		pd.tradeSys.refreshTradeCard();
		Assert.Equal(3, pd.tradeSys.todayDealCardDc.Count);
		foreach (KeyValuePair<int, string> deal in pd.tradeSys.todayDealCardDc)
		{
			Assert.InRange(deal.Key, 6, 11);
			int food = int.Parse(deal.Value.Split('_')[0]);
			Assert.Equal(pd.tradeSys.cardToFoodDc[deal.Key], food);
			// Each deal's amount is (base trade + today's trade + 2) × 0.7, rounded, for the food
			// mapped to that card.
			int expected = (int)Mathf.Round((CardData.baseTradeDc[food] + pd.tradeSys.todayTradeDc[food] + 2) * 0.7f);
			Assert.Equal(food + "_" + expected, deal.Value);
		}
	}

	[Fact]
	public void DrawWithoutMoneyChangesNothing()
	{
		PlayerData pd = Fresh();
		pd.money = 9;
		// With 9 money the draw returns -1 and changes nothing: money, draw count and inventory
		// all stay as they were.
		Assert.Equal(-1, pd.drawCard());
		Assert.Equal(9, pd.money);
		Assert.Equal(0, pd.drawCount);
		Assert.Empty(pd.inv.saveData);
	}

	[Fact]
	public void SsrWhileCrazyKillsAfterGivingTheCard()
	{
		PlayerData pd = Fresh();
		// Only index 5 has weight, so the draw must yield card 5.
		pd.cardWeight = new int[] { 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 };
		pd.mindState = PlayerData.eMindState.crazy;
		Assert.Equal(-2, pd.drawCard());
		Assert.True(pd.isDie);
		Assert.Equal(3, pd.dieReason);
		Assert.Equal(1, pd.inv.getCount(5));
		// The card is still given and one fate sand is awarded, even though the run ends.
		Assert.Equal(1f, GData.money);
	}

	[Fact]
	public void TurnEndChecksHungerBeforeThirstThenTheExecutionDay()
	{
		PlayerData pd = Fresh();
		// Both hp and water are at 1, and the reason is 1, so hp is checked before water.
		pd.hp = 1;
		pd.water = 1;
		Assert.Equal(-1, pd.turnEnd());
		Assert.Equal(1, pd.dieReason);

		pd = Fresh();
		pd.water = 1;
		Assert.Equal(-1, pd.turnEnd());
		Assert.Equal(2, pd.dieReason);

		pd = Fresh();
		pd.days = 365;
		Assert.Equal(-1, pd.turnEnd());
		Assert.Equal(4, pd.dieReason);

		pd = Fresh(UIGameMain.eGameMode.normal, true);
		pd.days = 59;
		// Day 59 of a hard run survives with a return from 72 to 131. The next turn reaches the
		// 60-day limit.
		Assert.InRange(pd.turnEnd(), 72, 131);
		Assert.Equal(-1, pd.turnEnd());
		Assert.Equal(4, pd.dieReason);

		pd = Fresh(UIGameMain.eGameMode.survive);
		pd.hp = pd.water = 100;
		pd.days = 365;
		// Survive mode passes day 365 without dying.
		Assert.InRange(pd.turnEnd(), 72, 131);
		Assert.False(pd.isDie);
	}

	[Fact]
	public void TreatmentNeedsTheMedicineOfTheIllness()
	{
		PlayerData pd = Fresh();
		// With no illness, treatment returns 0.
		Assert.Equal(0, pd.treatment());
		pd.disease = PlayerData.eDisease.fever;
		pd.inv.Add(8);
		// Card 8 alone does not cure fever: the result is -9, and card 9 is what fever needs.
		Assert.Equal(-9, pd.treatment());
		pd.inv.Add(9);
		Assert.Equal(9, pd.treatment());
		Assert.Equal(PlayerData.eDisease.normal, pd.disease);
		pd.disease = PlayerData.eDisease.scurvy;
		Assert.Equal(8, pd.treatment());
		pd.disease = PlayerData.eDisease.infected;
		// Infected has no card in the inventory, so the result is -10 and the illness stays.
		Assert.Equal(-10, pd.treatment());
		Assert.Equal(PlayerData.eDisease.infected, pd.disease);
	}

	[Fact]
	public void WeightBonusesComeFromTheFirstCommonCardAboveItsFloor()
	{
		PlayerData pd = Fresh();
		pd.cardWeight = new int[] { 168, 97, 65, 48, 32, 5, 29, 29, 5, 5, 5, 12 };
		// Card 5 goes from 5 to 15, and the 10 comes out of index 0, from 168 to 158.
		pd.increaseCardWeight(5, 10);
		Assert.Equal(15, pd.cardWeight[5]);
		Assert.Equal(158, pd.cardWeight[0]);
		// Card 8 is clamped at 0 from 5, yet index 0 still gets the full 10 back, to 168.
		pd.increaseCardWeight(8, -10);
		Assert.Equal(0, pd.cardWeight[8]);
		Assert.Equal(168, pd.cardWeight[0]);
		pd.cardWeight[0] = 50;
		// With index 0 set to 50 it is passed over, and index 1 pays instead, from 97 to 94.
		pd.increaseCardWeight(6, 3);
		Assert.Equal(50, pd.cardWeight[0]);
		Assert.Equal(94, pd.cardWeight[1]);
	}

	[Fact]
	public void EachModeSavesAndLoadsItsOwnRun()
	{
		PlayerData pd = Fresh(UIGameMain.eGameMode.normal, true);
		pd.money = 123;
		pd.inv.Add(3, 4);
		pd.save();
		// A hard-mode save is found only by hasHardModeData, not by hasSaveData.
		Assert.True(pd.hasHardModeData());
		Assert.False(pd.hasSaveData());
		PlayerData.createNewPlayer();
		PlayerData.instance.load();
		Assert.Equal(123, PlayerData.instance.money);
		Assert.Equal(4, PlayerData.instance.inv.getCount(3));
		Assert.Equal(pd.genius.list, PlayerData.instance.genius.list);
		Assert.Equal(pd.tradeSys.todayDealCardDc, PlayerData.instance.tradeSys.todayDealCardDc);

		GData.gameMode = UIGameMain.eGameMode.survive;
		pd.hp = 90;
		pd.save();
		PlayerData.createNewPlayer();
		PlayerData.instance.load();
		Assert.Equal(90, PlayerData.instance.hp);
		Assert.True(pd.hasSurviveSaveData());

		GData.gameMode = UIGameMain.eGameMode.trade;
		pd.save();
		// Saving in trade mode writes no normal save.
		Assert.False(pd.hasSaveData());
		GData.gameMode = UIGameMain.eGameMode.survive;
		// delData removes only the current mode's save, so the hard save is kept.
		pd.delData();
		Assert.False(pd.hasSurviveSaveData());
		Assert.True(pd.hasHardModeData());
		// Each save appends one history entry, and loadHistory reads back exactly that one entry.
		Assert.Equal(new List<string> { "0_1_0_0" }, PlayerData.historyList);
		PlayerData.loadHistory();
		Assert.Single(PlayerData.historyList);
	}

	[Fact]
	public void NewPlayerDropsTheOldRunsListeners()
	{
		PlayerData pd = Fresh();
		int heard = 0;
		pd.dispatcher.addListener(PlayerData.SICK, msg => heard++);
		PlayerData.createNewPlayer();
		pd.dispatcher.dispatch(new Message(PlayerData.SICK, pd, 1));
		// createNewPlayer drops the listeners on the old dispatcher, so an old run's handlers do
		// not fire.
		Assert.Equal(0, heard);
	}

	[Fact]
	public void GDataKeepsDailyBonusAndRecordsAcrossLaunches()
	{
		Fresh();
		int changes = 0;
		Action<Message> listener = msg => changes++;
		MsgCenter.instance.addListener("FATESAND_CHANGE", listener);
		GData.addMoney(2.5f);
		MsgCenter.instance.removeListener("FATESAND_CHANGE", listener);
		Assert.Equal(1, changes);
		Assert.Equal("2.5", GData.fixMoney);
		Assert.True(GData.dailyBonus());
		// The daily bonus can be claimed only once, and this still holds after the reload below.
		Assert.False(GData.dailyBonus());
		GData.updateMaxDay(30);
		GData.updateMaxDay(20);
		GData.gameMode = UIGameMain.eGameMode.survive;
		GData.updateMaxDay(50);
		GData.isHardMode = true;
		GData.tagGameWin();
		GData.init();
		GData.initMoney();
		Assert.False(GData.dailyBonus());
		// The record keeps the higher day for each mode: 30 stays over 20, and survive keeps its
		// own 50.
		Assert.Equal(30, GData.maxDays);
		Assert.Equal(50, GData.surviveModeMaxDay);
		Assert.Equal(2.5f, GData.money);
		Assert.True(GData.hasGameWin());
		Assert.True(GData.hasHardModeWin());
	}

	[Fact]
	public void FateGearLevelsCostFateSandUpToTheTop()
	{
		Fresh();
		FateGearData gear = FateGearData.fateData;
		GData.money = 9;
		Assert.False(gear.lvUpSSR());
		GData.money = 10;
		Assert.True(gear.lvUpSSR());
		// Raising the ssr level costs exactly 10. At 9 it fails.
		Assert.Equal(0f, GData.money);
		Assert.Equal(1, gear.ssr);
		GData.money = 1000;
		while (gear.lvUpEarn()) { }
		Assert.Equal(40, gear.earnMoney);
		// Raising the earn level to the top, an earnMoney of 40, costs 310 in all, and lvUpEarn
		// returns false from then on.
		Assert.Equal(1000 - 310, GData.money);
		// After init the levels read back from storage: an ssr level of 1 and an earn level of 5.
		GData.init();
		Assert.Equal(1, FateGearData.fateData.SSRLv);
		Assert.Equal(5, FateGearData.fateData.earnMoneyLv);
	}
}
