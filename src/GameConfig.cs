/// <summary>
/// Which services this build offers; plain settings.
/// </summary>
public class GameConfig
{
	public static GameConfig ins = new GameConfig();

	public bool hasIAP = true;
	public bool hasAD = true;
	public bool hasMoreGames = true;
	public bool hasRank = true;
	//抽卡直接结束, for trying the ending
	public bool drawDie = false;
}
