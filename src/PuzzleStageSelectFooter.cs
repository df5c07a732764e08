/*
 * Footer buttons that each start a faded scene change to the house, studio or contest-select
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleStageSelectFooter : MonoBehaviour {
	public void ClickHouse() {
		SceneChange.FadeInOut("House", true);
	}

	public void ClickStudio() {
		SceneChange.FadeInOut("Studio", true);
	}

	public void ClickContest() {
		SceneChange.FadeInOut("ContestSelect", true);
	}
}
