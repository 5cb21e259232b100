using System.Collections.Generic;
using I2.Loc;

/// <summary>
/// A stack of one card kind. Type 1 is a drawn card (ids 0 to 5, SSR is 5), type 2 food and water
/// (6, 7), type 3 the medicines (8 scurvy, 9 fever, 10 infection, 11 sedative).
/// </summary>
public class CardData
{
	public int id;
	public int count;

	//卖出的基础价格
	public static Dictionary<int, int> basePriceDc = new Dictionary<int, int> { { 6, 30 }, { 7, 30 }, { 8, 50 }, { 9, 50 }, { 10, 50 }, { 11, 40 } };
	// Common cards a deal asks for; a day's change reaches -7 for card 0, so each stays above it.
	public static Dictionary<int, int> baseTradeDc = new Dictionary<int, int> { { 0, 10 }, { 1, 7 }, { 2, 5 }, { 3, 3 }, { 4, 2 } };

	public CardData(int id, int count)
	{
		this.id = id;
		this.count = count;
	}

	public int type
	{
		get
		{
			if (id <= 5)
			{
				return 1;
			}
			return id <= 7 ? 2 : 3;
		}
	}

	/// <summary>
	/// The localized name, or with isName false the name and a line telling what the card does.
	/// </summary>
	public static string getInfo(int id, bool isName = true)
	{
		string key = ((ListMgr.eCardsIndex)id).ToString();
		if (isName)
		{
			return LocalizationManager.GetTermTranslation(key);
		}
		return LocalizationManager.GetTermTranslation(key) + "\n" + LocalizationManager.GetTermTranslation(key + "_des");
	}
}
