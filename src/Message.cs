using com.quanera.lang;

public class Message
{
	public string name;
	public object sender;
	public object data;

	public Message(string name, object sender, object data = null)
	{
		this.name = name;
		this.sender = sender;
		this.data = data;
	}
}

/// <summary>
/// The game-wide dispatcher, e.g. "FATESAND_CHANGE" when the fate sand changes.
/// </summary>
public class MsgCenter : MsgDispatcher
{
	public static readonly MsgCenter instance = new MsgCenter();
}
