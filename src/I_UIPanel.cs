using UnityEngine;

/// <summary>
/// A panel that UIMgr opens, fills and closes.
/// </summary>
public interface I_UIPanel
{
	void open();
	void close();
	void initData();
	GameObject content { get; }
}

/// <summary>
/// The panels in the order of UIMgr.panelAry.
/// </summary>
public enum eUIPanelIndex
{
	titlePanel,openningPanel,gamePanel,gameOverPanel,rankPanel,WinPanel
}
