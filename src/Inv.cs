/*
 * Keeps the player's card stock as a list of id and count entries, one per id, because Add merges
 * into an existing entry before appending. Every method finds cards by scanning that list by id,
 * and consume is the only way a count falls, never below zero. saveData flattens the stock into
 * alternating id and count integers, and the constructor rebuilds from that same layout.
 */
using System.Collections.Generic;
using CnControls;
using UnityEngine;

public class Inv
{
    public List<CardData> inv = new List<CardData>();
    /// <summary>
    /// Reads saveInfo as pairs starting at even indexes, so [6,3,9,1] gives card 6 with count 3 and
    /// card 9 with count 1; a repeated id adds into the first entry.
    /// </summary>
    public Inv(List<int> saveInfo = null)
    {
        if (saveInfo != null)
        {
            for (int i = 0; i < saveInfo.Count; i++)
            {
                if (i % 2 == 0)
                {
                    Add(saveInfo[i], saveInfo[i + 1]);
                }
                
            }
        }
    }

    public void Add(int id, int num = 1)
    {
        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].id == id)
            {
                inv[i].count += num;
                return;
            }
        }
        this.inv.Add(new CardData(id, num));
    }

    /// <summary>
    /// Fails without changing anything when the id is absent or its count is below num; entries
    /// that reach zero stay in the list.
    /// </summary>
    public bool consume(int id, int num = 1)
    {
        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].id == id)
            {
                if (inv[i].count - num < 0)
                {
                    return false;
                }
                else inv[i].count -= num;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// aNum cards of aID buy exactly one bID card; nothing is added when consume fails.
    /// </summary>
    public bool tradeCard(int aID, int bID, int aNum = 1)
    {
        if (consume(aID, aNum))
        {
            Add(bID);
            return true;
        }
        return false;
    }

    public bool hasCard(int cardID, int num = 1)
    {
        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].id == cardID && inv[i].count >= num)
            {
                return true;
            }
        }
        return false;
    }

    public int getCount(int cardID)
    {
        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].id == cardID)
            {
                return inv[i].count;
            }
        }
        return 0;
    }

    /// <summary>
    /// Three passes put type 1 cards first, then type 2 in green, then type 3 in red; zero-count
    /// entries are left out.
    /// </summary>
    public string toString()
    {
        string str = "仓库:\n";
        for (int i = 0; i < inv.Count; i++)
        {

            if (inv[i].count > 0)
            {
                string s = CardData.getInfo(inv[i].id, true) + ": " +
            inv[i].count;
                if (inv[i].type == 1)
                {
                    str += s + "\n";
                }
            }

        }

        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].count > 0)
            {
                string s = CardData.getInfo(inv[i].id, true) + ": " +
            inv[i].count;
                if (inv[i].type == 2)
                {
                    str += "<color=#00aa00>"+s+"</color>" + "\n";
                }
            }
           
        }


        for (int i = 0; i < inv.Count; i++)
        {
            if (inv[i].count > 0)
            {
                string s = CardData.getInfo(inv[i].id, true) + ": " +
            inv[i].count;
                if (inv[i].type == 3)
                {
                    str += "<color=#ff0000>"+s+"</color>" + "\n";
                }
            }
            
        }
        return str;
    }

    /// <summary>
    /// Zero-count entries are dropped, so a reloaded stock holds only cards actually owned.
    /// </summary>
    public List<int> saveData
    {
        get
        {
           List<int> rlt = new List<int>();
            for (int i = 0; i < inv.Count; i++)
            {
                if (inv[i].count > 0)
                {
                    rlt.Add(inv[i].id);
                    rlt.Add(inv[i].count);
                }
            }
            return rlt;
        }
    }
}
