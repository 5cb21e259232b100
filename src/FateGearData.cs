/// <summary>
/// The upgrades bought with fate sand: each line has a value per level, the cost of reaching that
/// level, and the level reached; the levels are saved.
/// </summary>
public class FateGearData
{
	/// <summary>
	/// The save file for the six upgrade levels alone. The fate sand itself is saved by GData.
	/// </summary>
	const string FILE = "fategear.txt";
	/// <summary>
	/// A shared instance. GData.init replaces it, which rereads the levels from the file.
	/// </summary>
	public static FateGearData fateData = new FateGearData();

	/// <summary>
	/// Each line pairs a value array with a cost array, both indexed by level. The cost at index n
	/// is what reaching level n takes, so index 0 costs nothing and the top level is 5.
	/// </summary>
	public int[] SSRAry = new int[]{0,1,2,3,4,5};
	public int[] SSRMoneyAry = new int[]{0,10,20,40,80,160};
	public int SSRLv;
	public int[] earnAry = new int[]{10,15,20,25,30,40};
	public int[] earnMoneyAry = new int[]{0,10,20,40,80,160};
	public int earnMoneyLv;
	public int[] foodAry = new int[]{0,3,6,9,12,15};
	public int[] foodMoneyAry = new int[]{0,5,10,20,40,80};
	public int foodLv;
	public int[] waterAry = new int[]{0,3,6,9,12,15};
	public int[] waterMoneyAry = new int[]{0,5,10,20,40,80};
	public int waterLv;
	public int[] medicAry = new int[]{0,1,2,3,4,5};
	public int[] medicMoneyAry = new int[]{0,5,10,20,40,80};
	public int medicLv;
	public int[] dailyAry = new int[]{0,2,4,6,8,10};
	public int[] dailyMoneyAry = new int[]{0,10,20,40,80,160};
	public int dailyBonusLv;

	public FateGearData()
	{
		// Without a save file every level stays 0, giving the first value of each line.
		if (ES2.Exists(FILE))
		{
			ES2Reader reader = ES2Reader.Create(FILE);
			SSRLv = reader.Read<int>("ssr");
			earnMoneyLv = reader.Read<int>("earnMoney");
			foodLv = reader.Read<int>("food");
			waterLv = reader.Read<int>("water");
			medicLv = reader.Read<int>("medic");
			dailyBonusLv = reader.Read<int>("daily");
			reader.Dispose();
		}
	}

	/// <summary>
	/// Each getter indexes its value array by the level, so a level must stay within 0 to 5.
	/// </summary>
	public int ssr { get { return SSRAry[SSRLv]; } }
	public int earnMoney { get { return earnAry[earnMoneyLv]; } }
	public int food { get { return foodAry[foodLv]; } }
	public int water { get { return waterAry[waterLv]; } }
	public int medic { get { return medicAry[medicLv]; } }
	public int daily { get { return dailyAry[dailyBonusLv]; } }

	public bool lvUpSSR() { return lvUp(SSRMoneyAry, ref SSRLv); }
	public bool lvUpEarn() { return lvUp(earnMoneyAry, ref earnMoneyLv); }
	public bool lvUpFood() { return lvUp(foodMoneyAry, ref foodLv); }
	public bool lvUpWater() { return lvUp(waterMoneyAry, ref waterLv); }
	public bool lvUpMedic() { return lvUp(medicMoneyAry, ref medicLv); }
	public bool lvUpDaily() { return lvUp(dailyMoneyAry, ref dailyBonusLv); }

	/// <summary>
	/// Pays the next level's cost from the fate sand; false at the top level or when it is short.
	/// </summary>
	bool lvUp(int[] moneyAry, ref int lv)
	{
		// For example, with foodLv 2 the next cost is foodMoneyAry[3] = 10. With 12 fate sand the
		// level becomes 3 and 2 sand is left. At level 5 the call returns false and nothing is
		// paid.
		if (lv >= moneyAry.Length - 1 || GData.money < moneyAry[lv + 1])
		{
			return false;
		}
		// The level is raised first so that moneyAry[lv] is the new level's cost. addMoney then
		// saves GData and announces the change, and save() writes the levels.
		lv++;
		GData.addMoney(-moneyAry[lv]);
		save();
		return true;
	}

	void save()
	{
		// These tags must match the ones the constructor reads.
		ES2Writer writer = ES2Writer.Create(FILE);
		writer.Write<int>(SSRLv, "ssr");
		writer.Write<int>(earnMoneyLv, "earnMoney");
		writer.Write<int>(foodLv, "food");
		writer.Write<int>(waterLv, "water");
		writer.Write<int>(medicLv, "medic");
		writer.Write<int>(dailyBonusLv, "daily");
		writer.Save();
		writer.Dispose();
	}

	public string toString()
	{
		return "fateGear ssr:" + ssr + " earnMoney:" + earnMoney + " food:" + food + " water:" + water + " medic:" + medic + " daily:" + daily;
	}
}
