using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The hint dialog shared by every panel: a text, an ok button and an optional second button.
/// </summary>
public class UiShareClass : MonoBehaviour
{
	public static UiShareClass _instance;

	public GameObject hintPanel;
	public Text hintTxt;
	public Button okBtn;
	public Text okTxt;
	public Button secondBtn;
	public Text secondTxt;

	void Awake()
	{
		_instance = this;
		hintPanel.SetActive(false);
	}

	/// <summary>
	/// Each button hides the dialog, then runs its action if any; the second button shows only
	/// with a label.
	/// </summary>
	public void SetUIHintData(string text, UnityAction okAction, UnityAction secondAction, string okLabel, string secondLabel = null)
	{
		hintTxt.text = text;
		okTxt.text = okLabel;
		setButton(okBtn, okAction);
		secondBtn.gameObject.SetActive(secondLabel != null);
		secondTxt.text = secondLabel;
		setButton(secondBtn, secondAction);
		hintPanel.SetActive(true);
	}

	void setButton(Button btn, UnityAction action)
	{
		btn.onClick.RemoveAllListeners();
		btn.onClick.AddListener(() => {
			hintPanel.SetActive(false);
			if (action != null)
			{
				action();
			}
		});
	}
}
