/*
 * Shows the lifetime statistics panel. Each time the panel opens, initData copies the counters
 * kept in GData, plus the play time from TotalTime, into labels, and backToTitle returns to the
 * title panel. open and close slide the panel in and out, and close deactivates it once the tween
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class UIRankPanel : MonoBehaviour, I_UIPanel {

	public Text deadCount;
	public Text drawCount;
	public Text ssrCount;
	public Text chance;
	public Text maxDay;
	public Text playTime;
	public Text minDay;
	public Text tradeMaxMoney;
	public Text surviveDay;
	public Text combo100;

	// Use this for initialization
	void Start () {
	}
	void I_UIPanel.open ()
	{
		gameObject.SetActive(true);
		transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).SetEase(Ease.Linear);
	}
	void I_UIPanel.close ()
	{
		transform.DOLocalMove(new Vector3(0f, -805f, 0f), 0.5f)
			.SetEase(Ease.Linear)
			.OnComplete (delegate {
				gameObject.SetActive(false);
		});
	}
	void I_UIPanel.initData ()
	{
		deadCount.text = "" + GData.deadCount;
		drawCount.text = "" + GData.drawCount;
		ssrCount.text = "" + GData.ssrCount;
		// Shows the SSR rate to three decimals via P3, e.g. 5 SSR over 200 draws is 0.025, shown
		// as 2.500 with the culture's percent sign. Zero draws shows a fixed 0.000%.
		chance.text = (GData.drawCount > 0) ? ((float)GData.ssrCount / GData.drawCount).ToString("P3"):"0.000%";
		maxDay.text = "" + GData.maxDays;
		playTime.text = TotalTime.instance.time;
		minDay.text = "" + GData.minDaysBeat;
		tradeMaxMoney.text = "" + GData.tradeModeMaxMoney;
		surviveDay.text = "" + GData.surviveModeMaxDay;
		// The value is shown with a percent sign added after it.
		combo100.text = GData.combo100ModeMaxCount + "%";
	}
	
	UnityEngine.GameObject I_UIPanel.content
	{
		get
		{
			return gameObject;
		}
	}

	public void backToTitle()
	{
		UIMgr.instance.showPanel("titlePanel");
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}
}
