/*
 * Models a daily market: price multipliers for today and tomorrow, per-food trade offsets, a
 * random card-to-food mapping and three daily deal offers. Prices are multipliers on
 * CardData.basePriceDc that drift by random steps. changeWeight picks the direction of a step and
 * changeRange its size. refresh() moves tomorrow into today and rolls a new tomorrow, and every
 * roll also rerolls the trade cards. In survive mode every roll is forced to "hold", so
 * multipliers stay at 1 and offsets at 0.
 */
using UnityEngine;
using System.Collections.Generic;
using com.quanera.tools;

public class TradeSystem
{
    /// <summary>
    /// Deal quantities grow by 1 every 20 days, for example day 45 gives 45 / 20 = 2.
    /// </summary>
    const int DAY_PLUS = 20;
    int dealTypeCount = 3;
    /// <summary>
    /// Weights for the rolled type: 0 lowers the price, 2 raises it, and any other value leaves it
    /// unchanged.
    /// </summary>
    int[] changeWeight = { 25, 50, 25 };
    /// <summary>
    /// x and y bound the step size, w is the chance passed to Utils.roll for a spike, and z
    /// multiplies the step when a spike happens.
    /// </summary>
    Vector4 changeRange = new Vector4 (0.05f, 0.15f, 3f, 0.03f);
    int maxMul = 3;

    public Dictionary<int, float> todayPriceDc = new Dictionary<int, float> ();
    public Dictionary<int, int> todayTradeDc = new Dictionary<int, int> ();
    public Dictionary<int, int> cardToFoodDc = new Dictionary<int, int> ();
    /// <summary>
    /// Values are "foodID_count" strings, for example "3_9".
    /// </summary>
    public Dictionary<int, string> todayDealCardDc = new Dictionary<int, string> ();
    public Dictionary<int, float> tomorrowPriceDc = new Dictionary<int, float> ();

    public TradeSystem (bool hasLoad)
    {
        // Tuning is chosen only here, so a change of game mode takes effect only in a new
        // instance.
        updateGameMode ();

        if (!hasLoad) {
            // Both tables are rolled independently from 1, so tomorrow does not build on today.
            // Each of these calls also rerolls the trade cards.
            refresh (todayPriceDc);
            refresh (tomorrowPriceDc);
        }
    }

    void updateGameMode ()
    {
        if (GData.gameMode == UIGameMain.eGameMode.trade) {
            changeWeight = new int[]{ 45, 10, 45 };
            changeRange = new Vector4 (0.1f, 1f, 3f, 0.1f);
        } else {
            changeWeight = new int[]{ 25, 50, 25 };
            changeRange = new Vector4 (0.05f, 0.15f, 3f, 0.03f);
        }
    }

    public void refresh ()
    {
        // Today gets a copy, because tomorrowPriceDc is then modified in place.
        todayPriceDc = new Dictionary<int, float> (tomorrowPriceDc);
        refresh (tomorrowPriceDc);
    }

    public void refresh (Dictionary<int, float> priceDc)
    {
        Dictionary<int, int> dc = CardData.basePriceDc;
        foreach (int id in dc.Keys) {
            int type = Utils.rollWeight (changeWeight);
            if (GData.gameMode == UIGameMain.eGameMode.survive) {
                type = 1;
            }

            if (type == 0 || type == 2) {
                float mul = 1;
                // On a spike the normal-mode step range of 0.05–0.15 becomes 0.15–0.45; in trade
                // mode 0.1–1 becomes 0.3–3.
                if (Utils.roll (changeRange.w)) {
                    mul = changeRange.z;
                    if (type == 0) {
                        UnityEngine.Debug.LogError (CardData.getInfo (id, true) + "- x3!!!!");
                    } else {
                        UnityEngine.Debug.LogError (CardData.getInfo (id, true) + "+ x3!!!!");
                    }
                }


                float rand = Random.Range (changeRange.x * mul, changeRange.y * mul);
                if (type == 0) {
                    rand = -rand;
                }

                if (!priceDc.ContainsKey (id)) {
                    priceDc [id] = 1 + rand;
                } else {
                    priceDc [id] += rand;
                }

                // The multiplier never goes below 0.08 and, outside trade mode, never above 3; for
                // example 2.95 + 0.1 becomes 3.
                if (priceDc [id] <= 0.08f) {
                    priceDc [id] = 0.08f;
                }

                if (GData.gameMode != UIGameMain.eGameMode.trade && priceDc [id] > 3) {
                    priceDc [id] = 3;
                }
            } else {
                // On a hold, an existing multiplier is untouched and a new card starts at 1.
                if (!priceDc.ContainsKey (id)) {
                    priceDc [id] = 1;
                }
            }
        }

        refreshTradeCard ();
    }

