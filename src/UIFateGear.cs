/*
 * Runs the upgrade panel for six "fate gear" tracks kept in FateGearData. The selected toggle's
 * GameObject name decides which track updateSelectedGear shows and which track handleLvUp tries to
 * level. The panel refreshes the money label on "FATESAND_CHANGE" messages and removes that
 * listener in OnDestroy. Start schedules the daily bonus one second later and shows the IAP and
 * free buttons according to GameConfig flags. The free button and the bonus dialog grant currency
 * through rewarded-video callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using I2.Loc;

public class UIFateGear : MonoBehaviour
{
    public Text moneyTxt;
    public Text desTxt;
    public Text LvTxt;
    public Text needMoneyTxt;

    public Button lvUpBtn;
    public Toggle selectToggle;
    public ParticleSystem pt;

    FateGearData fateData;

    public GameObject IAPBtn;
    public GameObject freeBtn;
    public Toggle[] gearAry;

    void Start ()
    {
        // fateData must be assigned before updateSelectedGear below reads it.
        fateData = FateGearData.fateData; 

        MsgCenter.instance.addListener ("FATESAND_CHANGE", updateView);

        updateView ();

        // Invoke calls dailyBonus by name after one second.
        Invoke ("dailyBonus", 1f);   

        GData.isOpenFateGear = true;   

        updateSelectedGear ();

        IAPBtn.SetActive (GameConfig.ins.hasIAP);
        freeBtn.SetActive (GameConfig.ins.hasAD);
    }

    /// <summary>
    /// OnEnable runs before Start on first activation. It fades the music to 0.5, and close fades
    /// it back to 0.8.
    /// </summary>
    void OnEnable ()
    {
        SoundMgr.instance.playEft ("sfx/gear");
        SoundMgr.instance.bgm.DOFade (0.5f, 0.5f);
    }

    void OnDisable ()
    {

    }

    /// <summary>
    /// Waits 0.3 seconds, then turns each gear toggle on in order, 0.2 seconds apart.
    /// </summary>
    IEnumerator tipEveryGear ()
    {
        yield return new WaitForSeconds (0.3f);
        for (int i = 0; i < gearAry.Length; ++i) {
            gearAry [i].isOn = true;
            yield return new WaitForSeconds (0.2f);

        }
    }

    void dailyBonus ()
    {
        // The bonus only fires when GData.newUser is set and GData.dailyBonus() returns true. The
        // amount is 10 + daily, for example daily 5 gives 15, or 30 if the double option's video
        // completes.
        if (GData.newUser) {
            if (GData.dailyBonus ()) {
                float tempFS = 10 + FateGearData.fateData.daily;
                string tempStr = string.Format (LocalizationManager.GetTermTranslation ("dailybonus_des"), tempFS);

                // The first callback is the "ok" choice and adds the amount once. The second is
                // the "button_double" choice and adds twice the amount only when the video
                // callback runs.
                UiShareClass._instance.SetUIHintData (tempStr, delegate() {
                    GData.addMoney (tempFS);
                }, delegate() {
                    RaldabexAD.ins.showRewardedVideo (delegate() {
                        GData.addMoney (tempFS * 2);
                    });
                }, ScriptLocalization.Get ("ok"), ScriptLocalization.Get ("button_double"));
            }
        }
    }

    void OnDestroy ()
    {
        fateData = null;
        MsgCenter.instance.removeListener ("FATESAND_CHANGE", updateView);
    }

    /// <summary>
    /// msg defaults to null so the method can also be called directly, as Start does.
    /// </summary>
    void updateView (Message msg = null)
    {
        moneyTxt.text = GData.fixMoney + string.Empty;
    }

    void updateSelectedGear ()
    {
        if (selectToggle.name == "ssr") {
            updateItem (fateData.SSRMoneyAry, fateData.SSRAry, fateData.SSRLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear1");
        } else if (selectToggle.name == "earnMoney") {
            updateItem (fateData.earnMoneyAry, fateData.earnAry, fateData.earnMoneyLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear2");
        } else if (selectToggle.name == "food") {
            updateItem (fateData.foodMoneyAry, fateData.foodAry, fateData.foodLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear3");
        } else if (selectToggle.name == "water") {
            updateItem (fateData.waterMoneyAry, fateData.waterAry, fateData.waterLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear4");
        } else if (selectToggle.name == "medic") {
            updateItem (fateData.medicMoneyAry, fateData.medicAry, fateData.medicLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear5");
        } else if (selectToggle.name == "daily") {
            updateItem (fateData.dailyMoneyAry, fateData.dailyAry, fateData.dailyBonusLv);
            desTxt.text = LocalizationManager.GetTermTranslation ("des_gear6");
        }
    }

    void updateItem (int[] moneyAry, int[] valueAry, int lv)
    {
        // Index 0 of valueAry is level 0, so the top level is Length − 1. For example, with six
        // entries at level 2 the label shows "LV 2/5" and the cost is moneyAry[3]; at the top
        // level the button is hidden and the cost shows "---".
        LvTxt.text = "LV " + lv + "/" + (valueAry.Length - 1);
        if (lv < valueAry.Length - 1) {
            needMoneyTxt.text = moneyAry [lv + 1] + string.Empty;
            lvUpBtn.gameObject.SetActive (true);
        } else {
            lvUpBtn.gameObject.SetActive (false);
            needMoneyTxt.text = "---";
        }
    }

    public void onToggleSelected (Toggle toggle)
    {
        // Only the toggle being switched on updates the selection, so the one switching off cannot
        // overwrite it.
        if (toggle.isOn) {
            selectToggle = toggle;
            updateSelectedGear ();
        }
    }

    public void buyIAP ()
    {
        IAPDialog.intc.show (transform);
        SoundMgr.instance.playEft ("sfx/btn");
    }

    public void freeFateSand ()
    {
        SoundMgr.instance.playEft ("sfx/btn");
        RaldabexAD.ins.showRewardedVideo (delegate() {
            getBonus ();
        });
    }


    void showFreeBtn (Message msg)
    {
        // msg.data is expected to be a bool[], and the free button is shown if any entry is true.
        bool[] hasVideoAry = msg.data as bool[];
        checkFreeBtn (hasVideoAry);
    }

    void checkFreeBtn (bool[] hasVideoAry)
    {
        bool showBall = false;
        foreach (bool state in hasVideoAry) {
            if (state) {
                showBall = true;
                break;
            }
        }
        freeBtn.SetActive (showBall);
    }


    void getBonus ()
    {
        float rand = Random.Range (1f, 2.5f);
        // The roll is formatted to one decimal and parsed back, so the shown and granted amounts
        // match: 1.87 becomes 1.9.
        rand = float.Parse (rand.ToString ("F1"));
        string tShowStr = LocalizationManager.GetTermTranslation ("fatesand") + " +" + rand;

        UiShareClass._instance.SetUIHintData (tShowStr, delegate() {
            GData.addMoney (rand);
        }, delegate() {
            RaldabexAD.ins.showRewardedVideo (delegate() {
                GData.addMoney (rand * 2);
            });
        }, ScriptLocalization.Get ("ok"), ScriptLocalization.Get ("button_double"));
    }

    public void close ()
    {
        gameObject.SetActive (false);

        SoundMgr.instance.bgm.DOFade (0.8f, 0.5f);
        SoundMgr.instance.playEft ("sfx/btn");
    }

    /// <summary>
    /// Each successful branch plays the lever sound and particles, refreshes the view and returns.
    /// If a living player exists, it also raises card weights by the new value minus the previous
    /// level's value, for example food 30 − foodAry[lv − 1] 20 = +10. Card 5 is used for ssr, 6 for
    /// food, 7 for water and 8–11 for medic, and medic also calls getChance.
    /// </summary>
    public void handleLvUp ()
    {
        if (selectToggle.name == "ssr") {
            if (fateData.lvUpSSR ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                if (PlayerData.instance != null && !PlayerData.instance.isDie) {
                    PlayerData.instance.increaseCardWeight (5, fateData.ssr - fateData.SSRAry [fateData.SSRLv - 1]);
                }
                return;
            }
        } else if (selectToggle.name == "earnMoney") {
            if (fateData.lvUpEarn ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                return;
            }
        } else if (selectToggle.name == "food") {
            if (fateData.lvUpFood ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                if (PlayerData.instance != null && !PlayerData.instance.isDie) {
                    PlayerData.instance.increaseCardWeight (6, fateData.food - fateData.foodAry [fateData.foodLv - 1]);
                }
                return;
            }
        } else if (selectToggle.name == "water") {
            if (fateData.lvUpWater ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                if (PlayerData.instance != null && !PlayerData.instance.isDie) {
                    PlayerData.instance.increaseCardWeight (7, fateData.water - fateData.waterAry [fateData.waterLv - 1]);
                }
                return;
            }
        } else if (selectToggle.name == "medic") {
            if (fateData.lvUpMedic ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                if (PlayerData.instance != null && !PlayerData.instance.isDie) {
                    PlayerData.instance.increaseCardWeight (8, fateData.medic - fateData.medicAry [fateData.medicLv - 1]);
                    PlayerData.instance.increaseCardWeight (9, fateData.medic - fateData.medicAry [fateData.medicLv - 1]);
                    PlayerData.instance.increaseCardWeight (10, fateData.medic - fateData.medicAry [fateData.medicLv - 1]);
                    PlayerData.instance.increaseCardWeight (11, fateData.medic - fateData.medicAry [fateData.medicLv - 1]);
                    PlayerData.instance.getChance ();
                }
                return;
            }
        } else if (selectToggle.name == "daily") {
            if (fateData.lvUpDaily ()) {
                SoundMgr.instance.playEft ("sfx/lever");
                pt.Play ();
                updateSelectedGear ();
                return;
            }
        }

        // Reached only when the level-up returned false, or when no toggle name matched. The alert
        // appears only if the current panel is the game main or title panel.
        if (UIMgr.instance.curPanel is UIGameMain) {
            UIMgr.instance.gameMain.alert (LocalizationManager.GetTermTranslation ("tip_notfatesand"));
        } else if (UIMgr.instance.curPanel is UITitlePanel) {
            UIMgr.instance.titlePanel.alert (LocalizationManager.GetTermTranslation ("tip_notfatesand"));
        }
    }
}
