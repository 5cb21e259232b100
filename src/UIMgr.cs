/*
 * Switches between panels: panelAry holds panel objects, each carrying an I_UIPanel, and curPanel
 * tracks the shown one. Awake opens and fills the first panel and closes the others. The typed
 * accessors index panelAry by eUIPanelIndex, so the array order must match that enum.
 */
using UnityEngine;
using DG.Tweening;

public class UIMgr : MonoBehaviour {

	public static UIMgr instance;
	public GameObject[] panelAry;
	public I_UIPanel curPanel;

	void Awake(){
		DOTween.Init();

		Application.targetFrameRate = 60;


		instance = this;

		for(int i=0; i<panelAry.Length; i++){
			if(i == 0){
				panelAry[i].GetComponent<I_UIPanel>().open();
				panelAry[i].GetComponent<I_UIPanel>().initData();
				curPanel = panelAry[i].GetComponent<I_UIPanel>();
			}
			else{
				panelAry[i].GetComponent<I_UIPanel>().close();
			}
		}
	}

	public void showPanel(string objName){
		if(curPanel!=null)
			curPanel.close();
		for(int i=0; i<panelAry.Length; i++){
			// Matches on GameObject name. An unknown name still closes the current panel and
			// leaves curPanel unchanged.
			if(panelAry[i].name == objName){
				panelAry[i].GetComponent<I_UIPanel>().open();
				panelAry[i].GetComponent<I_UIPanel>().initData();
				curPanel = panelAry[i].GetComponent<I_UIPanel>();
				break;
			}
		}
	}

	public UIGameMain gameMain{
		get{
			return panelAry[(int)eUIPanelIndex.gamePanel].GetComponent<UIGameMain>();
		}
	}

	public UITitlePanel titlePanel{
		get{
			return panelAry[(int)eUIPanelIndex.titlePanel].GetComponent<UITitlePanel>();
		}
	}

	public void closeObj(GameObject obj)
	{
		obj.SetActive (false);
		SoundMgr.instance.playEft ("sfx/btn", false, 1f, 1f);
	}
}
