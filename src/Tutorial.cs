/*
 * Runs scripted, stage-specific tutorials on the puzzle board when the world mode is
 * Puzzle_History. Init tries each tutorial in turn. Each one starts only on its own stage number,
 * and only while SaveData's puzzleList has fewer entries than that number; the numbers differ, so
 * at most one starts. A started tutorial opens the message window with localized text, places a
 * finger pointer, and stores its per-frame step in updateFunc. It may also register its own
 * methods by name in blockManager's judge-timing, combo-finish and swap-success lists. Those
 * callbacks advance the tutorial by bumping count, setting swapSuccess or swapping updateFunc.
 * Blocks are singled out by raising their sortingOrder above the dimming filter and by setting
 * catchForgive true only on the blocks the player may touch; every path ends by setting updateFunc
 * back to UpdateDummy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour {

	public StageModeManager stageModeManager;
	public BlockManager blockManager;
	public Window messageWindow;

	public Text messageText;
	public GameObject messageObject;
	/// <summary>
	/// Dimming overlay behind the message; MessageActive switches it together with the window.
	/// </summary>
	public GameObject menuFilter;

	/// <summary>
	/// Opening or closing the message always toggles the dimming filter too. Code that wants the
	/// message without the filter must set menuFilter off after setting this, as the item tutorials
	/// do, and reopen it through messageWindow alone.
	/// </summary>
	bool MessageActive {
		get {
			return messageWindow.openFlag;
		}
		set {
			messageWindow.openFlag = value;
			menuFilter.SetActive(value);
		}
	}

	/// <summary>
	/// Not read or written by the shown methods.
	/// </summary>
	Vector3 vecTemp;

	/// <summary>
	/// Shared progress counter. ComboFinish callbacks add one per finished combo, the staged
	/// tutorials compare it against 1, 2 or 3 to pick their next phase, and the stage-9 tutorial
	/// sets it to 1 itself.
	/// </summary>
	int count;
	/// <summary>
	/// One-shot request set by an Init method: the next update step runs its highlighting pass
	/// once, then clears it.
	/// </summary>
	bool flag;


	public GameObject fingers;
	/// <summary>
	/// Every entry follows the same start-to-goal path, each offset in time by its index (see
	/// UpdateFinger).
	/// </summary>
	public List<GameObject> fingerList = new List<GameObject>();

	bool         fingerMoveFlag;
	/// <summary>
	/// Runs from 0 up to just over 1 second and then wraps to 0, giving one sweep of the finger
	/// path per second.
	/// </summary>
	float        fingerMoveLoopTimer;
	Vector3      fingerStartPosition;
	Vector3      fingerGoalPosition;


	[SerializeField] Button pauseButton;

	/// <summary>
	/// Current tutorial step, called once per frame from Update; swapped by the phase methods and
	/// the callbacks, and set to UpdateDummy when a tutorial is over.
	/// </summary>
	System.Action updateFunc;

	/// <summary>
	/// The SwapSuccessTutorial entry most recently added to blockManager's swap-success list, kept
	/// so that SwapSuccessTutorial can remove exactly that entry.
	/// </summary>
	CallMethod swapSuccessCallMethod;
	/// <summary>
	/// Becomes true on the first successful swap and is never reset here, so later phases skip
	/// their !swapSuccess branches once a swap has happened.
	/// </summary>
	bool swapSuccess;

	//ハンマーチュートリアル用
	int hammerPoint;
	/// <summary>
	/// hammerPoint holds the hammer stock taken when the stage-8 tutorial starts, and any change to
	/// the stock ends that tutorial; hammerPos is the hammer button's local position, restored
	/// every frame while hammer mode is on.
	/// </summary>
	Vector3 hammerPos;

	[SerializeField] GameObject ShuffleWindow;//シャッフルチュートリアル用
	/// <summary>
	/// shufflePoint and colorHammerPoint are stock snapshots for the two stage-9 phases; a
	/// difference from the saved stock means the item was used.
	/// </summary>
	int shufflePoint;

	int colorHammerPoint;

	/// <summary>
	/// Must run before the first Update so that updateFunc is set. It resets to the idle step and
	/// closes the message, then in Puzzle_History mode lets the matching tutorial override those
	/// settings.
	/// </summary>
	public void Init () {
		updateFunc = UpdateDummy;
		MessageActive = false;
	    if ( WorldManager.worldMode == WorldManager.WorldID.Puzzle_History){
			// Below stage 8 the item footer stays hidden; the stage-8 and stage-9 tutorials show
			// their own items.
			if ( StageData.stageNumber < 8) {
				stageModeManager.footerItem.SetActive(false);
			}

			// Pause stays locked until UpdateDummy runs. With no tutorial started that happens on
			// the first frame; otherwise it happens once the tutorial hands control back to
			// UpdateDummy.
			pauseButton.interactable = false;

			// Call order only matters if two guards match at once. Each call checks a different
			// stage number, so at most one of them changes updateFunc.
			InitTutorial001();
			InitTutorial002();
			InitTutorial003();
			TutorialSame4();
			TutorialSame5();
			TutorialBomb();
			TutorialSpecial();
			TutorialHammer();
			InitTutorial009();
			InitTutorial010();
			InitTutorial015();
			InitTutorial034();
		}
	}

	/// <summary>
	/// The tutorial step runs before the finger animation, so a step that moves or hides the
	/// fingers takes effect in the same frame.
	/// </summary>
	void Update() {
		if ( updateFunc != null) updateFunc();
		UpdateFinger();

		// Applied every frame, so while fewer than 8 puzzles are saved it overrides any other code
		// that shows the shuffle or color hammer buttons or moves the footer background.
		if( SaveData.Instance.puzzleList.Count < 8){

			stageModeManager.shuffleObject.SetActive(false);
			stageModeManager.colorHammerObject.SetActive(false);

			stageModeManager.footerBackground.transform.SetLocalPositionX(310f);
		}
	}


	/// <summary>
	/// Idle step. Besides doing nothing else, it is the point where the pause button that Init
	/// locked becomes usable again.
	/// </summary>
	void UpdateDummy () {
		if ( !pauseButton.interactable) pauseButton.interactable = true;
	}

	/// <summary>
	/// Does nothing while the finger group is missing or inactive, so a step can stop the pointer
	/// just by deactivating fingers.
	/// </summary>
	void UpdateFinger() {
		if ( fingers == null || fingers.activeSelf == false) return;

		if( fingerMoveFlag){
			fingerMoveLoopTimer += Time.deltaTime;
			if( fingerMoveLoopTimer > 1f) fingerMoveLoopTimer = 0f;

			for( int i=0; i<fingerList.Count; i++){
				// Each finger lags the one before it by 0.2 of the loop. Example: with the timer
				// at 0.5, fingers 0, 1 and 2 sit at 0.5, 0.3 and 0.1 of the way to the goal, and
				// finger 3 computes -0.1, is clamped to 0 and waits at the start.
				float fingerTimer = fingerMoveLoopTimer - 0.2f * i;
				if( fingerTimer > 1f) fingerTimer -=1f;
				if( fingerTimer < 0) fingerTimer = 0;
				fingerList[i].transform.localPosition = fingerStartPosition + fingerTimer * (fingerGoalPosition - fingerStartPosition);
			}
		}
	}

	/// <summary>
	/// Shows the fingers, puts all of them at startPos with rotation rot, and restarts the loop. If
	/// moveFlag is false, goalPos is stored but never used. Passing the same point as start and
	/// goal gives a still pointer even with moveFlag true, as the item tutorials do.
	/// </summary>
	void SetFinger(Vector3 startPos, Vector3 goalPos, Vector3 rot, bool moveFlag) {
		if ( fingers == null) return;

		fingers.SetActive(true);

		for( int i=0; i<fingerList.Count; i++){
			fingerList[i].transform.localPosition = startPos;
			fingerList[i].transform.localEulerAngles = rot;
		}
		fingerStartPosition = startPos;
		fingerGoalPosition = goalPos;
		fingerMoveFlag = moveFlag;
		fingerMoveLoopTimer = 0f;
	}

	void InitTutorial001 () {
		// Stage 1, shown only while no puzzle has been saved yet.
		if( StageData.stageNumber != 1 || SaveData.Instance.puzzleList.Count >= 1) return;

		stageModeManager.footerItem.SetActive(false);


		updateFunc = UpdateTutorial001;
		MessageActive = true;
		messageText.text = Localization.GetText("t422");

		SetFinger(new Vector3(84f,43f,0f), new Vector3(84f,-13.5f,0f), Vector3.forward * 60f, true);
		// JudgeTimingTutorial001 clears the highlighting on each judge, ComboFinishTutorial001
		// counts combos toward phase two, and the swap-success hook locks the board after the
		// first good swap.
		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorial001"));
		blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishTutorial001"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

	}

	/// <summary>
	/// Phase one of stage 1, re-run every frame. Until the first combo finishes and while no swap
	/// has succeeded, it re-pins the hint to blocks[4,5] and blocks[5,5], with the first index the
	/// row. It lifts that pair and row-5 columns 3 and 4 to order 20 above the filter, puts the
	/// hint mark at 22, and lets only the pair be caught.
	/// </summary>
	void UpdateTutorial001 () {
		if ( stageModeManager.resultFlag) return;

		// The first finished combo restores the usual 5-second hintTime and moves to phase two.
		if ( count >= 1) {
			blockManager.hintTime = 5f;
			InitUpdateTutorial001_02();
			updateFunc = UpdateTutorial001_02;

		} else if ( !swapSuccess) {

			blockManager.hintBlockA = blockManager.blocks[4,5];
			blockManager.hintBlockB = blockManager.blocks[5,5];

			if (blockManager.hintBlockA != null) {
				blockManager.hintTime = 0.1f;
				blockManager.cantSameCheckFlag = false;

				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockB.sprite.sortingOrder = 20;

				blockManager.blocks[5,3].sprite.sortingOrder = 20;
				blockManager.blocks[5,4].sprite.sortingOrder = 20;

				blockManager.hintMark.sortingOrder = 22;

				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
						else blockManager.blocks[j, i].catchForgive = true;
					}
				}
			}
			// JudgeTimingTutorial001 closes the message during a judge. It opens again here only
			// when blockManager reports both releaseTotal and comboCount as 0.
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
		}

	}

	/// <summary>
	/// Moves the message up to y = 225 and parks a still finger at (150, 315). moveFlag is false,
	/// so the zero goal is ignored.
	/// </summary>
	void InitUpdateTutorial001_02 () {
		if ( stageModeManager.resultFlag) return;
		MessageActive = true;
		messageText.text = Localization.GetText("t423");

		messageObject.transform.localPosition = Vector3.up * 225f;
		SetFinger(new Vector3(150f,315f,0f), Vector3.zero, Vector3.zero, false);

		flag = true;
	}

	/// <summary>
	/// Phase two of stage 1: a tap while the message is open closes it, ends the tutorial, and
	/// drops plated blocks back to order 0.
	/// </summary>
	void UpdateTutorial001_02 () {
		if ( MessageActive && Input.GetMouseButtonDown(0)) {
			MessageActive = false;
			updateFunc = UpdateDummy;

			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					if ( blockManager.blocks[i,j].plateLife > 0) blockManager.blocks[i,j].sprite.sortingOrder = 0;
				}
			}
		}
	}

	/// <summary>
	/// Called at each judge. It drops every block to order 0 and makes all blocks catchable again,
	/// undoing the lock SwapSuccessTutorial applied, then closes the message; UpdateTutorial001
	/// decides whether to relight.
	/// </summary>
	void JudgeTimingTutorial001 () {

		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;
	}

	void ComboFinishTutorial001 () {
		count++;
	}

	/// <summary>
	/// Stage 2. The message opens at once; the highlighting waits for the first call of
	/// UpdateTutorial002.
	/// </summary>
	void InitTutorial002 () {
		if( StageData.stageNumber != 2 || SaveData.Instance.puzzleList.Count >= 2) return;
		InitUpdateTutorial002();
		updateFunc = UpdateTutorial002;
	}

	void InitUpdateTutorial002 () {
		if ( stageModeManager.resultFlag) return;
		MessageActive = true;
		messageText.text = Localization.GetText("t424");
		flag = true;
	}

	void UpdateTutorial002 () {
		// Puts plated blocks' sprites at 21 over their plates at 20, so both show above the filter
		// with the block in front.
		if ( flag) {
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					if ( blockManager.blocks[i,j].plateLife > 0) 
					{
						blockManager.blocks[i,j].sprite.sortingOrder = 21;
						blockManager.blocks[i,j].plateSprite.sortingOrder = 20;
					}
				}
			}
			flag = false;
		}

		// A tap closes the message, ends the tutorial, and puts plated blocks back to sprite 0
		// over plate -1.
		if ( MessageActive && Input.GetMouseButtonDown(0)) {
			MessageActive = false;
			updateFunc = UpdateDummy;
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					if ( blockManager.blocks[i,j].plateLife > 0) {
						blockManager.blocks[i,j].sprite.sortingOrder = 0;
						blockManager.blocks[i,j].plateSprite.sortingOrder = -1;
					}
				}
			}
		}
	}

	void FinishTutorial002 () {
	}

	/// <summary>
	/// Stage 7: lights blocks whose type has clearBlockFlag set, then waits for a tap.
	/// </summary>
	void InitTutorial003 () {
		if( StageData.stageNumber != 7 || SaveData.Instance.puzzleList.Count >= 7) return;
		updateFunc = UpdateTutorial003;
		MessageActive = true;
		messageText.text = Localization.GetText("t425");
		flag = true;
	}

	void UpdateTutorial003 () {
		if ( flag) {
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					// The block's type value indexes blockAttributeList, so every type on the
					// board needs an entry there.
					if ( blockManager.blockAttributeList[blockManager.blocks[i,j].type].clearBlockFlag) blockManager.blocks[i,j].sprite.sortingOrder = 21;
				}
			}
			flag = false;
		}

		if ( MessageActive && Input.GetMouseButtonDown(0)) {
			MessageActive = false;
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					blockManager.blocks[i,j].sprite.sortingOrder = 0;
				}
			}
			updateFunc = UpdateDummy;
		}
	}

	/// <summary>
	/// Stage 10: lights blocks whose type is flagged as enemy, together with their neighbours.
	/// </summary>
	void InitTutorial004 () {
		if ( StageData.stageNumber != 10 || SaveData.Instance.puzzleList.Count >= 10) return;
		updateFunc = UpdateTutorial004;
		MessageActive = true;

		messageText.text = Localization.GetText("t426");
		flag = true;
	}

	void UpdateTutorial004 () {
		if ( flag) {
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					if ( blockManager.blockAttributeList[blockManager.blocks[i,j].type].enemyFlag){
						blockManager.blocks[i,j].sprite.sortingOrder = 21;
						// Each of the four neighbours is lit only if it lies inside the board. A
						// block in row 0 has no upper neighbour, and one in the last column has no
						// right neighbour.
						if ( i > 0) blockManager.blocks[i-1,j].sprite.sortingOrder = 21;
						if ( i < blockManager.blockTotalY-1) blockManager.blocks[i+1,j].sprite.sortingOrder = 21;
						if ( j > 0) blockManager.blocks[i,j-1].sprite.sortingOrder = 21;
						if ( j < blockManager.blockTotalX-1) blockManager.blocks[i,j+1].sprite.sortingOrder = 21;
					}
				}
			}
			flag = false;
		}

		if ( MessageActive && Input.GetMouseButtonDown(0)) {
			MessageActive = false;
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					blockManager.blocks[i,j].sprite.sortingOrder = 0;
				}
			}
		}
	}

	/// <summary>
	/// Stage 3 tutorial in four phases, one per expected combo. The single ComboFinishTutorialSame4
	/// callback keeps adding to count, and each phase moves on at the next threshold (1, 2, then
	/// 3).
	/// </summary>
	void TutorialSame4 () {
		if( StageData.stageNumber != 3 || SaveData.Instance.puzzleList.Count >= 3) return;

		updateFunc = UpdateTutorialSame4;
		MessageActive = true;

		messageText.text = Localization.GetText("t427");

		SetFinger(new Vector3(188f,-10f,0f), new Vector3(188f,-62f,0f), Vector3.forward * 60f, true);

		// JudgeTimingTutorialSame4 stays registered for all four phases, so every judge in this
		// stage resets sprite orders and closes the message.
		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialSame4"));
		blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishTutorialSame4"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));
		
	}

	/// <summary>
	/// Phase one of stage 3: hint pair blocks[5,7] and blocks[6,7], with row-6 columns 5, 6 and 8
	/// lit beside the lower block.
	/// </summary>
	void UpdateTutorialSame4 () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 1) {
			TutorialSame4_02();
			return;
		} else if ( !swapSuccess) {
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
			blockManager.hintBlockA = blockManager.blocks[5,7];
			blockManager.hintBlockB = blockManager.blocks[6,7];
			if (blockManager.hintBlockA != null) {
				blockManager.hintTime = 0.1f;
				blockManager.cantSameCheckFlag = false;

				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockB.sprite.sortingOrder = 20;

				blockManager.hintMark.sortingOrder = 22;

				blockManager.blocks[6,5].sprite.sortingOrder = 20;
				blockManager.blocks[6,6].sprite.sortingOrder = 20;
				// hideSprite goes to 21 so it stays just in front of the block's sprite at 20.
				blockManager.blocks[6,7].hideSprite.sortingOrder = 21;
				blockManager.blocks[6,8].sprite.sortingOrder = 20;

				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
						else blockManager.blocks[j, i].catchForgive = true;
					}
				}
			}
		}

	}

	/// <summary>
	/// Resets sprite orders to 0 and closes the message on each judge. Unlike the stage-1 version,
	/// it leaves catchForgive to the update steps.
	/// </summary>
	void JudgeTimingTutorialSame4 () {
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
			}
		}
		MessageActive = false;
	}

	void ComboFinishTutorialSame4 () {
		count++;
	}

	/// <summary>
	/// Phase two of stage 3. Its stage guard matches TutorialSame4, so a call from anywhere else
	/// does nothing. It adds a fresh swap-success entry, since SwapSuccessTutorial removed the
	/// earlier one, and points the hint at blocks[7,7] and blocks[7,8].
	/// </summary>
	void TutorialSame4_02 () {
		if( StageData.stageNumber != 3 || SaveData.Instance.puzzleList.Count >= 3) return;

		updateFunc = UpdateTutorialSame4_02;
		MessageActive = true;
		messageText.text = Localization.GetText("t428");

		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

		SetFinger(new Vector3(183f,-113f,0f), new Vector3(235f,-113f,0f), Vector3.forward * 60f, true);
		blockManager.hintBlockA = blockManager.blocks[7,7];
		blockManager.hintBlockB = blockManager.blocks[7,8];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;
			blockManager.blocks[6,7].sprite.sortingOrder = 20;
			blockManager.blocks[6,7].hideSprite.sortingOrder = 21;
			blockManager.blocks[8,7].sprite.sortingOrder = 20;

			blockManager.hintMark.sortingOrder = 22;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}
	}

	/// <summary>
	/// Moves on after the second finished combo. Until then it keeps the hint pair's layering above
	/// the filter in case other code has changed it.
	/// </summary>
	void UpdateTutorialSame4_02 () {
		if ( stageModeManager.resultFlag) return;

		if( count >= 2){
			TutorialSame4_03();
			return;
		}else if ( !swapSuccess) {
			if ( blockManager.hintBlockA != null){
				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.sprite.sortingOrder = 20;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;
				blockManager.hintMark.sortingOrder = 22;
			}

			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
		}

	}

	/// <summary>
	/// Phase three of stage 3: hint pair blocks[6,1] and blocks[6,2], with column 2 in rows 5, 7
	/// and 8 lit.
	/// </summary>
	void TutorialSame4_03 () {
		if( StageData.stageNumber != 3 || SaveData.Instance.puzzleList.Count >= 3) return;

		updateFunc = UpdateTutorialSame4_03;
		MessageActive = true;
		messageText.text = Localization.GetText("t429");

		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

		SetFinger(new Vector3(-129f,-61f,0f), new Vector3(-77f,-61f,0f), Vector3.forward * 60f, true);
		blockManager.hintBlockA = blockManager.blocks[6,1];
		blockManager.hintBlockB = blockManager.blocks[6,2];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;
			blockManager.blocks[6,2].hideSprite.sortingOrder = 21;
			blockManager.blocks[5,2].sprite.sortingOrder = 20;
			blockManager.blocks[7,2].sprite.sortingOrder = 20;
			blockManager.blocks[8,2].sprite.sortingOrder = 20;

			blockManager.hintMark.sortingOrder = 22;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}
	}

	/// <summary>
	/// Moves on after the third finished combo.
	/// </summary>
	void UpdateTutorialSame4_03 () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 3){
			TutorialSame4_04();
			return;
		}else if ( !swapSuccess) {
			if (blockManager.hintBlockA != null){
				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.sprite.sortingOrder = 20;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;
				blockManager.hintMark.sortingOrder = 22;
			}
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
		}
	}

	/// <summary>
	/// Last phase of stage 3. It adds JudgeTimingTutorialSame4_04, which ends the tutorial at the
	/// next judge, and uses hint pair blocks[8,2] and blocks[8,3].
	/// </summary>
	void TutorialSame4_04 () {
		if( StageData.stageNumber != 3 || SaveData.Instance.puzzleList.Count >= 3) return;

		updateFunc = UpdateTutorialSame4_04;
		MessageActive = true;
		messageText.text = Localization.GetText("t428");

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialSame4_04"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

		SetFinger(new Vector3(-77f,-165f,0f), new Vector3(-25f,-165f,0f), Vector3.forward * 60f, true);
		blockManager.hintBlockA = blockManager.blocks[8,2];
		blockManager.hintBlockB = blockManager.blocks[8,3];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;
			blockManager.blocks[6,3].sprite.sortingOrder = 20;
			blockManager.blocks[7,3].sprite.sortingOrder = 20;
			blockManager.blocks[8,2].hideSprite.sortingOrder = 21;
			blockManager.blocks[8,3].hideSprite.sortingOrder = 21;

			blockManager.hintMark.sortingOrder = 22;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}

	}

	void UpdateTutorialSame4_04 () {
		if ( stageModeManager.resultFlag) return;

		if ( !swapSuccess) {
			if (blockManager.hintBlockA != null){
				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.sprite.sortingOrder = 20;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;
				blockManager.hintMark.sortingOrder = 22;
			}
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
		}
	}

	/// <summary>
	/// Ends stage 3: restores the 5-second hintTime, returns to the idle step and makes the whole
	/// board catchable.
	/// </summary>
	void JudgeTimingTutorialSame4_04 () {
		blockManager.hintTime = 5f;
		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
	}

	/// <summary>
	/// Stage 5 in two phases. The first points at blocks[4,4] and blocks[5,4] with row 5 lit from
	/// column 2 to 6; the first finished combo starts the second.
	/// </summary>
	void TutorialSame5 () {
		if ( StageData.stageNumber != 5 || SaveData.Instance.puzzleList.Count >= 5) return;

		updateFunc = UpdateTutorialSame5;
		MessageActive = true;
		messageText.text = Localization.GetText("t430");

		SetFinger(new Vector3(32f,43f,0f), new Vector3(32f,-13.5f,0f), Vector3.forward * 60f, true);

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialSame5"));
		blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishTutorialSame5"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

	}

	void UpdateTutorialSame5 () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 1) {
			TutorialSame5_02();
			return;
		} else if ( !swapSuccess) {
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
			blockManager.hintBlockA = blockManager.blocks[4,4];
			blockManager.hintBlockB = blockManager.blocks[5,4];

			if (blockManager.hintBlockA != null) {
				blockManager.hintTime = 0.1f;
				blockManager.cantSameCheckFlag = false;

				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.sprite.sortingOrder = 20;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;

				blockManager.hintMark.sortingOrder = 22;

				blockManager.blocks[5,2].sprite.sortingOrder = 20;
				blockManager.blocks[5,3].sprite.sortingOrder = 20;
				blockManager.blocks[5,4].hideSprite.sortingOrder = 21;
				blockManager.blocks[5,5].sprite.sortingOrder = 20;
				blockManager.blocks[5,6].sprite.sortingOrder = 20;

				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
						else blockManager.blocks[j, i].catchForgive = true;
					}
				}
			}
		}

	}

	/// <summary>
	/// Phase two of stage 5 uses the same hint pair and finger path. No new swap-success entry is
	/// added, and it is ended by JudgeTimingTutorialSame5_02.
	/// </summary>
	void TutorialSame5_02 () {
		if( StageData.stageNumber != 5 || SaveData.Instance.puzzleList.Count >= 5) return;
		updateFunc = UpdateTutorialSame5_02;
		MessageActive = true;
		messageText.text = Localization.GetText("t428");

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialSame5_02"));

		SetFinger(new Vector3(32f,43f,0f), new Vector3(32f,-13.5f,0f), Vector3.forward * 60f, true);

		blockManager.hintBlockA = blockManager.blocks[4,4];
		blockManager.hintBlockB = blockManager.blocks[5,4];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;

			blockManager.hintMark.sortingOrder = 22;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns early while count is 1 or more; ending this phase is left to
	/// JudgeTimingTutorialSame5_02.
	/// </summary>
	void UpdateTutorialSame5_02 () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 1) return;

		if ( blockManager.hintBlockA != null){
			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;
			blockManager.hintMark.sortingOrder = 22;
		}
		if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
			MessageActive = true;
		}
	}

	/// <summary>
	/// Runs on a successful swap. It makes every block uncatchable until a judge callback opens the
	/// board again, records the swap, and removes its own list entry so this registration fires
	/// once.
	/// </summary>
	void SwapSuccessTutorial () {

		SetForgive(false);
		swapSuccess = true;
		blockManager.swapSuccessCallMethodList.Remove(swapSuccessCallMethod);
	}

	void JudgeTimingTutorialSame5 () {
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
			}
		}
		MessageActive = false;
	}


	/// <summary>
	/// Ends stage 5 at the judge after phase two starts: idle step, all blocks catchable, message
	/// closed, hintTime back to 5.
	/// </summary>
	void JudgeTimingTutorialSame5_02 () {
		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;
		blockManager.hintTime = 5f;
	}

	void ComboFinishTutorialSame5 () {
		count++;
	}

	/// <summary>
	/// Stage 4 in two phases. Phase one points at the horizontal pair blocks[5,3] and blocks[5,4];
	/// the first finished combo starts phase two, on blocks[5,4] and blocks[6,4].
	/// </summary>
	void TutorialBomb () {
		if( StageData.stageNumber != 4 || SaveData.Instance.puzzleList.Count >= 4) return;

		updateFunc = UpdateTutorialBomb;
		MessageActive = true;
		messageText.text = Localization.GetText("t431");

		SetFinger(new Vector3(-20f,-13.5f,0f), new Vector3(32f,-13.5f,0f), Vector3.forward * 60f, true);

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialBomb"));
		blockManager.comboFinishCallMethodList.Add(new CallMethod(gameObject, "ComboFinishTutorialBomb"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

	}

	void UpdateTutorialBomb () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 1) {
			TutorialBomb_02();
			return;
		} else if ( !swapSuccess) {
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
			blockManager.hintBlockA = blockManager.blocks[5,3];
			blockManager.hintBlockB = blockManager.blocks[5,4];

			if (blockManager.hintBlockA != null) {
				blockManager.hintTime = 0.1f;
				blockManager.cantSameCheckFlag = false;

				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.sprite.sortingOrder = 20;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;

				blockManager.hintMark.sortingOrder = 22;

				// Column 4 in rows 3 to 6 and row 5 in columns 5 and 6 are lifted with the pair,
				// so the cells next to the hint show above the filter.
				blockManager.blocks[3,4].sprite.sortingOrder = 20;
				blockManager.blocks[4,4].sprite.sortingOrder = 20;
				blockManager.blocks[5,4].hideSprite.sortingOrder = 21;
				blockManager.blocks[6,4].hideSprite.sortingOrder = 21;
				blockManager.blocks[5,5].sprite.sortingOrder = 20;
				blockManager.blocks[5,6].sprite.sortingOrder = 20;

				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
						else blockManager.blocks[j, i].catchForgive = true;
					}
				}
			}
		}

	}

	/// <summary>
	/// Phase two of stage 4. It registers JudgeTimingTutorialBomb_02 to end the tutorial and lights
	/// column 4 in rows 7 and 8 below the pair.
	/// </summary>
	void TutorialBomb_02 () {
		if( StageData.stageNumber != 4 || SaveData.Instance.puzzleList.Count >= 4) return;

		updateFunc = UpdateTutorialBomb_02;
		MessageActive = true;
		messageText.text = Localization.GetText("t428");

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialBomb_02"));

		SetFinger(new Vector3(32f,-13.5f,0f), new Vector3(32f,-65.5f,0f), Vector3.forward * 60f, true);

		blockManager.hintBlockA = blockManager.blocks[5,4];
		blockManager.hintBlockB = blockManager.blocks[6,4];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;

			blockManager.hintMark.sortingOrder = 22;

			blockManager.blocks[7,4].sprite.sortingOrder = 20;
			blockManager.blocks[8,4].sprite.sortingOrder = 20;


			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}


	}

	/// <summary>
	/// Returns early while count is 1 or more; ending this phase is left to
	/// JudgeTimingTutorialBomb_02.
	/// </summary>
	void UpdateTutorialBomb_02 () {
		if ( stageModeManager.resultFlag) return;

		if ( count >= 1) return;

		if ( blockManager.hintBlockA != null){
			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockA.hideSprite.sortingOrder = 21;
			blockManager.hintBlockB.sprite.sortingOrder = 20;
			blockManager.hintBlockB.hideSprite.sortingOrder = 21;
			blockManager.hintMark.sortingOrder = 22;
		}
		if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
			MessageActive = true;
		}
	}

	void JudgeTimingTutorialBomb () {
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
			}
		}
		MessageActive = false;
	}

	/// <summary>
	/// Ends stage 4 in the same way JudgeTimingTutorialSame5_02 ends stage 5.
	/// </summary>
	void JudgeTimingTutorialBomb_02 () {
		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;
		blockManager.hintTime = 5f;
	}

	void ComboFinishTutorialBomb() {
		
		count++;
	}
		

	/// <summary>
	/// Stage 6. The first swap is guided onto blocks[6,4] and blocks[5,4], and the first judge
	/// after that switches to a second message (see JudgeTimingTutorialSpecial).
	/// </summary>
	void TutorialSpecial () {
		if( StageData.stageNumber != 6 || SaveData.Instance.puzzleList.Count >= 6) return;

		updateFunc = UpdateTutorialSpecial;
		MessageActive = true;

		messageText.text = Localization.GetText("t432");

		SetFinger(new Vector3(32f,-13.5f,0f), new Vector3(32f,-65.5f,0f), Vector3.forward * 60f, true);

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorialSpecial"));
		blockManager.swapSuccessCallMethodList.Add(swapSuccessCallMethod = new CallMethod(gameObject, "SwapSuccessTutorial"));

	}

	void UpdateTutorialSpecial () {
		if ( stageModeManager.resultFlag) return;

		// After the swap, only the two swapped cells keep their lifted order while the board
		// resolves.
		if ( swapSuccess) {

			blockManager.blocks[5,4].sprite.sortingOrder = 20;
			blockManager.blocks[5,4].hideSprite.sortingOrder = 21;
			blockManager.blocks[6,4].sprite.sortingOrder = 20;
			blockManager.blocks[6,4].hideSprite.sortingOrder = 21;
			return;
		} else if ( !swapSuccess) {
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				MessageActive = true;
			}
			// Hint roles are reversed here compared with the other stages: hintBlockA is the lower
			// cell and hintBlockB the upper.
			blockManager.hintBlockB = blockManager.blocks[5,4];
			blockManager.hintBlockA = blockManager.blocks[6,4];

			if (blockManager.hintBlockA != null) {
				blockManager.hintTime = 0.1f;
				blockManager.cantSameCheckFlag = false;

				blockManager.hintBlockA.sprite.sortingOrder = 20;
				blockManager.hintBlockB.sprite.sortingOrder = 20;

				blockManager.hintBlockA.hideSprite.sortingOrder = 21;
				blockManager.hintBlockB.hideSprite.sortingOrder = 21;

				blockManager.hintMark.sortingOrder = 22;

				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
						else blockManager.blocks[j, i].catchForgive = true;
					}
				}
			}
		}

	}

	/// <summary>
	/// Second stage-6 phase: every block that is not a normal block is lit, and a tap while the
	/// message is open ends the tutorial.
	/// </summary>
	void UpdateTutorialSpecial2 () {
		if ( stageModeManager.resultFlag) return;

		if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
			MessageActive = true;
		}

		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				if ( blockManager.blocks[i,j].type != (int)BlockManager.Type.Normal) {
					blockManager.blocks[i,j].sprite.sortingOrder = 20;
					blockManager.blocks[i,j].hideSprite.sortingOrder = 21;
				}
			}
		}
		if( MessageActive){

			if( Input.GetMouseButtonDown(0)) JudgeTimingTutorialSpecial2();
		}
	}

	/// <summary>
	/// Stays registered after the tutorial ends. Because of the UpdateDummy check it does nothing
	/// once the tutorial is over. Otherwise it resets sprites to 0 and hideSprites to 1, restores
	/// hintTime, shows the second text, hides the finger and hands over to UpdateTutorialSpecial2.
	/// </summary>
	void JudgeTimingTutorialSpecial () {

		if( updateFunc == UpdateDummy) return;
	
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;

					blockManager.blocks[i,j].hideSprite.sortingOrder = 1;	
			}
		}
		blockManager.hintTime = 5f;
		messageText.text = Localization.GetText("t433");
		fingers.SetActive(false);
		updateFunc = UpdateTutorialSpecial2;

	}

	/// <summary>
	/// Ends stage 6: every block drops to order 0 and becomes catchable, the message closes, and
	/// updateFunc goes back to idle.
	/// </summary>
	void JudgeTimingTutorialSpecial2 () {
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		updateFunc = UpdateDummy;
	}

	//ハンマー使用チュートリアル
	void TutorialHammer () {
		
		// Stage 8, hammer. Setting the filter off right after MessageActive leaves the message
		// open on an undimmed board. At least one hammer is granted so the player can use one, and
		// the stock at that moment is kept in hammerPoint.
		if( StageData.stageNumber != 8 || SaveData.Instance.puzzleList.Count >= 8) return;
		updateFunc = UpdateTutorialHammer;
		MessageActive = true;

		menuFilter.SetActive(false);
		messageText.text = Localization.GetText("t434");

		messageObject.transform.localPosition = Vector3.up * 225f;

		hammerPos = stageModeManager.hammerObject.transform.localPosition;

		// Start and goal are the same, so the finger stays still, turned 180 degrees to point down
		// at the hammer button near x = 192.
		SetFinger( new Vector3(192f,-265f,0f), new Vector3(192f,-265f,0f), new Vector3(0,0,-180f), true);

		if(SaveData.Instance.puzzleHammer <= 0) SaveData.Instance.puzzleHammer = 1;
		hammerPoint = SaveData.Instance.puzzleHammer;

	}

	/// <summary>
	/// With swapSuccess never set on this stage, the body runs every frame until the hammer is
	/// spent.
	/// </summary>
	void UpdateTutorialHammer () {
		if ( stageModeManager.resultFlag) return;

		if ( !swapSuccess) {
			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				// Sets the window flag directly instead of MessageActive, so reopening the message
				// does not bring the filter back.
				messageWindow.openFlag = true;
			}

			//チュートリアル動作
			if (stageModeManager.useHammerFlagValue == false){
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 0;
						blockManager.blocks[j, i].plateSprite.sortingOrder = -1;
						blockManager.blocks[j, i].catchForgive = false;
					}
				}
				fingers.SetActive(true);
			}else{
				// In hammer mode every block is lifted (sprite 21 over plate 20), the finger
				// hides, and the hammer button is put back at its starting position each frame.
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 21;
						blockManager.blocks[j, i].plateSprite.sortingOrder = 20;
					}
				}
				fingers.SetActive(false);
				stageModeManager.hammerObject.transform.localPosition = hammerPos;
			}

			//ハンマーを使用したらチュートリアル終了
			if(hammerPoint != SaveData.Instance.puzzleHammer)JudgeTimingTutorialHammer();
		}
	}

	/// <summary>
	/// Ends stage 8: full board reset to order 0 with plates at -1, all blocks catchable, message
	/// and filter closed, and the item footer hidden.
	/// </summary>
	void JudgeTimingTutorialHammer () {
		updateFunc = UpdateDummy;

		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].plateSprite.sortingOrder = -1;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		stageModeManager.footerItem.SetActive(false);
	}

	//シャッフルチュートリアル
	void InitTutorial009 () {
		// Stage 9 in two phases: shuffle first, then color hammer. The hammer button is hidden,
		// and the shuffle button takes the color hammer's x before the color hammer takes the
		// hammer's x; swapping these two lines would put both at the same x. At least one of each
		// item is granted, and both stocks are noted.
		if ( StageData.stageNumber != 9 || SaveData.Instance.puzzleList.Count >= 9) return;

		stageModeManager.hammerObject.SetActive(false);

		stageModeManager.shuffleObject.transform.SetLocalPositionX(stageModeManager.colorHammerObject.transform.localPosition.x);
		stageModeManager.colorHammerObject.transform.SetLocalPositionX(stageModeManager.hammerObject.transform.localPosition.x);

		// Background x for this stage's layout. Update resets it to 310 whenever fewer than 8
		// puzzles are saved.
		stageModeManager.footerBackground.transform.SetLocalPositionX(230f);

		updateFunc = UpdateTutorial009_01;
		MessageActive = true;

		menuFilter.SetActive(false);
		messageText.text = Localization.GetText("t583");

		messageObject.transform.localPosition = Vector3.up * 230f;

		SetFinger( new Vector3(114f,-265f,0f), new Vector3(114f,-265f,0f), new Vector3(0,0,-180f), true);

		if(SaveData.Instance.puzzleShuffle <= 0) SaveData.Instance.puzzleShuffle = 1;
		if(SaveData.Instance.puzzleColorHammer <= 0) SaveData.Instance.puzzleColorHammer = 1;

		colorHammerPoint = SaveData.Instance.puzzleColorHammer;
		shufflePoint = SaveData.Instance.puzzleShuffle;
	}

	/// <summary>
	/// Starts the color hammer phase. It runs right after UpdateTutorial009_01 has set
	/// colorHammmerCount to 0 in the same frame, so the count here goes from 0 to 1 and the color
	/// hammer button opens. The finger moves to x = 192, where the color hammer button now sits.
	/// </summary>
	void InitTutorial009_02 () {
		stageModeManager.colorHammmerCount++;
		stageModeManager.colorHammerButton.interactable = true;
		updateFunc = UpdateTutorial009_02;
		MessageActive = true;
		menuFilter.SetActive(false);
		messageText.text = Localization.GetText("t584");

		messageObject.transform.localPosition = Vector3.up * 230f;

		SetFinger( new Vector3(192f,-265f,0f), new Vector3(192f,-265f,0f), new Vector3(0,0,-180f), true);
	}

	/// <summary>
	/// Shuffle phase. Each frame it clears colorHammmerCount and disables the color hammer and
	/// hammer buttons, so only shuffle can be used. Layering and catching follow tutorialShuffle in
	/// the same way as the stage-8 hammer step.
	/// </summary>
	void UpdateTutorial009_01 () {
		if ( stageModeManager.resultFlag) return;

		if ( swapSuccess) {
			return;
		} else {

			stageModeManager.colorHammmerCount = 0;
			stageModeManager.colorHammerButton.interactable = false;
			stageModeManager.hammerButton.interactable = false;

			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				messageWindow.openFlag = true;
			}

			// count is set to 1 by JudgeTimingTutorial009_01 after a shuffle; the color hammer
			// phase waits until shuffleAnime has finished.
			if(!stageModeManager.shuffleAnime  && count == 1 ){
				InitTutorial009_02();
			}
			
			//チュートリアル動作
			if (stageModeManager.tutorialShuffle == false){
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 0;
						blockManager.blocks[j, i].plateSprite.sortingOrder = -1;
						blockManager.blocks[j, i].catchForgive = false;
					}
				}
				fingers.SetActive(true);
			}else{
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 21;
						blockManager.blocks[j, i].plateSprite.sortingOrder = 20;
					}
				}
				fingers.SetActive(false);
			}
			// A change in shuffle stock means a shuffle was used. The switch itself happens on a
			// later frame, through the count check above.
			if( shufflePoint != SaveData.Instance.puzzleShuffle) JudgeTimingTutorial009_01();
		}
	}
	/// <summary>
	/// Color hammer phase. It keeps the hammer button off and uses useColorHammerFlagValue to
	/// switch between the locked board and the lifted board.
	/// </summary>
	void UpdateTutorial009_02 () {
		if ( stageModeManager.resultFlag) return;

		if ( swapSuccess) {
			return;
		} else {

			stageModeManager.hammerButton.interactable = false;

			if ( blockManager.releaseTotal == 0 && blockManager.comboCount == 0) {
				messageWindow.openFlag = true;
			}
			//チュートリアル動作
			if (stageModeManager.useColorHammerFlagValue == false){
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 0;
						blockManager.blocks[j, i].plateSprite.sortingOrder = -1;
						blockManager.blocks[j, i].catchForgive = false;
					}
				}
				fingers.SetActive(true);
			}else{
				for (int i=0; i<blockManager.blockTotalX; i++) {
					for (int j=0; j<blockManager.blockTotalY; j++) {
						blockManager.blocks[j, i].sprite.sortingOrder = 21;
						blockManager.blocks[j, i].plateSprite.sortingOrder = 20;
					}
				}
				fingers.SetActive(false);
			}

			//ハンマーを使用したらチュートリアル終了
			if( colorHammerPoint != SaveData.Instance.puzzleColorHammer) JudgeTimingTutorial009_02();
		}
	}

	/// <summary>
	/// Ends the shuffle phase. The step stays UpdateTutorial009_01, and setting count to 1 is what
	/// lets that step start the next phase.
	/// </summary>
	void JudgeTimingTutorial009_01 () {

		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].plateSprite.sortingOrder = -1;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		count = 1;

	}
	/// <summary>
	/// Ends stage 9: idle step, board reset and catchable, message closed, item footer hidden.
	/// </summary>
	void JudgeTimingTutorial009_02 () {
		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].plateSprite.sortingOrder = -1;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		stageModeManager.footerItem.SetActive(false);

	}

	/// <summary>
	/// Stage 10: hides the item footer, lights the hinder blocks once, and pins the hint to
	/// blocks[4,4] and blocks[5,4] every frame until the first judge.
	/// </summary>
	void InitTutorial010 () {
		if ( StageData.stageNumber != 10 || SaveData.Instance.puzzleList.Count >= 10) return;

		stageModeManager.footerItem.SetActive(false);
		InitUpdateTutorial010();
		updateFunc = UpdateTutorial010;
		SetFinger(new Vector3(32f,38.5f,0f), new Vector3(32f,-14.5f,0f), Vector3.forward * 60f, true);

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorial010"));
	}

	void InitUpdateTutorial010 () {
		if ( stageModeManager.resultFlag) return;
		MessageActive = true;

		messageText.text = Localization.GetText("t435");
		flag = true;
	}

	void UpdateTutorial010 () {
		if ( flag) {
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					// Hinder blocks go to 20, the same order as the hint pair, so they show above
					// the filter beside it.
					if ( blockManager.blocks[i,j].type == (int)BlockManager.Type.Hinder) blockManager.blocks[i,j].sprite.sortingOrder = 20;
				}
			}
			flag = false;
		}

		blockManager.hintBlockA = blockManager.blocks[4,4];
		blockManager.hintBlockB = blockManager.blocks[5,4];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockB.sprite.sortingOrder = 20;

			blockManager.hintMark.sortingOrder = 22;

			blockManager.blocks[5,3].sprite.sortingOrder = 20;
			blockManager.blocks[5,5].sprite.sortingOrder = 20;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}

	}

	/// <summary>
	/// Ends stage 10 at the first judge: idle step, board reset and catchable, message closed,
	/// hintTime back to 5.
	/// </summary>
	void JudgeTimingTutorial010 () {

		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		blockManager.hintTime = 5f;
	}

	/// <summary>
	/// Sets catchForgive on every block; SwapSuccessTutorial passes false to lock the board between
	/// a good swap and the next judge.
	/// </summary>
	void SetForgive ( bool flag) {
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].catchForgive = flag;
			}
		}
	}

	/// <summary>
	/// Stage 15: the message is placed at y = 281 with a still finger at (175, 358) turned 300
	/// degrees.
	/// </summary>
	void InitTutorial015 () {
		if( StageData.stageNumber != 15 || SaveData.Instance.puzzleList.Count >= 15) return;
		InitUpdateTutorial015();
		updateFunc = UpdateTutorial015;
		messageObject.transform.localPosition = Vector3.up * 281f;
		SetFinger(new Vector3(175f,358f,0f), Vector3.zero, Vector3.forward * 300f, false);

	}

	void InitUpdateTutorial015 () {
		if ( stageModeManager.resultFlag) return;
		MessageActive = true;

		messageText.text = Localization.GetText("t436");
	}

	/// <summary>
	/// A tap while the message is open closes it.
	/// </summary>
	void UpdateTutorial015 () {
		if ( MessageActive && Input.GetMouseButtonDown(0)) {
			MessageActive = false;
		}
	}

	//飛ばしパズル
	void InitTutorial034 () {
		// Stage 34: lights blackhole-keep blocks once, then pins the hint to blocks[1,7] and
		// blocks[2,7] every frame until the first judge, with the finger dragging upward from y =
		// 194.5 to 142.5.
		if ( StageData.stageNumber != 34 || SaveData.Instance.puzzleList.Count >= 34) return;

		stageModeManager.footerItem.SetActive(false);
		InitUpdateTutorial034();
		updateFunc = UpdateTutorial034;

		SetFinger(new Vector3(188f,194.5f,0f), new Vector3(188f,142.5f,0f), Vector3.forward * 60f, true);

		blockManager.judgeTimingCallMethodList.Add(new CallMethod(gameObject, "JudgeTimingTutorial034"));
	}

	void InitUpdateTutorial034 () {
		if ( stageModeManager.resultFlag) return;
		MessageActive = true;

		messageText.text = Localization.GetText("t437");
		flag = true;
	}

	void UpdateTutorial034 () {
		if ( flag) {
			for ( int i=0; i<blockManager.blockTotalY; i++) {
				for ( int j=0; j<blockManager.blockTotalX; j++) {
					if ( blockManager.blocks[i,j].type == (int)BlockManager.Type.BlackHoleKeep){
						blockManager.blocks[i,j].sprite.sortingOrder = 20;
						blockManager.blocks[i,j].hideSprite.sortingOrder = 21;
					}
				}
			}
			flag = false;
		}

		blockManager.hintBlockA = blockManager.blocks[1,7];
		blockManager.hintBlockB = blockManager.blocks[2,7];

		if (blockManager.hintBlockA != null) {
			blockManager.hintTime = 0.1f;
			blockManager.cantSameCheckFlag = false;

			blockManager.hintBlockA.sprite.sortingOrder = 20;
			blockManager.hintBlockB.sprite.sortingOrder = 20;

			blockManager.hintMark.sortingOrder = 22;

			for (int i=0; i<blockManager.blockTotalX; i++) {
				for (int j=0; j<blockManager.blockTotalY; j++) {
					if ( blockManager.blocks[j, i] != blockManager.hintBlockA && blockManager.blocks[j, i] != blockManager.hintBlockB) blockManager.blocks[j, i].catchForgive = false;
					else blockManager.blocks[j, i].catchForgive = true;
				}
			}
		}

	}

	/// <summary>
	/// Ends stage 34 in the same way JudgeTimingTutorial010 ends stage 10.
	/// </summary>
	void JudgeTimingTutorial034 () {

		updateFunc = UpdateDummy;
		for ( int i=0; i<blockManager.blockTotalY; i++) {
			for ( int j=0; j<blockManager.blockTotalX; j++) {
				blockManager.blocks[i,j].sprite.sortingOrder = 0;
				blockManager.blocks[i,j].catchForgive = true;
			}
		}
		MessageActive = false;

		blockManager.hintTime = 5f;
	}
}
