/*
 * Holds the current run's survival state (money, hp, water, mind, disease, card stock and trade
 * state) and applies its daily rules. A run starts from createInit or load, and both finish in
 * init, which sets the per-day cost and gain ranges from genius bonuses and game mode and shifts
 * draw weights. turnStart spends stock on automatic eating and cures, drawCard charges money for a
 * weighted random card, and turnEnd applies daily costs, sickness rolls, death checks and the
 * daily bonus. save and load pick one of three ES2 files by game mode, and delData removes it and
 * appends the run to a history list shared by all instances.
 */
using System;
using System.Collections.Generic;
using com.quanera.anim;
using com.quanera.lang;
using com.quanera.tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class PlayerData
{
	/// <summary>
	/// Message name dispatched by turnEnd when a healthy player falls sick; the message carries the
	/// new disease as an int.
	/// </summary>
	public const string SICK = "PlayerData_Sick";
	public enum eDisease
	{
		normal,fever,scurvy,infected
	}

	public enum eMindState
	{
		normal,depress,crazy
	}

	public int money;
	public int hp;
	public int days;
	public int water;
	public int mind;
	public int drawCount;
	public eDisease disease;
	public eMindState mindState;
	/// <summary>
	/// Each Vector2 here is a min and max pair passed to UnityEngine.Random.Range, with the result
	/// truncated to int; init fills all of them.
	/// </summary>
	Vector2 costHp;
    Vector2 costWater;
    Vector2 costMind;

    Vector2 eatHp;
    Vector2 eatWater;
    Vector2 eatMind;

	Vector2 regMind;
	//读取成就加成变量
	float perDisease;
	float perMindReduce;
	float perDiseaseDueToMind;
	float perCrazyDie;

	/// <summary>
	/// Multipliers on daily hp and water loss; checkDisease resets them from the current disease
	/// before each use, so the values set in init are overwritten.
	/// </summary>
	float perSickCostHp;
	float perSickCostWater;

	float perSickRollMind;

	//卡牌对应的权重
	public int[] cardWeight= new int[12]{168,97,65,48,32,5,29,29,5,5,5,12};
	/// <summary>
	/// Filled by getChance with one percent string per card.
	/// </summary>
	public string[] chanceAry = new string[12];
	public Inv inv;
	public GeniusDc genius;
	public TradeSystem tradeSys;
	public bool isDie;
	/// <summary>
	/// Set by die to one of the codes listed above it.
	/// </summary>
	public int dieReason;

	/// <summary>
	/// Static, so it is shared by all instances; it is reloaded each time a PlayerData is
	/// constructed and appended by writeHistory.
	/// </summary>
	public static List<string> historyList;

	ES2Writer writer;
	private MsgDispatcher _dispatcher;
	public MsgDispatcher dispatcher
	{
		get { return _dispatcher; }
	}

	private static PlayerData _instance;

	/// <summary>
	/// Running total credited on SSR draws; saved and loaded under the key tempRmoney.
	/// </summary>
	float _tempFatesand;

	public float tempFatesand
	{
		get { return _tempFatesand; }
		set { _tempFatesand = value; }
	}

	/// <summary>
	/// Pending actions that BroadcastEvent runs once and then discards; AddEvent ignores an action
	/// already queued.
	/// </summary>
	List<UnityAction> AdsEvent;

	public void AddEvent(UnityAction unityAction)
	{
		if (!AdsEvent.Contains(unityAction))
		{
			AdsEvent.Add(unityAction);
		}
	}

	/// <summary>
	/// Runs every queued action in insertion order and then empties the list, so an action must be
	/// added again to run again.
	/// </summary>
	public void BroadcastEvent()
	{
		foreach (UnityAction item in AdsEvent)
		{
			item();
		}
		AdsEvent.Clear();
	}

	public void DeleEvent()
    {

    }

	/// <summary>
	/// Created lazily on first access; the new object has no stats, inv or tradeSys until
	/// createInit or load runs.
	/// </summary>
	public static PlayerData instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new PlayerData();
			}
			return _instance;
		}
	}

	public PlayerData()
	{
		_dispatcher = new MsgDispatcher();
		AdsEvent = new List<UnityAction>();
		loadHistory();
	}

	/// <summary>
	/// Listeners on the old dispatcher are removed before the replacement is made, so they receive
	/// nothing about the new run.
	/// </summary>
	public static void createNewPlayer()
	{
		if(_instance != null)
		{
            _instance.dispatcher.removeAll();
			_instance = null;
		}
		_instance = new PlayerData();
	}

	

	/// <summary>
	/// Only normal mode (hard or not) and survive mode are written; any other mode returns before a
	/// writer exists. The keys here must match the ones read in load.
	/// </summary>
	public void save()
	{
		if(GData.gameMode == UIGameMain.eGameMode.normal)
		{
			if(GData.isHardMode)
			{
				writer = ES2Writer.Create("hardmode.txt");
			}
			else writer = ES2Writer.Create("playerData.txt");
		}
		else if(GData.gameMode == UIGameMain.eGameMode.survive)
		{
			writer = ES2Writer.Create("playerDataSurvive.txt");
		}
		else
		{
			return;
		}

		writer.Write<int>(money,"money");
		writer.Write<int>(hp,"hp");
		writer.Write<int>(days,"days");
		writer.Write<int>(water,"water");
		writer.Write<int>(mind,"mind");
		writer.Write<int>((int)disease,"disease");
		writer.Write<int>(drawCount,"drawcount");
		writer.Write<float>(_tempFatesand,"tempRmoney");

		Debug.Log(disease.ToString()+(int)disease);

		// The stock is written as the flat id and count list from Inv.saveData.
		writer.Write<string>(genius.list,"genius");

		writer.Write<int>(inv.saveData,"inv");

		writer.Write<int,string>(tradeSys.todayDealCardDc,"tradeSys_dealDc");
		writer.Write<int,float>(tradeSys.todayPriceDc,"tradeSys_priceDc");

		writer.Write<int,int>(tradeSys.todayTradeDc,"tradeSys_tradeDc");
		writer.Write<int,int>(tradeSys.cardToFoodDc,"tradeSys_foodMapDc");
		writer.Write<int,float>(tradeSys.tomorrowPriceDc,"tradeSys_tomorrow_priceDc");

		writer.Save();
		writer.Dispose();
	}

	/// <summary>
	/// These checks look only for the file, and use the same three names that save, load and
	/// delData use.
	/// </summary>
	public bool hasSaveData()
	{
		return ES2.Exists("playerData.txt");
	}

	public bool hasSurviveSaveData()
	{
		return ES2.Exists("playerDataSurvive.txt");
	}

	public bool hasHardModeData()
	{
		return ES2.Exists("hardmode.txt");
	}

	/// <summary>
	/// Does nothing when the current mode's file is absent, leaving all fields as they were. genius
	/// is restored first because init reads its bonuses.
	/// </summary>
	public void load()
	{
		ES2Reader reader = null;
		if(GData.gameMode == UIGameMain.eGameMode.survive)
		{
			if(ES2.Exists("playerDataSurvive.txt"))
			{
				reader = ES2Reader.Create("playerDataSurvive.txt");
			}
		}
		else 
		{
			if(GData.isHardMode)
			{
				if(ES2.Exists("hardmode.txt"))
				{
					reader = ES2Reader.Create("hardmode.txt");
				}
			}
			else if(ES2.Exists("playerData.txt"))
			{
				reader = ES2Reader.Create("playerData.txt");
			}
		}

		if(reader != null)
		{
			genius = new GeniusDc(reader.ReadList<string>("genius"));
			inv = new Inv(reader.ReadList<int>("inv"));
			//这个是当天的
			money = reader.Read<int>("money");
			hp = reader.Read<int>("hp");
			days = reader.Read<int>("days");
			water = reader.Read<int>("water");
			mind = reader.Read<int>("mind");
			drawCount = reader.Read<int>("drawcount");
			disease = (eDisease)reader.Read<int>("disease");
			_tempFatesand = reader.Read<float>("tempRmoney");
			//这里是交易的
			tradeSys = new TradeSystem(true);
			tradeSys.todayDealCardDc = reader.ReadDictionary<int,string>("tradeSys_dealDc");
			tradeSys.todayPriceDc = reader.ReadDictionary<int,float>("tradeSys_priceDc");

			tradeSys.todayTradeDc = reader.ReadDictionary<int,int>("tradeSys_tradeDc");
			tradeSys.cardToFoodDc = reader.ReadDictionary<int,int>("tradeSys_foodMapDc");
			tradeSys.tomorrowPriceDc = reader.ReadDictionary<int,float>("tradeSys_tomorrow_priceDc");

			// init recomputes ranges and chances from the loaded genius, and in survive mode it
			// forces hp and water to 49 and refreshes trade cards, so the saved hp and water are
			// read again below.
			init();
			if(GData.gameMode == UIGameMain.eGameMode.survive)
			{
				hp = reader.Read<int>("hp");
				water = reader.Read<int>("water");
			}
			reader.Dispose();

			// mindState is not saved, so it is rebuilt from the loaded mind.
			checkMind();
		}
	}

	public void delData()
	{
		// Only the save of the mode that was played is removed.
		if(GData.gameMode == UIGameMain.eGameMode.survive)
		{
			if(ES2.Exists("playerDataSurvive.txt"))
			{
				ES2.Delete("playerDataSurvive.txt");
			}
		}
		else if(GData.isHardMode)
		{
			if(ES2.Exists("hardmode.txt"))
			{
				ES2.Delete("hardmode.txt");
			}
		}
		else
		{
			if(ES2.Exists("playerData.txt"))
			{
				ES2.Delete("playerData.txt");
			}
		}
		// The run is recorded with the count of SSR cards still in stock at death.
		writeHistory(dieReason,days,drawCount,inv.getCount((int)ListMgr.eCardsIndex.SSR));

		GData.deadCount++;
		GData.updateMaxDay(days);
	}




	/// <summary>
	/// Keeps each finished run as "reason_days_draws_ssr", e.g. "1_40_300_2" for a hunger death.
	/// </summary>
	public static void writeHistory(int dieType,int days,int drawCount,int SSRCount)
	{
		historyList.Add(dieType + "_" + days + "_" + drawCount + "_" + SSRCount);
		ES2.Save<List<string>>(historyList, "history.txt");
	}

	/// <summary>
	/// An absent history file gives an empty list, so writeHistory has a list to append to once a
	/// PlayerData has been constructed.
	/// </summary>
	public static void loadHistory()
	{
		historyList = ES2.Exists("history.txt") ? ES2.Load<List<string>>("history.txt") : new List<string>();
	}

	/// <summary>
	/// Starting values for a fresh run; init then applies mode overrides, so trade mode ends with
	/// money 0, combo100 with 1000 and survive with hp and water at 49.
	/// </summary>
	public void createInit()
	{
		genius = new GeniusDc();
		money = 100;
		hp = 100;
		days = 1;
		water = 100;
		mind = 100;
		drawCount = 0;
		disease = eDisease.normal;
		inv = new Inv();
		tradeSys = new TradeSystem(false);
		init();
	}

	/// <summary>
	/// Cost ranges are set before the mode checks so that trade mode can zero all of them and
	/// combo100 can zero costMind.
	/// </summary>
	private void init()
	{
		// With a genius hpcost of 2, the daily hp loss range becomes 9 to 14.
		costHp = new Vector2(7 + genius.hpcost, 12 + genius.hpcost);
        costWater = new Vector2(8 + genius.watercost, 11 + genius.watercost);
        costMind = new Vector2(2, 5);
		
		if (GData.gameMode == UIGameMain.eGameMode.trade)
		{
			costHp = Vector2.zero;
			costWater = Vector2.zero;
			costMind = Vector2.zero;
            money = 0;
		}
		else if (GData.gameMode == UIGameMain.eGameMode.survive)
        {
            hp = 49;
            water = 49;
			tradeSys.refreshTradeCard();

		}
        else if(GData.gameMode == UIGameMain.eGameMode.combo100)
        {
            money = 1000;
            costMind = Vector2.zero;
        }

	
		
        regMind = new Vector2(8, 10);

		perDisease = 0.06f + genius.sickNum;
		perMindReduce = 0.4f + genius.mindChance;
		perDiseaseDueToMind = 0.1f;
		perCrazyDie = 0.2f;

		perSickCostHp = 1.5f;
		perSickCostWater = 1.5f;

		perSickRollMind = 0.1f;

		eatHp = new Vector2(5, 9);
		eatWater = new Vector2(6,10);
		eatMind = new Vector2(9,10);

		//权重相关
		isDie = false;
		// Each call raises one card's weight and lowers a common card's weight by the same amount;
		// cards 8 to 10 each get the medic bonus.
		increaseCardWeight(5,genius.ssrChance + FateGearData.fateData.ssr);
		increaseCardWeight(6,genius.foodChance + genius.surviveCardChance + FateGearData.fateData.food);
		increaseCardWeight(7,genius.waterChance + genius.surviveCardChance + FateGearData.fateData.water);
		increaseCardWeight(8,genius.medicChance + FateGearData.fateData.medic);
		increaseCardWeight(9,genius.medicChance + FateGearData.fateData.medic);
		increaseCardWeight(10,genius.medicChance + FateGearData.fateData.medic);
        increaseCardWeight(11,genius.medicChance + genius.surviveCardChance + FateGearData.fateData.medic);

		Debug.Log(FateGearData.fateData.toString());
	}

	/// <summary>
	/// Resets the three stats and any sickness, then saves at once so the revived state persists in
	/// the mode's file.
	/// </summary>
	public void resurrection(int addMoney)
	{
		hp = 100;
		water = 100;
		mind = 100;
		mindState = eMindState.normal;
		disease = eDisease.normal;
		isDie = false;
		money += addMoney;
		save();
	}

	/// <summary>
	/// Returns -1 without charging when money is below 10, and -2 when an SSR is drawn while crazy
	/// (the card is still added and the run ends with reason 3); otherwise it returns the drawn
	/// card id.
	/// </summary>
	public int drawCard()
	{
		if(money-10 < 0)
		{
			Debug.Log("没钱了!!!!");
			return -1;
		}
		money -= 10;
		// Refreshes perSickRollMind so that the mind-loss chance below matches the current
		// disease.
		checkDisease();
		int cardID = Utils.rollWeight(cardWeight);
		drawCount++;
		GData.drawCount++;
		if(cardID == (int)ListMgr.eCardsIndex.SSR)
		{
			GData.ssrCount++;
			// Each SSR credits a tenth of the fate earnMoney value both to this run's total and
			// through GData.addMoney.
			var fate = FateGearData.fateData.earnMoney/ 10f;
			_tempFatesand += fate;
			GData.addMoney(fate);

			if(mindState == eMindState.crazy)
			{
				inv.Add(cardID,1);
                die(3);
				return -2;
			}

			// An SSR restores 8 to 10 mind, capped at 100, unless the player is crazy.
			mind += (int)(UnityEngine.Random.Range(regMind.x,regMind.y));
			if (mind > 100)
			{
				mind = 100;
			}
		}
		else if(cardID < 5)//common card
		{
			// Common cards (ids below 5) may cost mind, and the chance doubles when hp or water is
			// under 50; a healthy player with no genius mindChance has a base of 0.4, which
			// becomes 0.8.
			if (water < 50 || hp < 50)
			{
				if (Utils.roll((perMindReduce + perSickRollMind) * 2))
				{
					mind -= (int)(UnityEngine.Random.Range(costMind.x, costMind.y));
					if (disease == eDisease.infected)
					{
						// Infection adds a second cost roll, halved after truncation, so a roll of
						// 2 to 5 costs 1 or 2 more.
						int sickcost = (int)(UnityEngine.Random.Range(costMind.x, costMind.y));
						sickcost /= 2;
						mind -= sickcost;
					}
				}
			}
			else if (Utils.roll(perMindReduce + perSickRollMind))
			{
				mind -= (int)(UnityEngine.Random.Range(costMind.x, costMind.y));
				if (disease == eDisease.infected)
				{
					int sickcost = (int)(UnityEngine.Random.Range(costMind.x, costMind.y));
					sickcost /= 2;
					mind -= sickcost;
				}
			}
			
			
			// Mind is floored at 0 here, and checkMind then turns anything below 30 into the crazy
			// state.
			if(mind < 0)
			{
				mind = 0;
			}
		}
		

		checkMind();
		if (cardID != -1)
			inv.Add(cardID,1);
        else
        {
			Debug.LogError("Just delete this game.");
        }
		return cardID;
	}

	//卖卡
	public void sellCard(int id,int num = 1)
	{
		// Money rises only if the cards were removed, by the trade system's current unit price
		// times num.
		if(inv.consume(id,num))
			money += tradeSys.getPrice(id) * num;
	}

	public bool tradeCard(int aID,int bID,int aNum)
	{
		// aNum cards of aID are exchanged for one bID card, and the log line runs only on success.
		if(inv.tradeCard(aID,bID,aNum))
		{
			Debug.Log("换掉一张"+CardData.getInfo(bID,true)+"卡");
			return true;
		}
		return false;
	}

	private void checkMind()
	{
		// Below 30 is crazy, 30 to 59 is depressed, and 60 or more is normal.
		if(mind >= 30 && mind < 60)
		{
			mindState = eMindState.depress;
		}
		else if(mind < 30)
		{
			mindState = eMindState.crazy;
		}
		else{
			mindState = eMindState.normal;
		}
	}
	//计算生病是水和食物减少的倍率
	private void checkDisease()
	{
		// Fever scales water loss by 1.5, scurvy scales hp loss by 1.5, and infection scales both
		// by 1.2 and raises the extra mind-loss chance to 0.4; a healthy player gets 1 and 0.
		if(disease == eDisease.fever)
		{
			perSickCostWater = 1.5f;
			perSickCostHp = 1f;
			perSickRollMind = 0.1f;
		}
		else if(disease == eDisease.scurvy)
		{
			perSickCostWater = 1.0f;
			perSickCostHp = 1.5f;
			perSickRollMind = 0.1f;
		}
		else if(disease == eDisease.infected)
		{
			perSickCostWater = 1.2f;
			perSickCostHp = 1.2f;
			perSickRollMind = 0.4f;
		}
		else
		{
			perSickCostWater = 1.0f;
			perSickCostHp = 1f;
			perSickRollMind = 0f;
		}
	}

	/// <summary>
	/// Returns -1 if the player died this turn and otherwise the daily money bonus. Deaths are
	/// checked in a fixed order, so starving is reported before thirst when both reach zero on the
	/// same day.
	/// </summary>
	public int  turnEnd()
	{

		checkDisease();

		// For example, with costHp of 7 to 12 and scurvy's 1.5 multiplier, a roll of 10 costs 15
		// hp.
		hp -= (int)(UnityEngine.Random.Range(costHp.x, costHp.y) * perSickCostHp);
		days++;
		water -= (int)(UnityEngine.Random.Range(costWater.x,costWater.y) * perSickCostWater);
		//恢复理智

			if(disease == eDisease.normal)
			{
				// A healthy player regains 8 to 10 mind, capped at 100; any sickness drains the
				// same amount instead, floored at 0.
				mind += (int)(UnityEngine.Random.Range(regMind.x,regMind.y));
				if (mind > 100)
				{
					mind = 100;
				}
			}
			
			else
			{
				mind -= (int)(UnityEngine.Random.Range(regMind.x,regMind.y));
				if(mind < 0)
				{
					mind = 0;
				}
			}


		
		// mindState must be current before the sickness roll, which is more likely when depressed
		// or crazy: 0.16 instead of 0.06 with no genius sickNum.
		checkMind();
		if (disease == eDisease.normal)
		{
			//如果理智低，就更容易生病
			if (mindState == eMindState.depress|| mindState == eMindState.crazy)
			{
				if(Utils.roll(perDisease + perDiseaseDueToMind) && GData.gameMode != UIGameMain.eGameMode.trade)
				{
					// Random.Range with int bounds excludes 4, so this picks fever, scurvy or
					// infected, never normal.
					disease = (eDisease)UnityEngine.Random.Range(1,4);
					dispatcher.dispatch(new Message(SICK,this,(int)disease));
				}
			}
			else if(Utils.roll(perDisease) && GData.gameMode != UIGameMain.eGameMode.trade)
			{
				disease = (eDisease)UnityEngine.Random.Range(1,4);
				dispatcher.dispatch(new Message(SICK,this,(int)disease));
			}
		}
			
		if (hp <= 0)
		{
			die(1);
			return -1;
		}
		if (water <= 0)
        {
			die(2);
			return -1;
		}
		if (mindState == eMindState.crazy)
		{
			if (Utils.roll(perCrazyDie))
			{
                die(0);
				return -1;
            }
		}
        if (GData.gameMode != UIGameMain.eGameMode.survive)
        {
            // days was already incremented above, so this fires at the end of the day numbered
            // limitDay.
            if (instance.days - 1 == GData.limitDay)
            {
                die(4);
                return -1;
            }
        }
        

		//交易模式刷新交易卡
        if (GData.gameMode == UIGameMain.eGameMode.normal || GData.gameMode == UIGameMain.eGameMode.trade)
        {
            tradeSys.refresh();
        }
        else if(GData.gameMode == UIGameMain.eGameMode.survive)
        {
            tradeSys.refreshTradeCard();
        }
        

        // Reached only when the player survived the turn.
        return dailyBonus();
	}

	public void turnStart()
	{
		// Up to two food cards (id 6) and then two water cards (id 7) are eaten while the stat is
		// under 90, each adding a roll from the cost range raised by one.
		if(hp < 90 && inv.consume(6,1))
		{
			hp += (int)UnityEngine.Random.Range(costHp.x + 1, costHp.y) ;
		}

		if (hp < 90 && inv.consume(6, 1))
        {
            hp += (int)UnityEngine.Random.Range(costHp.x + 1, costHp.y);
        }

		if(water < 90 && inv.consume(7,1))
		{
			water += (int)UnityEngine.Random.Range(costWater.x + 1,costWater.y);
		}

		if (water < 90 && inv.consume(7, 1))
        {
            water += (int)UnityEngine.Random.Range(costWater.x + 1, costWater.y);
        }

		//治疗
		eatMindMedic();

		// Each sickness is cured only by its own card: fever by 9, scurvy by 8 and infection by
		// 10.
		if(disease == eDisease.fever)
		{
			if(inv.consume(9))
			{
				Debug.Log("治疗发烧");
				disease = eDisease.normal;
                
            }
		}
		else if(disease == eDisease.scurvy)
		{
			if(inv.consume(8))
			{
				Debug.Log("治疗坏血病");
				disease = eDisease.normal;
                
            }
		}
		else if(disease == eDisease.infected)
		{
			if(inv.consume(10))
			{
				Debug.Log("治疗感染");
                disease = eDisease.normal;
                
            }
		}
	}

	//吃Hp药
	public bool eatFood()
	{
        // Manual eating restores 5 to 9 hp, capped at 100, and reports whether a food card was
        // available.
        if (inv.consume(6, 1))
        {
            hp += (int)UnityEngine.Random.Range(eatHp.x, eatHp.y);

            if (hp > 100)
            {
                hp = 100;
            }

            return true;
        }
        return false;
	}

	public bool drinkWater()
	{
        // Restores 6 to 10 water, capped at 100, when a water card is available.
        if (inv.consume(7, 1))
        {
            water += (int)UnityEngine.Random.Range(eatWater.x, eatWater.y);

            if (water > 100)
            {
                water = 100;
            }
            return true;
        }
        return false;
	}

	public bool calmDown()
	{
        // Card 11 gives 9 mind (10 only at the range's exact top), capped at 100, and mindState is
        // refreshed at once.
        if (inv.consume(11, 1))
        {
            mind += (int)UnityEngine.Random.Range(eatMind.x, eatMind.y);

            if (mind > 100)
            {
                mind = 100;
            }
            checkMind();
            return true;
		}
        return false;
	}

	/// <summary>
	/// Returns the card id used for a cure, its negative when that card is missing, and 0 when the
	/// player is healthy.
	/// </summary>
	public int treatment()
    {

        if (disease != eDisease.normal)
        {
            if (disease == eDisease.fever)
            {
                if (inv.consume(9))
                {
                    Debug.Log("治疗发烧");
                    disease = eDisease.normal;
                    return 9;

                }
                else
                {
                    return -9;
                }
                

            }
            else if (disease == eDisease.scurvy)
            {
                if (inv.consume(8))
                {
                    Debug.Log("治疗坏血病");
                    disease = eDisease.normal;
                    return 8;
                }
                else
                {
                    return -8;
                }
                
            }
            else if (disease == eDisease.infected)
            {
                if (inv.consume(10))
                {
                    Debug.Log("治疗感染");
                    disease = eDisease.normal;
                    return 10;

                }
                else
                {
                    return -10;
                }
                
            }
        }else return 0;
        return 0;
    }

    public void eatMindMedic()
	{
		
		// Automatic version used by turnStart: one card 11 when mind is under 90, adding 9 to 10.
		if (mind < 90 && inv.consume(11, 1))
		{
			mind += (int)UnityEngine.Random.Range(regMind.x + 1, regMind.y);
		}


   }

	//0 发狂
	//1 饿死
	//2 渴死
	//3 神经太脆
	//4 行刑
	
	public void die(int reason)
	{
		// Only records the reason and sets isDie; the callers in this class then return their own
		// failure codes.
		dieReason = reason;

		if (reason == 0)
		{
			Debug.LogError("发狂而死:" +days);
		}
		else if(reason == 1)
		{
			Debug.LogError("饿死:" +days);
		}
		else if(reason == 2)
		{
			Debug.LogError("渴死:" +days);
		}
		else if (reason == 3)
		{
			Debug.LogError("情绪起伏太大:" + days);
		}
        else if (reason == 4)
        {
            Debug.LogError("行刑日:" + days);
        }
        isDie = true;	
	}

    public int dailyBonus()
    {
        if (GData.gameMode == UIGameMain.eGameMode.trade || GData.gameMode == UIGameMain.eGameMode.combo100)
            return 0;
        // The int Range excludes 112, so the base is 72 to 111, plus the genius moneyBonus; trade
        // and combo100 get nothing.
        var value = UnityEngine.Random.Range(72, 112) + genius.moneyBonus;
        
        money += value;
        return value;
    }



	/// <summary>
	/// With the starting weights summing to 500, card 0 shows 168 / 500 * 100 = 33.60%.
	/// </summary>
	public void getChance()
	{
		int total = 0;
		for (int i = 0; i < cardWeight.Length; i++)
		{
			total+=cardWeight[i];
		}
		string s = string.Empty;
		for (int i = 0; i < cardWeight.Length; i++)
		{
			string s1 = CardData.getInfo(i,true) + ": ";

			string s2 = ((float)cardWeight[i] / total* 100).ToString("F2") + "%";
			s1 += s2;
			s+= s1 + "\n";
			chanceAry[i]  = s2;
		}

		Debug.Log(s);

	}

	/// <summary>
	/// Adds value to one card, floors it at 0, then takes the same value from the first of cards 0
	/// to 4 whose weight exceeds its threshold, so the total stays the same. Example: value 3 on
	/// card 5 turns 5 into 8 and card 0's 168 into 165.
	/// </summary>
	public void increaseCardWeight(int cardID,int value)
	{
		cardWeight[cardID]+= value;

		if(cardWeight[cardID] < 0)
		{
			cardWeight[cardID] = 0;
		}

		if(cardWeight[0] > 55.44f)
		{
			cardWeight[0] -= value;
		}
		else if(cardWeight[1] > 32.01f)
		{
			cardWeight[1] -= value;

		}
		else if(cardWeight[2] > 21.45f)
		{
			cardWeight[2] -= value;

		}
		else if(cardWeight[3] > 15.84f)
		{
			cardWeight[3] -= value;

		}
		else if(cardWeight[4] > 10.56f)
		{
			cardWeight[4] -= value;

		}
	}

	public void toString()
	{
		// Logs the stats line by line, with a non-normal disease shown in red.
		Debug.Log("hp:"+hp);
		Debug.Log("water:"+water);
		Debug.Log("mind:"+mind);

		if(disease != eDisease.normal)
		{
			Debug.Log("<color=#cc0000>disease:"+disease.ToString() +"</color>");
		}
		else
		{
			Debug.Log("disease:"+disease.ToString());
		}

		Debug.Log("days:"+days +" -->money:"+money);
		Debug.Log("==============");
		inv.toString();
	}


    public void SaveTime(float time, TimeType timeType)
    {
        // The time goes under TIME and its type under TIMETYPE in PlayerPrefs.
        PlayerPrefs.SetFloat(m_Time, time);
        SaveLocalTimeType(timeType);

    }
    /// <summary>
    /// PlayerPrefs keys shared by the time methods in this class.
    /// </summary>
    string m_Time = "TIME";
    string m_LocalTime = "LOCALTIME";
    string m_TimeType = "TIMETYPE";
    public float GetTimeData()
    {
        // The first read stores and returns 120 when nothing was saved.
        if (!PlayerPrefs.HasKey(m_Time))
        {
            PlayerPrefs.SetFloat(m_Time, 120.0f);
        }
        return PlayerPrefs.GetFloat(m_Time);
    }
    public void AddGiftReward(int index, int count = 1)
    {
        // An index of -1 means no card is given.
        if (index != -1)
        {
            inv.Add(index, count);
        }
    }
    public void SaveLocalTime()
    {
        // Kept as text, since a float cannot hold a file time exactly.
        PlayerPrefs.SetString(m_LocalTime, System.DateTime.Now.ToFileTime().ToString());
    }
    public long GetSaveLocalTime()
    {
        // Returns 0 when SaveLocalTime has never run, and otherwise the file time written there.
        return long.Parse(PlayerPrefs.GetString(m_LocalTime, "0"));
    }
    public void SaveLocalTimeType(TimeType timeType)
    {
        PlayerPrefs.SetInt(m_TimeType, (int)timeType);
    }
    public TimeType GetSaveTimeType()
    {
        // Defaults to TimeType.alr and writes that default on the first read.
        if (!PlayerPrefs.HasKey(m_TimeType))
        {
            PlayerPrefs.SetInt(m_TimeType, (int)TimeType.alr);
        }
        return (TimeType)PlayerPrefs.GetInt(m_TimeType);
    }
}
