/*
 * Footer button handlers, each of which switches to a fixed scene by name through
 * SceneChange.FadeInOut.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContestSelectFooter : MonoBehaviour {

	public void ClickHouse(){
		SceneChange.FadeInOut ("House");
	}
	public void ClickStudio(){
		SceneChange.FadeInOut ("Studio");
	}
	public void ClickContestStage(){
		SceneChange.FadeInOut ("ContestStage");
	}

	public void ClickPuzzleStageSelect(){
		SceneChange.FadeInOut ("PuzzleSelect");
	}
}