    public void refreshTradeCard ()
    {
        Dictionary<int, int> tradeDc = CardData.baseTradeDc;
        foreach (int id in tradeDc.Keys) {
            int type = Utils.rollWeight (changeWeight);
            if (GData.gameMode == UIGameMain.eGameMode.survive) {
                type = 1;
            }

            if (type == 0 || type == 2) {
                if (id == 0) {
                    // The integer Random.Range excludes its upper bound, so id 0 gets −7..7 and id
                    // 4 gets −1..1.
                    todayTradeDc [id] = Random.Range (-7, 8);
                } else if (id == 1) {
                    todayTradeDc [id] = Random.Range (-5, 6);
                } else if (id == 2) {
                    todayTradeDc [id] = Random.Range (-3, 4);
                } else if (id == 3) {
                    todayTradeDc [id] = Random.Range (-2, 3);
                } else if (id == 4) {
                    todayTradeDc [id] = Random.Range (-1, 2);
                }
            } else {
                todayTradeDc [id] = 0;
            }
        }

        // The first five price cards each get a distinct food from 0–4; after that, foods are
        // picked at random with repeats. The index is drawn before the empty check, and
        // Random.Range(0, 0) returns 0.
        List<int> foodList = new List<int> { 0, 1, 2, 3, 4 };
        foreach (int id in CardData.basePriceDc.Keys) {
            int index = Random.Range (0, foodList.Count);
            if (foodList.Count == 0) {
                cardToFoodDc [id] = Random.Range (0, 5);
            } else {
                int val = foodList [index];
                cardToFoodDc [id] = val;
                foodList.RemoveAt (index);
            }
        }

        // dealTypeCount distinct cards are drawn from 6–11. Each needs an entry in cardToFoodDc,
        // and its food needs entries in baseTradeDc and todayTradeDc.
        List<int> dealList = new List<int> { 6, 7, 8, 9, 10, 11 };
        todayDealCardDc.Clear ();
        int dayPlus = PlayerData.instance.days / DAY_PLUS;
        UnityEngine.Debug.Log ("dayPlus:" + dayPlus);
        for (int i = 0; i < dealTypeCount; ++i) {
            int dealIndex = Random.Range (0, dealList.Count);
            int dealID = dealList [dealIndex];
            int foodID = cardToFoodDc [dealID];
            int dealNum = CardData.baseTradeDc [foodID] + todayTradeDc [foodID] + dayPlus;
            // For example, base 10 + offset −2 + dayPlus 1 = 9, times tradeCardNum 1.2 gives 10.8,
            // which rounds to 11. Mathf.Round sends exact .5 values to the even number.
            dealNum = (int)Mathf.Round(dealNum * PlayerData.instance.genius.tradeCardNum);

            todayDealCardDc [dealID] = foodID + "_" + dealNum;
            dealList.RemoveAt (dealIndex);
        }
    }

    public Dictionary<int, int> getPrice ()
    {
        Dictionary<int, int> dc = new Dictionary<int, int> ();
        foreach (int id in todayPriceDc.Keys) {
            // Truncates toward zero: base 25 × 1.13 = 28.25 becomes 28.
            dc [id] = (int)(CardData.basePriceDc [id] * todayPriceDc [id]);
        }

        return dc;
    }

    public Dictionary<int, int> getTomorrowPrice ()
    {
        Dictionary<int, int> dc = new Dictionary<int, int> ();
        foreach (int id in tomorrowPriceDc.Keys) {
            dc [id] = (int)(CardData.basePriceDc [id] * tomorrowPriceDc [id]);
        }

        return dc;
    }

    public int getPrice (int cardID)
    {
        // Throws if cardID is missing from today's table.
        return (int)(CardData.basePriceDc [cardID] * todayPriceDc [cardID]);
    }
}
