/*
 * Runs the main play screen. It reads the shared PlayerData into bars, texts and inventory rows,
 * and turns button presses into PlayerData calls: drawing, eating, drinking, calming, treatment,
 * trading, selling and ending the day. The I_UIPanel initData must run before any other method
 * here, because it sets pd and gMode, sets which action buttons are enabled for the mode, and
 * subscribes tipDisease to sickness events. Those events wait in msgDc until nextDayEvent turns
 * them into an alert. OnEnable and OnDisable run a separate gift-box countdown held in a TimeR,
 * with OnBtnGiftbag and GetGiftBag granting the random reward.
 */
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGameMain : MonoBehaviour, I_UIPanel
{
 
    /// <summary>
    /// Compared with GData.gameMode; each mode gets its own set of enabled action buttons and its
    /// own mode tip in initData.
    /// </summary>
    public enum eGameMode
    {
        normal,
        trade,
        survive,
        combo100,
    }
   

    /// <summary>
    /// Set only in initData, copied from GData.gameMode; until then it holds normal, the enum's
    /// default value.
    /// </summary>
    private eGameMode gMode;
    public Slider hpBar;
    public Slider waterBar;
    public Slider mindBar;
    public Text moneyTxt;
    public Text daysTxt;
    public Text healtTxt;
    public Text[] geniusTxtAry;
    public Text invTxt;
    public Transform invObj;
    public Animator animator;
    public Animator comicMovie;
    /// <summary>
    /// Assigned PlayerData.instance in initData. close checks it for null because close can run
    /// before any initData.
    /// </summary>
    public PlayerData pd;
    public GameObject tipsObj;
    public Text tipsTxt;
    public GameObject tipsSSRObj;

    public GameObject alertPrb;
    public Transform alertLayer;


    public GameObject storeObj;
    /// <summary>
    /// Trade-store slots, filled in the order of todayDealCardDc. refreshStore writes each slot's
    /// price into its name as "id_count", and later redraws read it back from there.
    /// </summary>
    public GameObject[] cardObjs;
    /// <summary>
    /// Sell-store slots. The handlers treat indices 0 to 5 as card ids 6 to 11.
    /// </summary>
    public GameObject[] cardSellObjs;

    public Text mindStateTxt;
    public GameObject bussinessBtn;


  
    public GameObject actDraw;
    public GameObject actEat;
    public GameObject actDrink;
    public GameObject actMedic;
    public GameObject actCalm;
    public GameObject actTrade;
    public GameObject actNextDay;

    public ParticleSystem newRecordPt; //新纪录提示

    public Text modeTip;

    public GameObject gameTip;


    /// <summary>
    /// Pending events by name. Filled by tipDisease, read and removed by nextDayEvent, and cleared
    /// on each initData.
    /// </summary>
    public Dictionary<string, Message> msgDc = new Dictionary<string, Message>();
    

    void Start()
    {
        // On a fresh install in normal mode, shows the genius tip once when the component starts.
        if (gMode==eGameMode.normal && GData.newUser)
        {
            alert(LocalizationManager.GetTermTranslation("tip_genius"));
        }
    }

    void I_UIPanel.open()
    {
        this.gameObject.SetActive(true);
        newRecordPt.gameObject.SetActive(false);
    }
    void I_UIPanel.close()
    {
        newRecordPt.gameObject.SetActive(false);
        // Walks every alert child by index; Destroy only takes effect at frame end, keeping the
        // indices stable during the loop.
        for (int i = 0, max = alertLayer.childCount; i < max; i++)
        {
            Destroy(alertLayer.GetChild(i).gameObject);
        }
        tipsSSRObj.SetActive(false);
        this.gameObject.SetActive(false);
        if (pd != null)
        {
            // Undoes the addListener in initData so that a closed panel stops recording sickness
            // events.
            pd.dispatcher.removeListener(PlayerData.SICK, tipDisease);
        }
    }
    void I_UIPanel.initData()
    {
        
        this.gMode = GData.gameMode;
        // pd must be set here, before the listener and every call below that reads player data.
        pd = PlayerData.instance;
    
        pd.dispatcher.addListener(PlayerData.SICK, tipDisease);

        pd.getChance();
        initGenius();
        updatePlayerState();
        refreshStore();
        storeObj.SetActive(false);
        bussinessBtn.SetActive(pd.genius.isBussinessMan);
        // Drops sickness messages left from an earlier run so that none shows on the first new
        // day.
        msgDc.Clear();
        // Trade mode allows only trading and ending the day. The other branches enable only
        // drawing in combo100, and all buttons in survive and normal.
        if (gMode== eGameMode.trade)
        {
            actDraw.GetComponent<Button>().interactable = false;
            actEat.GetComponent<Button>().interactable = false;
            actDrink.GetComponent<Button>().interactable = false;
            actMedic.GetComponent<Button>().interactable = false;
            actCalm.GetComponent<Button>().interactable = false;
            actTrade.GetComponent<Button>().interactable = true;
            actNextDay.GetComponent<Button>().interactable = true;

            modeTip.gameObject.SetActive(true);
            gameTip.gameObject.SetActive(false);
            modeTip.text = LocalizationManager.GetTermTranslation("trademode");
        }else if(gMode== eGameMode.combo100)
        {
            actDraw.GetComponent<Button>().interactable = true;
            actEat.GetComponent<Button>().interactable = false;
            actDrink.GetComponent<Button>().interactable = false;
            actMedic.GetComponent<Button>().interactable = false;
            actCalm.GetComponent<Button>().interactable = false;
            actTrade.GetComponent<Button>().interactable = false;
            actNextDay.GetComponent<Button>().interactable = false;

            modeTip.gameObject.SetActive(true);
            gameTip.gameObject.SetActive(false);
            modeTip.text = LocalizationManager.GetTermTranslation("100combo");
        }
        else if (gMode == eGameMode.survive)
        {
            actDraw.GetComponent<Button>().interactable = true;
            actEat.GetComponent<Button>().interactable = true;
            actDrink.GetComponent<Button>().interactable = true;
            actMedic.GetComponent<Button>().interactable = true;
            actCalm.GetComponent<Button>().interactable = true;
            actTrade.GetComponent<Button>().interactable = true;
            actNextDay.GetComponent<Button>().interactable = true;

            modeTip.gameObject.SetActive(true);
            gameTip.gameObject.SetActive(false);
            modeTip.text = LocalizationManager.GetTermTranslation("survivemode");
        }
        else
        {
            modeTip.gameObject.SetActive(false);
            gameTip.gameObject.SetActive(true);
            actDraw.GetComponent<Button>().interactable = true;
            actEat.GetComponent<Button>().interactable = true;
            actDrink.GetComponent<Button>().interactable = true;
            actMedic.GetComponent<Button>().interactable = true;
            actCalm.GetComponent<Button>().interactable = true;
            actTrade.GetComponent<Button>().interactable = true;
            actNextDay.GetComponent<Button>().interactable = true;
        }

        if (gMode==eGameMode.combo100)
        {
            // Invoke calls by method name, so tipSsrChance and tradeModeTip must keep these exact
            // names. Both fire one second after setup.
            Invoke("tipSsrChance", 1f);
        }
        else if(gMode==eGameMode.trade)
        {
            Invoke("tradeModeTip", 1f);
        }
    }
    
    GameObject I_UIPanel.content
    {
        get
        {
            return this.gameObject;
        }
    }

    void tipSsrChance()
    {
        // Appends the raw value at index 5 of the player's chance array to the localized text.
        alert(LocalizationManager.GetTermTranslation("ssrchance2") + pd.chanceAry[5]);
    }
   
    void tradeModeTip()
    {
        alert(LocalizationManager.GetTermTranslation("tip_trademode"));
    }
    public void initGenius()
    {
        // Expects genius.list to have at least as many entries as geniusTxtAry. Each text object's
        // name is set to the raw genius key, which showGeniusDes reads back.
        for (int i = 0; i < geniusTxtAry.Length; i++)
        {
            geniusTxtAry[i].gameObject.name = pd.genius.list[i];
            geniusTxtAry[i].text = LocalizationManager.GetTermTranslation("g_" + pd.genius.list[i]);
        }
    }

    public void updatePlayerState()
    { 
        // Starts a half-second slider tween only when the value changed, so refreshing with no
        // change animates nothing.
        if (hpBar.value != pd.hp)
        {
            hpBar.DOValue(pd.hp, 0.5f);
        }
        if (waterBar.value != pd.water)
        {
            waterBar.DOValue(pd.water,  0.5f);
        }
        if (mindBar.value != pd.mind)
        {
            mindBar.DOValue(pd.mind,  0.5f);
        }
        daysTxt.text = pd.days + "";
        moneyTxt.text = pd.money + "";
        // While sick, the music plays at half pitch and the health text is red. When healthy, both
        // go back to normal.
        if (pd.disease != PlayerData.eDisease.normal)
        {
            SoundMgr.instance.bgm.pitch = 0.5f;
            healtTxt.text = "<color=#ff0000>" + LocalizationManager.GetTermTranslation(pd.disease.ToString()) + "</color>";
        }
        else
        {
            SoundMgr.instance.bgm.pitch = 1f;
            healtTxt.text = LocalizationManager.GetTermTranslation(pd.disease.ToString());
        }
        // Inventory rows t0 to t11 match card ids 0 to 11. Each row shows the card's name and the
        // count held, for example "… x3".
        for (int i = 0; i < 12; i++)
        {
            invObj.Find("t" + i).GetComponent<Text>().text = CardData.getInfo(i, true) + " x" + pd.inv.getCount(i);
        }
        mindStateTxt.text = LocalizationManager.GetTermTranslation(pd.mindState.ToString());
    }

    /// <summary>
    /// pd.drawCard returns the drawn card id when it is 0 or more, -1 when no draw happens, and -2
    /// when the player dies after the SSR tip. Only the first two results reach updatePlayerState.
    /// </summary>
    public void drawCard()
    {
        // With the config flag set, no card is drawn and the death check runs after three seconds.
        if (GameConfig.ins.drawDie)
        {
            Invoke("delayToDie", 3f);
            return;
        }
        int cid = pd.drawCard();
        if (cid >= 0)
        {
            // The first matching case picks the comic: crazy, then hp below 30, then water below
            // 30. For example, hp 20 with water 10 plays comicDrawHpLow.
            if (pd.mindState== PlayerData.eMindState.crazy)
            {
                comicMovie.CrossFade("comicDrawCrazy", 0);
            }else if (pd.hp<30)
            {
                comicMovie.CrossFade("comicDrawHpLow", 0);
            }else if (pd.water<30)
            {
                comicMovie.CrossFade("comicDrawWaterLow", 0);
            }
            else
            {
                comicMovie.CrossFade("comicDraw", 0);
            }
            if (cid == (int)ListMgr.eCardsIndex.SSR)
            {
                tipsSSRObj.SetActive(true);
                // Shows the fate reward divided by ten as a float, so an earnMoney of 35 shows
                // "+3.5".
                tipsSSRObj.transform.Find("SSRTip/fatesand/num").GetComponent<Text>().text = "+"+ FateGearData.fateData.earnMoney / 10f;
                // From() makes the popup grow from half scale to its set scale over 0.3 seconds.
                tipsSSRObj.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.3f).From().SetEase(Ease.OutBack);
                // After three seconds, delayHideSSRTips hides the popup and may trigger a win.
                Invoke("delayHideSSRTips", 3f);
                tipsObj.SetActive(false);
                SoundMgr.instance.playEft("sfx/ssr", false);
            }
            else
            {
                tipsSSRObj.SetActive(false);
                if (pd.genius.isGambler)
                {
                    // Gamblers also see the chance value for the drawn id. Ids above 5 switch the
                    // tip to its bgfood background.
                    showTip(ScriptLocalization.Get("get") + CardData.getInfo(cid, true) + "\n(" + (pd.chanceAry[cid] ) + ")", 1f, (cid > 5));
                }
                else
                {
                    showTip(ScriptLocalization.Get("get") + CardData.getInfo(cid, true), 1f, (cid > 5));
                }               
                SoundMgr.instance.playEft("sfx/drawcard", false);               
            }
        }
        else if (cid == -1)
        {
            if (this.gMode==eGameMode.combo100)
            {
                // In combo100, a -1 ends the run. The SSR count is compared with the stored best
                // and reported if it is higher, and pressing OK on the result alert returns to the
                // title panel.
                int ssrCount = pd.inv.getCount((int)ListMgr.eCardsIndex.SSR);
                if (ssrCount > GData.combo100ModeMaxCount)
                {
                    GData.combo100ModeMaxCount = ssrCount;
                    AchievementMgr.instance.reportScore("com.quanera.drawcardlife.combo100", GData.combo100ModeMaxCount);
                    UIMgr.instance.gameMain.newRecordPt.gameObject.SetActive(true);
                }
                // The localized term, the count and "%" together form the format string, with
                // money filling the {0} placeholder. A count of 37 puts "37%" after the term text.
                alert(string.Format(LocalizationManager.GetTermTranslation("comboresult") + ssrCount + "%", PlayerData.instance.money),()=> {
                  
                    UIMgr.instance.showPanel("titlePanel");
                });
            }
            else
            {
                alert(LocalizationManager.GetTermTranslation("tip_nomoney"));
                SoundMgr.instance.playEft("sfx/btn", false);
            }
        } else if (cid== -2)
        {
            tipsSSRObj.SetActive(true);
            tipsSSRObj.transform.DOScale(new Vector3(0.5f, 0.5f, 1), 0.3f).From().SetEase(Ease.OutBack);
            // Returns early, so the bars are not refreshed before delayToDie changes the screen.
            Invoke("delayToDie", 3f);
            return;
        }
        updatePlayerState();
    }

    void delayToDie()
    {
        // In normal mode, 100 or more SSR cards count as a win, and anything else ends the game.
        // Both paths delete the saved data.
        if (pd.inv.getCount((int)ListMgr.eCardsIndex.SSR)>=100 && GData.gameMode== eGameMode.normal)
        {
            gameWin();
            PlayerData.instance.delData();
        }
        else
        {
            UIMgr.instance.showPanel("gameOverPanel");
            PlayerData.instance.delData();
        }
    }
   
    public void nextDay()
    {
        // The FadeInOut clip calls nextDayEvent. The music dips to half volume here and
        // nextDayEvent brings it back to 0.8.
        animator.CrossFade("FadeInOut", 0);
        SoundMgr.instance.bgm.DOFade(0.5f, 0.5f);
        SoundMgr.instance.playEft("sfx/btn", false);
    }

    /// <summary>
    /// Called by the FadeInOut clip: ends the day, then starts the next one with its money, its
    /// deals and any illness that began.
    /// </summary>
    void nextDayEvent()
    {
        // turnEnd returns -1 when the player dies, and otherwise the daily money bonus, where 0
        // means none.
        int bonus = pd.turnEnd();
        if (bonus == -1)
        {
            delayToDie();
            return;
        }
        pd.turnStart();
        // The deals are rebuilt after turnStart so the store shows the new day's offers.
        refreshStore();
        updatePlayerState();
        SoundMgr.instance.bgm.DOFade(0.8f, 0.5f);
        // Keeps the best money reached in trade mode.
        if (gMode == eGameMode.trade && pd.money > GData.tradeModeMaxMoney)
        {
            GData.tradeModeMaxMoney = pd.money;
        }
        if (bonus > 0)
        {
            showTip(string.Format(LocalizationManager.GetTermTranslation("tip_dailymoney"), bonus));
        }
        // A sickness that started during turnEnd or turnStart reached tipDisease, and it is
        // announced here after the day changes.
        if (msgDc.ContainsKey(PlayerData.SICK))
        {
            alert(string.Format(LocalizationManager.GetTermTranslation("tip_sick"), LocalizationManager.GetTermTranslation(pd.disease.ToString())));
            msgDc.Remove(PlayerData.SICK);
        }
    }

    public void eatFood()
    {
        // When pd.eatFood fails, the player is offered a rewarded ad for card 6, and eating is
        // tried again after the reward.
        if (pd.eatFood())
        {
            comicMovie.CrossFade("comicEat", 0);
            updatePlayerState();
            SoundMgr.instance.playSingleEft("sfx/eat1", "default");
        }
        else
        {
            SoundMgr.instance.playEft("sfx/btn", false);
            // Runs after the reward card is added; it repeats the normal success path only if
            // eating now succeeds.
            AskAdReward(6, () => {
                if (pd.eatFood())
                {
                    comicMovie.CrossFade("comicEat", 0);
                    updatePlayerState();
                    SoundMgr.instance.playSingleEft("sfx/eat1", "default");
                }
            });
        }       
    }

    public void drinkWater()
    {                 
        if (pd.drinkWater())
        {
            comicMovie.CrossFade("comicDrink", 0);
            updatePlayerState();
            SoundMgr.instance.playSingleEft("sfx/drink1", "default");
        }
        else
        {
            SoundMgr.instance.playEft("sfx/btn", false);
            // Same pattern as eatFood, using card 7 as the ad reward.
            AskAdReward(7, () => {
                if (pd.drinkWater())
                {
                    comicMovie.CrossFade("comicDrink", 0);
                    updatePlayerState();
                    SoundMgr.instance.playSingleEft("sfx/drink1", "default");
                }
            });
        }       
    }

    public void calmDown()
    {
        SoundMgr.instance.playEft("sfx/btn", false);
        if (pd.calmDown())
        {
            comicMovie.CrossFade("comicCalmDown", 0);
            updatePlayerState();
        }
        else
        {
            // Same pattern, using card 11 as the ad reward.
            AskAdReward(11, () => {
                if (pd.calmDown())
                {
                    comicMovie.CrossFade("comicCalmDown", 0);
                    updatePlayerState();
                }
            });
        }        
    }

    public void treatment()
    {
        SoundMgr.instance.playEft("sfx/btn", false);
        // A negative result means a medicine card is missing, and its id is the absolute value. 0
        // means not sick and a positive value means cured. For example, -8 offers card 8 by ad,
        // and the alert names card 8.
        int result = pd.treatment();
        if (result < 0)
        {
            AskAdReward(-result, () => {
                //获取成功
                if (pd.treatment() > 0)
                {
                    alert(LocalizationManager.GetTermTranslation("tip_fixSick"), () =>
                    {
                        comicMovie.CrossFade("comicTreament", 0);
                    });
                }
            });
            // This alert is created at once, next to the pending ad prompt, without waiting for
            // the player's choice.
            alert(string.Format(LocalizationManager.GetTermTranslation("tip_nomedic"), CardData.getInfo(Mathf.Abs(result))));
        }
        else
        {
            if (result == 0)
            {
                alert(LocalizationManager.GetTermTranslation("tip_nosick"));
            }
            else
            {
                // Restores the normal music pitch that sickness had halved.
                SoundMgr.instance.bgm.pitch = 1f; 
                alert(LocalizationManager.GetTermTranslation("tip_fixSick"),()=> {
                    comicMovie.CrossFade("comicTreament", 0);
                });       
                updatePlayerState();
            }          
        }       
    }

    public void AskAdReward(int index,UnityEngine.Events.UnityAction action)
    {
        // The prompt offers one card of the given id. Its second button plays a rewarded video,
        // and on completion one card is added, the caller's action runs and the screen is
        // refreshed.
        string msg = $"<size=20>{ScriptLocalization.Get("get")}{GiftName(index)}\n{ScriptLocalization.Get("card_zero")}</size>";
            UiShareClass._instance.SetUIHintData(msg, null, ()=> {
            RaldabexAD.ins.showRewardedVideo(()=> {
                PlayerData.instance.AddGiftReward(index, 1);
                action.Invoke();
                updatePlayerState();
            });
        },ScriptLocalization.Get("cancel"), ScriptLocalization.Get("button_Chance"));
    }
    public void refreshStore()
    {
        int i = 0;
        // Each deal maps the store card's id to a price string "id_count". A failed trade is
        // reported as not having enough of the price card. For example, key 7 with "3_2" offers
        // card 7 for two of card 3.
        foreach (int key in pd.tradeSys.todayDealCardDc.Keys)
        {
            cardObjs[i].transform.Find("card1").GetComponent<Text>().text = "<color=#FBE637FF>" + CardData.getInfo(key, false) + "</color>";
            string[] ary = pd.tradeSys.todayDealCardDc[key].Split('_');
            int aCardID = int.Parse(ary[0]);
            int aCardNum = int.Parse(ary[1]);

            int tradeCard = key;
            string str = CardData.getInfo(aCardID, true) + " x" + ary[1];
            cardObjs[i].name = aCardID + "_" + ary[1];
            // A tradeCardNum above 1 colors the price red and one below 1 colors it green; exactly
            // 1 leaves it uncolored.
            if (pd.genius.tradeCardNum>1)
            {
                str = "<color=#760c0c>" + str + "</color>";
            }else if (pd.genius.tradeCardNum < 1)
            {
                str = "<color=#007f00>" + str + "</color>";
            }
            cardObjs[i].transform.Find("card1/Text (1)").GetComponent<Text>().text = str;
            Button btn = cardObjs[i].transform.Find("buyBtn2 (1)").GetComponent<Button>();
            // Clearing first keeps repeated refreshes from stacking click handlers on the same
            // button.
            btn.onClick.RemoveAllListeners();
            // aCardID, aCardNum and tradeCard are declared inside the loop, so each handler keeps
            // its own slot's values.
            btn.onClick.AddListener(() => {
                SoundMgr.instance.playEft("sfx/btn", false);
                if (pd.tradeCard(aCardID, tradeCard, aCardNum))
                {
                    updatePlayerState();
                    showTip(string.Format(LocalizationManager.GetTermTranslation("tip_trade"), CardData.getInfo(tradeCard, true)),1f,true);
                    // After a trade, every trade slot is redrawn from its "id_count" name with the
                    // current count held.
                    for (int k = 0; k < cardObjs.Length; k++)
                    {
                        string[] ary2 = cardObjs[k].name.Split('_');
                        int cid = int.Parse(ary2[0]);
                        string str2 = CardData.getInfo(cid, true) + " x" + ary2[1] + "\n(" + pd.inv.getCount(cid) + ")";
                        if (pd.genius.tradeCardNum > 1)
                        {
                            str2 = "<color=#760c0c>" + str2 + "</color>";
                        }
                        else if (pd.genius.tradeCardNum < 1)
                        {
                            str2 = "<color=#007f00>" + str2 + "</color>";
                        }
                        cardObjs[k].transform.Find("card1/Text (1)").GetComponent<Text>().text = str2;
                    }
                    int index = -1;
                    // Card ids 6 to 11 map to sell slots 0 to 5, that is id minus 6. The gained
                    // card can now be sold, so its sell button is shown and its count updated.
                    if (tradeCard == 6)
                    {
                        index = 0;
                    }else if (tradeCard == 7)
                    {
                        index = 1;
                    }
                    else if (tradeCard == 8)
                    {
                        index = 2;
                    }
                    else if (tradeCard == 9)
                    {
                        index = 3;
                    }
                    else if (tradeCard == 10)
                    {
                        index = 4;
                    }
                    else if (tradeCard == 11)
                    {
                        index = 5;
                    }
                    if (index!=-1)
                    {
                        cardSellObjs[index].transform.Find("buyBtn2 (1)").gameObject.SetActive(true);
                        cardSellObjs[index].transform.Find("card1/count").GetComponent<Text>().text = "(" + pd.inv.getCount(tradeCard) +")";
                    }

                }
                else
                {
                    alert(string.Format(LocalizationManager.GetTermTranslation("tip_notenough"), CardData.getInfo(aCardID, true)));
                }
            });
            i++;
        }
    }

    public void showSellStore(GameObject obj)
    {
        showObj(obj);
        // Tomorrow's prices are looked up with today's keys, so both dictionaries need the same
        // keys.
        Dictionary<int, int> todayMdc = pd.tradeSys.getPrice();
        Dictionary<int, int> tomorrowMdc = pd.tradeSys.getTomorrowPrice();
        int i = 0;
        foreach (int key in todayMdc.Keys)
        {
            cardSellObjs[i].transform.Find("card1").GetComponent<Text>().text = "<color=#FBE637FF>" +  CardData.getInfo(key, false) + "</color>";
            // price and cardID are per-iteration copies, so each sell handler keeps the price
            // shown when the store opened.
            int price = todayMdc[key];
            int cardID = key;
            cardSellObjs[i].transform.Find("card1/Text (1)").GetComponent<Text>().text = LocalizationManager.GetTermTranslation("price") + price;
            cardSellObjs[i].transform.Find("card1/tomorrow").GetComponent<Text>().text = LocalizationManager.GetTermTranslation("tomorrow_price") + tomorrowMdc[key];
            cardSellObjs[i].transform.Find("card1/tomorrow").gameObject.SetActive(false);
            Button btn = cardSellObjs[i].transform.Find("buyBtn2 (1)").GetComponent<Button>();
            // The listener is set even without the card, since a trade or the business toggle can show
            // the button again; without the card the slot shows "(0)" and its sell button is hidden.
            btn.onClick.RemoveAllListeners();
            Text txt = cardSellObjs[i].transform.Find("card1/count").GetComponent<Text>();
            btn.onClick.AddListener(() => {
                SoundMgr.instance.playEft("sfx/btn", false);
                // Removes one card and adds its price to money. A failed consume shows the
                // system-error alert.
                if (pd.inv.consume(cardID, 1))
                {
                    pd.money = pd.money + price;
                    updatePlayerState();
                    string tipInfo= LocalizationManager.GetTermTranslation("soldout");
                    showTip(string.Format(tipInfo , CardData.getInfo(cardID), price));
                    //对应按钮 更新数量
                    int index = -1;
                    if (cardID == 6)
                    {
                        index=0;
                    }else if (cardID == 7)
                    {
                        index = 1;
                    }
                    else if (cardID == 8)
                    {
                        index = 2;
                    }
                    else if (cardID == 9)
                    {
                        index = 3;
                    }
                    else if (cardID == 10)
                    {
                        index = 4;
                    }
                    else if (cardID == 11)
                    {
                        index = 5;
                    }
                    if (index!=-1)
                    {
                        cardSellObjs[index].transform.Find("card1/count").GetComponent<Text>().text = "(" + pd.inv.getCount(cardID) + ")";
                    }
                    // Hides this slot's sell button once the last copy is sold.
                    if (!pd.inv.hasCard(cardID, 1))
                    {
                        btn.gameObject.SetActive(false);
                    }

                }
                else
                {
                    alert(LocalizationManager.GetTermTranslation("tip_syserror"));
                }
            });
            if (pd.inv.hasCard(key, 1))
            {
                btn.gameObject.SetActive(true);
                txt.text = "(" + pd.inv.getCount(key) + ")";
            }
            else
            {
                btn.gameObject.SetActive(false);
                cardSellObjs[i].transform.Find("card1/count").GetComponent<Text>().text = "(0)";
            }
            i++;
        }
        SoundMgr.instance.playEft("sfx/btn", false);
        // Also redraws the trade slots with the current held counts, the same way the trade
        // handler does.
        for (int k = 0; k < cardObjs.Length; k++)
        {
            string[] ary2 = cardObjs[k].name.Split('_');
            int cid = int.Parse(ary2[0]);
            string str2 = CardData.getInfo(cid, true) + " x" + ary2[1] + "\n(" + pd.inv.getCount(cid) + ")";
            if (pd.genius.tradeCardNum > 1)
            {
                str2 = "<color=#760c0c>" + str2 + "</color>";
            }
            else if (pd.genius.tradeCardNum < 1)
            {
                str2 = "<color=#007f00>" + str2 + "</color>";
            }
            cardObjs[k].transform.Find("card1/Text (1)").GetComponent<Text>().text = str2;
        }
        // Turning the business toggle off brings the store back to the sell view rather than
        // tomorrow's prices.
        if (bussinessBtn.activeSelf)
        {
            if (bussinessBtn.GetComponent<Toggle>().isOn)
            {
                bussinessBtn.GetComponent<Toggle>().isOn = false;
            }
        }
    }

    /// <summary>
    /// 触摸toggle时，修改价格。
    /// </summary>
    /// <param name="value">true：显示明天的价格 false：显示卖出按钮</param>
    public void onToggleValueChanged(bool value)
    {
        if (value)
        {
            // Tomorrow's prices take the place of all six sell buttons.
            for (int i=0;i< 6; i++)
            {
                Button btn = cardSellObjs[i].transform.Find("buyBtn2 (1)").GetComponent<Button>();
                btn.gameObject.SetActive(false);
                cardSellObjs[i].transform.Find("card1/tomorrow").gameObject.SetActive(true);
            }
        }
        else
        {
            int index = 0;
            // Keys 6 to 11 walk alongside slots 0 to 5. Each sell button comes back only if at
            // least one of that card is held.
            for (int key=6;key<=11;key++)
            {
                Button btn = cardSellObjs[index].transform.Find("buyBtn2 (1)").GetComponent<Button>();
                cardSellObjs[index].transform.Find("card1/tomorrow").gameObject.SetActive(false);
                index++;
                if (pd.inv.hasCard(key, 1))
                {
                    btn.gameObject.SetActive(true);
                }
                else
                {
                    btn.gameObject.SetActive(false);
                }
            }
        }
    }

    void showTip(string tipInfo,float duration=1f,bool isFood = false)
    {
        // Cancels a pending hide so that a newer tip stays visible for its full duration.
        if (IsInvoking("delayHideTips"))
        {
            CancelInvoke("delayHideTips");
        }
        if (isFood)
        {
            tipsObj.transform.Find("bgC").gameObject.SetActive(false);
            tipsObj.transform.Find("bgfood").gameObject.SetActive(true);
        }
        else
        {
            tipsObj.transform.Find("bgC").gameObject.SetActive(true);
            tipsObj.transform.Find("bgfood").gameObject.SetActive(false);
        }
        tipsObj.SetActive(true);
        tipsTxt.text = tipInfo;
        tipsObj.transform.localPosition = new Vector3(0, -26.4f, 0);
        // The relative From starts the tip 50 units higher, at y 23.6, and moves it down to -26.4
        // in 0.15 seconds.
        tipsObj.transform.DOLocalMoveY(50, 0.15f).From(true).SetEase(Ease.Linear);
        Invoke("delayHideTips", duration);
    }

    public void showObj(GameObject obj)
    {
        obj.SetActive(true);
        obj.transform.DOScale(new Vector3(0.5f,0.5f,1), 0.3f).From().SetEase(Ease.OutBack);
    }

    public void closeObj(GameObject obj)
    {
        SoundMgr.instance.playEft("sfx/btn", false);
        obj.SetActive(false);
    }

    void delayHideTips()
    {
        tipsObj.SetActive(false);
    }

    /// <summary>
    /// Runs three seconds after the SSR popup. In normal mode, reaching 100 SSR cards wins and
    /// deletes the saved data.
    /// </summary>
    void delayHideSSRTips()
    {
        tipsSSRObj.SetActive(false);
        if (GData.gameMode== eGameMode.normal)
        {
            if (pd.inv.getCount((int)ListMgr.eCardsIndex.SSR) >= 100)
            {
                gameWin();
                PlayerData.instance.delData();
            }
        }
    }

    public void alert(string info, UnityAction act = null)
    {
        var alertObj = Instantiate<GameObject>(alertPrb);
        alertObj.transform.SetParent(alertLayer);
        alertObj.transform.localScale = Vector3.one;
        alertObj.transform.localPosition = Vector3.zero;
        // With a zero sizeDelta, the alert's size follows its anchors inside alertLayer.
        alertObj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
        if (act!=null)
        {
            // Assigning a new event replaces the OK button's whole onClick, including listeners
            // set on the prefab. The caller's act is added first, so it runs before the destroy
            // listener added next.
            Button.ButtonClickedEvent evt = new Button.ButtonClickedEvent();
            evt.AddListener(act);
            alertObj.transform.Find("content/ok").GetComponent<Button>().onClick = evt;
        }
        alertObj.transform.Find("content/ok").GetComponent<Button>().onClick.AddListener(()=> {
            Destroy(alertObj);
        });
        var imgContent = alertObj.transform.GetChild(0);
        // Only the first child, the content panel, does the pop-in scale.
        imgContent.DOScale(new Vector3(0.5f, 0.5f, 1), 0.3f).From().SetEase(Ease.OutBack);
        alertObj.transform.Find("content/info").GetComponent<Text>().text = info;
    }

    void tipDisease(Message msg)
    {
        // Only the latest message per name is kept; a repeated PlayerData.SICK event overwrites
        // the earlier one instead of piling up.
        msgDc[msg.name] = msg;
    }

    public void showGeniusDes(Text txt)
    {
        // Uses the raw genius key that initGenius stored as the text object's name.
        string key = pd.genius.getGeniusInfoKey(txt.gameObject.name);
        alert(LocalizationManager.GetTermTranslation(key));
        SoundMgr.instance.playEft("sfx/btn", false);
    }

    public void gameWin()
    {
        SoundMgr.instance.bgm.pitch = 1f;
        string eventName = "GameWin";
        // Sends the days played and the purchase flag with the analytics event.
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("days", PlayerData.instance.days);
        data.Add("hasIAP", GData.hasIAP);
        Analytics.CustomEvent(eventName, data);
        UIMgr.instance.showPanel("WinPanel");
        // Keeps the fewest days needed to win and reports it as a score.
        if (pd.days<GData.minDaysBeat)
        {
            GData.minDaysBeat = pd.days;
            AchievementMgr.instance.reportScore("com.quanera.drawcardlife.minday", GData.minDaysBeat); 
        }
        GData.tagGameWin();
    }

  
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Saves player data only when the app is paused, not when it resumes.
            this.pd.save();
        }
    }
    private void OnApplicationQuit()
    {
        this.pd.save();
        // Also saves the gift countdown when quitting.
        timeR.SaveTime();
    }

    #region 匣子福利事件1：随机匣子

    public Text giftBayTimeText;

    public Button giftBagBtn;
    /// <summary>
    /// Replaced by each StartTime and set to null in OnDisable and GetGiftBag.
    /// </summary>
    TimeR timeR;

    /// <summary>
    /// -1 means no reward is chosen yet. OnBtnGiftbag picks one the first time it runs, and
    /// GetGiftBag resets it.
    /// </summary>
    int giftBagRewardItemID = -1;

    /// <summary>
    /// 匣子 事件 1 ：随机匣子
    /// </summary>
    public void StartTime()
    {
        // A new Timer is started each time; the OnEnable summary notes that it goes on from its
        // saved time.
        timeR = new TimeR();
        timeR.DoStartTime();
        StartCoroutine("enumeratorTime");
    }

    IEnumerator enumeratorTime()
    {
        // Waits one frame. While the gift is not ready, it then starts a new copy of itself, so
        // the countdown text updates every frame.
        yield return 0;
        // The gift button is hidden while the timer type is One.
        if (timeR.GetTimeType == TimeType.One)
        {
            this.giftBagBtn.gameObject.SetActive(false);
        }
        else
        {
            this.giftBagBtn.gameObject.SetActive(true);
        }

        if (!timeR.IsGetGiftbag)
        {
            giftBayTimeText.text = timeR.m_Update();
            StartCoroutine("enumeratorTime");
        }
        else
        {
            StopCoroutine("enumeratorTime");
        }
    }


    public void GetGiftBagOne()
    {
        GetGiftBag(1);
    }
    public void GetGiftBagDouble()
    {
        GetGiftBag(2);
    }

    public void GetGiftBag(int times)
    {
        // Moves the timer to its next type, grants times copies of the chosen card, then resets
        // the id and restarts the countdown.
        timeR.CutTimeType();
        PlayerData.instance.AddGiftReward(giftBagRewardItemID, times);
        showTip(ScriptLocalization.Get("get") + CardData.getInfo(giftBagRewardItemID, true) + "X" + times,1f,(giftBagRewardItemID > 5));
        SoundMgr.instance.playEft("sfx/drawcard", false);
        updatePlayerState();
        giftBagRewardItemID = -1;
        timeR = null;
        StartTime();
    }

    public void OnBtnGiftbag()
    {
        string msg = string.Empty;
        if (giftBagRewardItemID == -1)
        {
            // The integer Range excludes its upper bound, so the reward is a card id from 0 to 4.
            giftBagRewardItemID = UnityEngine.Random.Range(0, 5);
        }
        if (timeR != null && timeR.IsGetGiftbag)
        {
            // A ready gift offers one copy with OK, or two copies after a rewarded video.
            msg = ScriptLocalization.Get("tip_gift_open") + " \n\n <size=40>" + GiftName(giftBagRewardItemID) + " X1</size>";                   
            UiShareClass._instance.SetUIHintData(msg, GetGiftBagOne, () =>
            {
                RaldabexAD.ins.showRewardedVideo(GetGiftBagDouble);
            },ScriptLocalization.Get("ok"),ScriptLocalization.Get("button_double"));
            updatePlayerState();
        }
        // For type One, the OK button of the waiting message starts the countdown.
        if (timeR.GetTimeType == TimeType.One)
        {
            msg = ScriptLocalization.Get("await");
            UiShareClass._instance.SetUIHintData(msg, StartTime, null, ScriptLocalization.Get("ok"));
        }
        else if(!timeR.IsGetGiftbag)
        {
            // While the gift is not ready, its name is shown in red and the second button grants
            // one copy after a rewarded video.
            msg = string.Format(ScriptLocalization.Get("tip_gift_close"), "<color=#ff0000>" + GiftName(giftBagRewardItemID) + "</color>");
            UiShareClass._instance.SetUIHintData(msg,null, () =>
            {
                RaldabexAD.ins.showRewardedVideo(GetGiftBagOne);
            },ScriptLocalization.Get("ok"),ScriptLocalization.Get("getnow"));
        }
        
    }

    public string GiftName(int index)
    {
        return CardData.getInfo(index, true);
    }
    public void AddEvent()
    {
        // Pairs with RemoveEvent, which clears every listener on the button.
        this.giftBagBtn.onClick.AddListener(OnBtnGiftbag);
    }


    public void RemoveEvent()
    {
        this.giftBagBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Each time the panel opens, the gift button listens again and the countdown goes on from its
    /// saved time.
    /// </summary>
    private void OnEnable()
    {
        AddEvent();
        StartTime();
    }

    /// <summary>
    /// Saves the countdown and drops the listener when disabled; OnEnable brings both back.
    /// </summary>
    private void OnDisable()
    {
        timeR.SaveTime();
        timeR = null;
        RemoveEvent();
    }


    /// <summary>
    /// 减少匣子领取时间
    /// </summary>
    /// <param name="time"></param>
    public void ReduceGiftBagTime(float time)
    {
        timeR.ReduceTime(time);
    }



    private void Update()
    {
        // Pressing P takes 90 off the gift countdown while a timer exists.
        if (Input.GetKeyDown(KeyCode.P))
        {
            if (timeR != null)
                ReduceGiftBagTime(90);
        }
    }
    #endregion
}
