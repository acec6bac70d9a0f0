/*
 * Plays a timed sequence of four child CartoonImage2D panels, then moves on through
 * SceneConnector. Start must find the children named History_1 to History_4, because Update
 * indexes the list directly. One counter drives everything: at 6, 12 and 18 seconds the first
 * three panels start fading, and at 30 seconds the counter resets and GoToLevel(1,2) is called.
 */
using System.Collections.Generic;
using UnityEngine;
using MISANOR.OneClickCarCreator;

namespace CRPC
{
	public class HistoryHUD : MonoBehaviour {
	private float counter;
	List<CartoonImage2D> historyList = new List<CartoonImage2D>();
	
	void OnDestroy(){
		counter = 0;
	}//end of OnDestroy
	
	// Use this for initialization
	void Start () {
		historyList.Add(BasicFunctions.GetTransformInChildsByName(this.transform, "History_1").GetComponent<CartoonImage2D>());
		historyList.Add(BasicFunctions.GetTransformInChildsByName(this.transform, "History_2").GetComponent<CartoonImage2D>());
		historyList.Add(BasicFunctions.GetTransformInChildsByName(this.transform, "History_3").GetComponent<CartoonImage2D>());
		historyList.Add(BasicFunctions.GetTransformInChildsByName(this.transform, "History_4").GetComponent<CartoonImage2D>());
	}//end of Start
	
	// Update is called once per frame
	void Update () {
		// Pressing AvoidHistory pushes counter far past 30, so the final check below passes in
		// this same frame and the sequence is left at once.
		if(CrossPlatformInputManager.GetButtonDown("AvoidHistory")){counter = 999999;}
		counter += Time.deltaTime;
		// Each panel fades by 2*deltaTime per frame, and the panels start six seconds apart; at
		// counter 13, for example, panels 0 and 1 are fading.
		if(counter > 6){historyList[0].DecreaseFading(2*Time.deltaTime);}
		if(counter > 12){historyList[1].DecreaseFading(2*Time.deltaTime);}
		if(counter > 18){historyList[2].DecreaseFading(2*Time.deltaTime);}
		if(counter > 6*5){
			counter = 0;
			if(SceneConnector.SCENE_CONNECTOR){
				SceneConnector.SCENE_CONNECTOR.GoToLevel(1,2);
			}else{Debug.Log("There is no SceneConnector");}
		}
	}//end of Update
}
}
