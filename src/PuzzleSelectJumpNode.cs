/*
 * Sets up one button that jumps to a block of stages. It shows the block's first stage number and
 * the stars earned across the block, and hands the block to PuzzleSelectManager when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzleSelectJumpNode : MonoBehaviour {

	[SerializeField]
	private PuzzleSelectManager puzzleSelectManager;

	[SerializeField]
	private Image frameImage;
	[SerializeField]
	private Text stageText;
	[SerializeField]
	private Text starText;

	[SerializeField]
	private Button button;

	int stageIndex;
	int stageId;

	public void Initialize(int stageIndex, int dispStage, int stageDispSpan){
		this.stageIndex = stageIndex;
		// Frame sprites repeat every eight blocks, so index 9 uses stageicon_1 again.
		frameImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("stageicon_" + ((stageIndex - 1) % 8 + 1));

		// Blocks are 1-based: with stageDispSpan 10, index 3 covers stages 21 to 30, clipped to
		// the stage total, and stars count out of three per stage.
		stageId = (stageIndex - 1) * stageDispSpan + 1;
		stageText.text = stageId.ToString();
		int max = stageIndex * stageDispSpan;
		int total = WorldManager.GetStageTotal();
		if(max > total){
			max = total;
		}
		int star = 0;
		for(int i = 0, imax = max - stageId + 1; i < imax; i++){
			star += SaveData.Instance.GetPuzzleRank(stageId + i);
		}
		starText.text = star.ToString() + "/" + ((max - stageId + 1) * 3).ToString();

		button.interactable = stageId <= dispStage;
	}

	public void Click(){
		puzzleSelectManager.ClickJumpNode(this.stageId, this.stageIndex);
	}

}
