/*
 * The ending panel, opened and closed through I_UIPanel. It slides to y 0 to show and to y -805 to
 * hide, where it is deactivated once the move ends. initData loads the localized ending text.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

/// <summary>
/// The ending, shown after a win and from the title's ending button.
/// </summary>
public class UIWinPanel : MonoBehaviour, I_UIPanel {

	public Text endingTxt;

	void I_UIPanel.open ()
	{
		gameObject.SetActive(true);
		transform.DOLocalMove(new Vector3(0f, 0f, 0f), 0.5f).SetEase(Ease.Linear);
	}
	void I_UIPanel.close ()
	{
		// Deactivation waits for the tween to finish, so the slide can be seen.
		transform.DOLocalMove(new Vector3(0f, -805f, 0f), 0.5f)
			.SetEase(Ease.Linear)
			.OnComplete (delegate {
				gameObject.SetActive(false);
		});
	}
	void I_UIPanel.initData ()
	{
		endingTxt.text = LocalizationManager.GetTermTranslation("ending");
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
