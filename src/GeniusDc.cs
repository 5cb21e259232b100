/*
 * Builds a talent set either at random or from a saved list of names, then apply adds each
 * talent's effect into the fields, all starting at zero except tradeCardNum at 1. Additive effects
 * stack by sum; tradeCardNum stacks by product. For example, haggler with clumsy gives 0.7 × 1.3 =
 * 0.91.
 */
using System.Collections.Generic;

/// <summary>
/// The player's three talents and the sums of what they change.
/// </summary>
public class GeniusDc
{
	public static readonly string[] ALL = new string[]{"strong","glutton","camel","thirsty","healthy","sickly","calm","nervous",
		"lucky","farmer","digger","doctor","survivor","rich","haggler","clumsy","businessman","gambler"};

	public List<string> list;
	public int hpcost;
	public int watercost;
	public float sickNum;
	public float mindChance;
	public int ssrChance;
	public int foodChance;
	public int waterChance;
	public int medicChance;
	public int surviveCardChance;
	public int moneyBonus;
	public float tradeCardNum = 1;
	public bool isBussinessMan;
	public bool isGambler;

	//随机3个不同的天赋
	public GeniusDc()
	{
		list = new List<string>();
		List<string> pool = new List<string>(ALL);
		for (int i = 0; i < 3; i++)
		{
			// The upper bound of this Range overload is exclusive. Removing the pick from the pool
			// keeps the three talents distinct.
			int index = UnityEngine.Random.Range(0, pool.Count);
			list.Add(pool[index]);
			pool.RemoveAt(index);
		}
		apply();
	}

	/// <summary>
	/// The given list is kept as it is: a repeated name applies twice, and an unknown name matches
	/// no case and changes nothing.
	/// </summary>
	public GeniusDc(List<string> list)
	{
		this.list = list;
		apply();
	}

	void apply()
	{
		foreach (string name in list)
		{
			switch (name)
			{
				case "strong": hpcost -= 2; break;
				case "glutton": hpcost += 2; break;
				case "camel": watercost -= 2; break;
				case "thirsty": watercost += 2; break;
				case "healthy": sickNum -= 0.03f; break;
				case "sickly": sickNum += 0.06f; break;
				case "calm": mindChance -= 0.2f; break;
				case "nervous": mindChance += 0.2f; break;
				case "lucky": ssrChance += 2; break;
				case "farmer": foodChance += 10; break;
				case "digger": waterChance += 10; break;
				case "doctor": medicChance += 4; break;
				case "survivor": surviveCardChance += 6; break;
				case "rich": moneyBonus += 20; break;
				case "haggler": tradeCardNum *= 0.7f; break;
				case "clumsy": tradeCardNum *= 1.3f; break;
				case "businessman": isBussinessMan = true; break;
				case "gambler": isGambler = true; break;
			}
		}
	}

	/// <summary>
	/// Prefixes the talent name to form its localization key.
	/// </summary>
	public string getGeniusInfoKey(string name)
	{
		return "gi_" + name;
	}
}
