/*
 * Plays the opening subtitles. initData resets the index and tap count and starts the subtitle
 * animation after 0.6 s. showNextSubtitle shows the localized term at index, sets the animator
 * speed from the text length and advances; past the last term it switches to the game panel. Each
 * tap stops the animation and either schedules a replay after 0.3 s or, if a replay is already
 * pending, skips one term.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using I2.Loc;

public class UIOpenning : MonoBehaviour, I_UIPanel {
	public Text subTitleTxt;
	public Animator subTitleAnimator;
	
	private int index = 0;
	private string[] subTitleAry = new string[]{"op1","op2","op3","op4","op5","op6","op7","op8","op9","op10","op11","op12", "op13", "op14", "op15", "op16", "op17", "op18"};

	public GameObject skipAllObj;
	private int tapCount;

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
		index = 0;
		Invoke("playSubTitle",0.6f);

		tapCount = 0;	
		skipAllObj.SetActive(false);
	}
	
	UnityEngine.GameObject I_UIPanel.content
	{
		get
		{
			return gameObject;
		}
	}

	void Start () {
	}

	void playSubTitle(){
		subTitleAnimator.CrossFade("openTextAnima", 0);
	}

	public void tapToSkip()
	{
		tapCount++;
		// The skip-all button appears from the fourth tap on.
		if (tapCount > 3) 
		{
			skipAllObj.SetActive(true);
		}
		subTitleAnimator.CrossFade ("subTitleStop", 0);
		// A pending Invoke means the subtitle is between plays, so this tap skips a term instead
		// of scheduling another play. Skipping past the 18th term jumps to the game panel.
		if (IsInvoking ("playSubTitle")) {
			index++;
			if (index >= subTitleAry.Length) {
				UIMgr.instance.showPanel ("gamePanel");
			}
		} else {
			Invoke("playSubTitle",0.3f);
		}
	}
		
	public void skipAll()
	{
		UIMgr.instance.showPanel ("gamePanel");
	}


	// Update is called once per frame
	void Update () {
	}

	public void showNextSubtitle(){
		if(index < subTitleAry.Length){
			string str = LocalizationManager.GetTermTranslation(subTitleAry[index]);
			subTitleTxt.text = str;

			// Shorter text plays faster: up to 9 characters runs at 3x, 10 to 24 at 2x, and 25 or
			// more at 1x.
			if(str.Length <= 9){
				subTitleAnimator.speed = 3f;
			}
			else if(str.Length > 9 && str.Length < 25){
				subTitleAnimator.speed = 2f;
			}else{
				subTitleAnimator.speed = 1f;
			}

			index++;
		}else{
			UIMgr.instance.showPanel("gamePanel");
		}
	}
}
