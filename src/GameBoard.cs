/*
 * Runs the bubble-shooter board. Pressing aims an arrow at the pointer, and releasing shoots the
 * current bubble. Once a shot bubble is handed to CheckForSameBubble, a flood fill over hex
 * neighbours pops groups of three or more, HandleFallBubbles drops whatever lost its link to row
 * 0, and NextToCurrent slides the next bubble into place. bCanTouch gates shooting: Shoot clears
 * it, and CreateNewGame or NextToCurrent sets it again. The bubbles' check flags and the
 * sameBubble and scoreBubble lists are shared scratch state, so each search first resets the flags
 * with bubbleBoard.SetCheck(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems; // 이벤트 인터페이스를 사용하기 위해서 꼭 넣어줘야 한다.
public class GameBoard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public static GameBoard instance = null;

	public BubbleSet prefabBubbleSet;
	public Bubble prefabBubble;
	public PopAnim prefabPopAnim;

	/// <summary>
	/// Board corners in the centred canvas units that ConvertToCanvas returns; the bottom edge at y
	/// -350 bounds taps and aiming.
	/// </summary>
	public static Vector2 BOARD_LEFT_BOTTOM = new Vector2 (-270, -350);
	public static Vector2 BOARD_RIGHT_TOP = new Vector2 (270, 365);

	/// <summary>
	/// While the pointer is dragged, the target is drawn this far above the finger.
	/// </summary>
	public static float FINGER_DELTA = 100;
	public static float BUBBLE_WIDTH = 47;
	public static float BUBBLE_HEIGHT = 47;

	public Image imgGameBoard = null;
	public BubbleBoard bubbleBoard = null;
	public Image imgTarget = null;
	public Transform trTarget = null;
	public Transform trArrow = null;
	public Sprite[] sprBubble;
	public Image[] imgMissBubbleOn;
	public Image[] imgMissBubbleOff;

	/// <summary>
	/// Shots left without a pop before new rows arrive; reset to 5, 3 or 1 as iMissIndex cycles.
	/// </summary>
	public int iMisses = 5;

	public bool bCanTouch = false;
	public bool bTouched = false;
	public Vector3 vArrowDirection;

	public List<BubbleSet> lstBubbleSet = null;

	public Color[] colorBubble = new Color[6];
	public List<Bubble> sameBubble = new List<Bubble>();
	public List<ScoreBubble> scoreBubble = new List<ScoreBubble>();
	/// <summary>
	/// Six neighbour offsets for each of two row layouts; FindSameBubble and FindFallBubbles use
	/// table 0 for extruded sets and table 1 otherwise.
	/// </summary>
	public IntVector[,] vecAround = new IntVector[2,6];

	public int iMissIndex = 0;

	public Transform trStartBubble;
	public Transform trCurrentBubble;
	public RectTransform rcTrCanvas;
	public Transform trBubble;

	public bool bGameStarted = false;

	public Image imgTip;


	public Vector3 touchPos;
	public bool isPopping = false;

	public Bubble nextBubble = null;
	public Bubble currentBubble = null;

	/// <summary>
	/// Falls back to a scene search when Awake has not yet set instance, and returns null if no
	/// GameBoard exists.
	/// </summary>
	public static GameBoard GetInstance{
		get{
			if (instance == null) {
				instance = FindObjectOfType (typeof(GameBoard)) as GameBoard;
				if (instance == null) {
					return null;
				}
			}
			return instance;
		}
	}
	void Awake ()
	{
		instance = this;

		bTouched = false;

		bGameStarted = false;

		Bubble.bFirst = true;
		nextBubble = Bubble.Create (BubbleMode.NEXT, -1, -1, -1, false);
		currentBubble = Bubble.Create (BubbleMode.CURRENT, -1, -1, -1, false);

		// The two tables differ only in entries 3 and 5, whose second component is -1 for extruded
		// rows and +1 for the others, because alternate rows are offset.
		vecAround [0, 0] = new IntVector (0, 1);
		vecAround [0, 1] = new IntVector (0, -1);
		vecAround [0, 2] = new IntVector (-1, 0);
		vecAround [0, 3] = new IntVector (-1, -1);
		vecAround [0, 4] = new IntVector (1, 0);
		vecAround [0, 5] = new IntVector (1, -1);

		vecAround [1, 0] = new IntVector (0, 1);
		vecAround [1, 1] = new IntVector (0, -1);
		vecAround [1, 2] = new IntVector (-1, 0);
		vecAround [1, 3] = new IntVector (-1, 1);
		vecAround [1, 4] = new IntVector (1, 0);
		vecAround [1, 5] = new IntVector (1, 1);

		colorBubble [0] = new Color (2f / 255, 15f / 255, 198f / 255);
		colorBubble [1] = new Color (19f / 255, 180f / 255, 29f / 255);
		colorBubble [2] = new Color (255f / 255, 0f / 255, 210f / 255);
		colorBubble [3] = new Color (228f / 255, 0f / 255, 0f / 255);
		colorBubble [4] = new Color (255f / 255, 255f / 255, 79f / 255);
		colorBubble [5] = new Color (255f / 255, 90f / 255, 0f / 255);

	}
		

	// Use this for initialization
	void Start () {
	}
	
	void FixedUpdate () {
		if (!GameManager.GetInstance.bPause && GameManager.GetInstance.bGameActive && bTouched) {
			UpdateTarget ();
		}
	}

	public void CreateNewGame() {
		bCanTouch = true;
		bGameStarted = true;

		imgTarget.enabled = false;
	}

	public void ShowTip() {
		// Zeroes Bubble's per-color counters before the 8 by 11 starting grid is built.
		for (int i=0; i<Global.BUBBLE_CNT; i++) {
			Bubble.COLOR_BUBBLE_CNT [i] = 0;
		}
		Bubble.bFirst = true;
		for (int j=0; j<8; j++) {
			for (int c=0; c<11; c++) {
				Bubble bbl = Bubble.Create (BubbleMode.NORMAL, Bubble.CreateColorID (), j, c, false);
				bbl.AddCollider (false);
			}
		}
		Bubble.bFirst = false;

		// The tip shows only on the first play; the flag is cleared and saved at once, and the tip
		// hides after 5 seconds or on the next press.
		if (Global.GetInstance ().bFirstPlaying) {
			imgTip.enabled = true;
			imgTip.transform.localScale = Vector3.zero;
			iTween.ScaleTo (imgTip.gameObject, iTween.Hash ("scale", Vector3.one, "islocal", true, "time", Global.TIP_SCALE_TIME));
			Global.GetInstance ().bFirstPlaying = false;
			Global.GetInstance ().SaveGameInfo ();
			StartCoroutine ("HideTip");

		}
	}

	IEnumerator HideTip() {
		yield return new WaitForSeconds (5);
		imgTip.enabled = false;
	}

	/// <summary>
	/// On a full board this disables touch, starts GameManager's ShowLeftTime countdown and shakes
	/// the board; callers use the result to skip their follow-up.
	/// </summary>
	public bool CheckGameOver() {
		if (bubbleBoard.CheckGameOver ()) {
			bCanTouch = false;
			GameManager.GetInstance.StartCoroutine ("ShowLeftTime", GameManager.TIME_BOARD_IS_FULL);

			// shake animation
			bubbleBoard.StartCoroutine ("ShakeAnimation");

			return true;
		}

		return false;
	}

	public void AddScore(Vector2 pos, int amount, int colorindex, bool combo = false, bool comboscore = false) {
		Score tscore = Instantiate (GameManager.GetInstance.prefabTxtScore);
		tscore.Create (pos, amount, colorBubble [colorindex], combo, comboscore);
	}

	public void UpdateTarget ()
	{
		Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		pos = ConvertToCanvas (pos);
		// Clamps y to at least -442 (-350 - 100 + 8), so after the 100 drag offset the target sits
		// at -342, just inside the board bottom.
		if (pos.y < BOARD_LEFT_BOTTOM.y - FINGER_DELTA + 8) {
			pos.y = BOARD_LEFT_BOTTOM.y - FINGER_DELTA + 8;
		}

		// The result is a tap only while the pointer is exactly where it was pressed; any drag
		// aims 100 units higher.
		if (!IsTap (pos)) {
			pos.y += FINGER_DELTA;
		}

		vArrowDirection = UpdateDirection (pos);
	}

	public Vector3 UpdateDirection (Vector3 inputPos)
	{
		trTarget.localPosition = inputPos;

		// A target below the arrow is mirrored upward, so shots never point down. For example, an
		// offset of (30, -40) becomes (30, 40), normalized to (0.6, 0.8), for an angle of about
		// -36.9 degrees.
		Vector3 tvec = inputPos - trArrow.localPosition;
		tvec.z = 0.0f;
		if (tvec.y < 0) {
			tvec.y = Mathf.Abs (tvec.y);
		}

		tvec.Normalize ();

		// The minus turns the arrow the way Unity's z rotation goes. y is never negative here, but
		// a y of exactly 0 gives an infinite ratio and a ±90 degree angle.
		float angle = -Mathf.Rad2Deg * Mathf.Atan (tvec.x / tvec.y);
		trArrow.localEulerAngles = new Vector3 (0, 0, angle);

		return tvec;
	}

	public bool IsTap (Vector3 inputPos)
	{
		// Exact float equality means any movement since OnPointerDown, or a press below the board
		// bottom, is not a tap.
		if ((touchPos.x == inputPos.x) && (touchPos.y == inputPos.y) && (inputPos.y >= BOARD_LEFT_BOTTOM.y)) {
			return true;
		}
		return false;
	}

	public void OnPointerDown (PointerEventData eventData)
	{
		if (GameManager.GetInstance.bPause || !GameManager.GetInstance.bGameActive)
			return;
		if (imgTip.enabled) {
			imgTip.enabled = false;
		}
		// The target and touchPos are set before the bCanTouch check, so FixedUpdate keeps aiming
		// during a flight even though this immediate update is skipped.
		imgTarget.enabled = true;
		bTouched = true;

		Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		touchPos = ConvertToCanvas (pos);

		if (!bCanTouch)
			return;

		UpdateTarget ();
	}

	public void OnPointerUp (PointerEventData eventData)
	{
		// The hold ends before the pause check, so a release while paused still stops aiming but
		// fires nothing.
		imgTarget.enabled = false;
		bTouched = false;
		if (GameManager.GetInstance.bPause || !GameManager.GetInstance.bGameActive)
			return;

		if (!bCanTouch)
			return;

		Shoot ();
	}

	public void Shoot ()
	{
		GameManager.soundManager.PlaySfx (SfxIndex.SFX_SHOOT);
		// Clearing bCanTouch first blocks another shot until NextToCurrent restores it; zeroing z
		// keeps the flight in the board plane.
		bCanTouch = false;
		currentBubble.UpdateMode (BubbleMode.SHOOTING);
		vArrowDirection.z = 0.0f;
		currentBubble.Shoot (vArrowDirection);
	}
		
	IEnumerator NextToCurrent() {

		// The next color is drawn before the check; if BubbleColorCnt returns 0, the coroutine
		// ends with no swap and bCanTouch stays false.
		int color = Bubble.CreateColorID ();

		if (Bubble.BubbleColorCnt () == 0) {
			yield break;
		}
			
		iTween.MoveTo (nextBubble.gameObject, iTween.Hash (
			"position", trCurrentBubble.position,
			"easetype", iTween.EaseType.linear,
			"time", Global.NEXT_TO_CURRENT_TIME));

		yield return new WaitForSeconds (Global.NEXT_TO_CURRENT_TIME);

		// The swap waits for the tween to end, so the bubble that just moved becomes current and a
		// fresh next bubble is created.
		currentBubble = nextBubble;
		currentBubble.UpdateMode (BubbleMode.CURRENT);
		nextBubble = Bubble.Create (BubbleMode.NEXT, color, -1, -1, false);
		bCanTouch = true;
	}

	public Vector3 ConvertToCanvas(Vector3 pos) {
		// The canvas origin is its centre: on a 720-wide canvas, viewport x 0.75 gives 0.75 * 720
		// - 360 = 180, and z passes through unchanged.
		Vector2 ViewportPosition = Camera.main.WorldToViewportPoint (pos);
		return new Vector3 (
			ViewportPosition.x * rcTrCanvas.sizeDelta.x - rcTrCanvas.sizeDelta.x * 0.5f,
			ViewportPosition.y * rcTrCanvas.sizeDelta.y - rcTrCanvas.sizeDelta.y * 0.5f,
			pos.z);
	}

	IEnumerator AddNewBubbleSet() {
		bool gameover = false;
		// check cnt of bubble
		int cnt = 7 - Bubble.BubbleColorCnt ();

		// Adds 7 minus BubbleColorCnt rows, or none when that value is 7 or more; 4 gives 3 rows,
		// each followed by BUBBLEBOARD_DOWN_TIME / 3, so the whole drop lasts
		// BUBBLEBOARD_DOWN_TIME.
		for (int i=0; i<cnt; i++) {
			// add new line
			BubbleSet bubbleset = BubbleSet.Create ();
			// The last argument is true only for the first row, and only when the row count is
			// odd.
			bubbleBoard.AddNew (bubbleset, true, cnt,
				cnt % 2 == 1 && i == 0);

			// create new bubbles
			for (int j=0; j<11; j++) {
				Bubble bbl = Bubble.Create (BubbleMode.NORMAL, Bubble.CreateColorID (), 0, j, false);
				bbl.AddCollider (false);
			}

			// check fall bubbles
			HandleFallBubbles ();

			yield return new WaitForSeconds (Global.BUBBLEBOARD_DOWN_TIME / cnt);

			// gameover
			if (CheckGameOver ()) {
				gameover = true;
				break;
			}
		}

		if (!gameover)
			StartCoroutine ("NextToCurrent");
	}

	public void CheckForSameBubble (Bubble bubble)
	{
		// Flags are reset so FindSameBubble can mark visited bubbles; a group of three or more
		// pops, and anything smaller counts as a miss.
		bubbleBoard.SetCheck (false);
		sameBubble.Clear ();
		FindSameBubble (bubble);
		Debug.Log ("Finished : " + sameBubble.Count);
		if (sameBubble.Count > 2) {
			// stopanim
			bubble.StartCoroutine ("ScaleAnimation", false);

			int ibubblepop = 0;
			int scorecnt = 0;
			// A running PopBubble stops before new entries are queued; entries not yet popped stay
			// in scoreBubble, and the restarted coroutine finishes them too.
			if (isPopping) {
				StopCoroutine ("PopBubble");
			}
				
			// Each bubble leaves its set's column, loses its collider and waits in scoreBubble for
			// PopBubble.
			foreach (Bubble sbbl in sameBubble) {
				BubbleSet bubbleset = sbbl.GetMyBubbleSet ();
				bubbleset.SetBubble (null, sbbl.iCol);
				// Points rise from the fourth bubble on, so a group of 5 scores 10, 10, 10, 20 and
				// 30.
				ibubblepop = 10 + (scorecnt > 2 ? scorecnt - 2 : 0) * 10;
				ScoreBubble sb = new ScoreBubble (sbbl, ibubblepop);
				scoreBubble.Add (sb);

				sbbl.RemoveCollider ();
				sbbl.transform.SetParent (transform);

				scorecnt++;
			}

			bubbleBoard.RemoveEmptyBubbleSet ();

			StartCoroutine ("PopBubble");


			// fall others
			HandleFallBubbles ();

			StartCoroutine ("NextToCurrent");
		} else {
			// stop anim
			bubble.StartCoroutine ("ScaleAnimation", false);

			if (!CheckGameOver ()) {
				if (iMisses == 0) {
					// iMissIndex steps 0, 1, 2, 0, so the allowance becomes 5, 3, 1, 5; the off
					// images show the allowance, the on images the shots left, and then new rows
					// drop in.
					iMissIndex = (iMissIndex + 1) % 3;
					iMisses = 5 - iMissIndex * 2;

					for (int i=0; i<5; i++) {
						imgMissBubbleOff [i].enabled = i < iMisses;
					}

					UpdateMissesCounter ();

					StartCoroutine ("AddNewBubbleSet");
				} else {
					iMisses--;
					UpdateMissesCounter ();

					StartCoroutine ("NextToCurrent");
				}
			} else {
				// On a full board the miss count is left alone and only the swap runs.
				StartCoroutine ("NextToCurrent");
			}
		}
	}

	/// <summary>
	/// Depth-first fill: each bubble is marked before its neighbours are visited, so none is
	/// visited twice. Rows below 0, columns outside 0 to 10, empty slots and other colors are
	/// skipped.
	/// </summary>
	public void FindSameBubble (Bubble bubble)
	{
		bubble.SetCheck (true);  // 체크함 => 검사끝냄
		sameBubble.Add (bubble);

		BubbleSet bubbleset = bubble.GetMyBubbleSet ();

		int row = bubbleBoard.GetRow (bubbleset);
		int col = bubble.iCol;

		int choose = bubbleset.bExtrude ? 0 : 1;

		for (int i = 0; i < 6; i++) {
			int nrow = row + vecAround [choose, i].row;
			int ncol = col + vecAround [choose, i].col;
			if (nrow < 0)
				continue;
			BubbleSet bubblenearset = bubbleBoard.GetBubbleSet (nrow);
			if (bubblenearset != null && ncol > -1 && ncol < 11) {
				Bubble bubblenear = bubblenearset.GetBubble (ncol);
				if (bubblenear != null && bubble.iColor == bubblenear.iColor && bubblenear.IsChecked () == false) {
					FindSameBubble (bubblenear);
				}
			} 
			
		}
	}

	IEnumerator PopBubble() {
		isPopping = true;

		// Pops the front entry every 0.07 seconds with a sound, a PopAnim and a floating score;
		// one second after the last pop, an empty board shows the congratulations.
		while (scoreBubble.Count > 0) {
			
			GameManager.soundManager.PlaySfx (SfxIndex.SFX_POP);
			ScoreBubble scbbl = scoreBubble [0];
			PopAnim popanim = Instantiate (prefabPopAnim);
			popanim.Create (scbbl.bubble.transform.position);
			AddScore (scbbl.bubble.transform.position, scbbl.score, scbbl.bubble.iColor);
			scbbl.bubble.Remove ();
			scoreBubble.Remove (scbbl);

			yield return new WaitForSeconds (0.07f);
		}

		yield return new WaitForSeconds (1f);

		if (Bubble.BubbleColorCnt () == 0) {
			GameManager.GetInstance.ShowCongrats (); 
		}


		isPopping = false;
	}

	public void UpdateMissesCounter ()
	{
		for (int i=0; i< 5; i++)
		{
			imgMissBubbleOn [i].enabled = i < iMisses;
		}
	}

	public void HandleFallBubbles ()
	{
		bubbleBoard.SetCheck (false);

		// Marks every bubble reachable from row 0 whatever its color, so anything left unmarked is
		// detached; with no row 0, nothing drops.
		BubbleSet firstbubbleset = bubbleBoard.GetBubbleSet (0);
		if (firstbubbleset == null) {
			return;
		}

		for (int i=0; i<11; i++) {
			Bubble bbl = firstbubbleset.GetBubble (i);
			if (bbl == null)
				continue;
			if (bbl.IsChecked () == false) {
				FindFallBubbles (bbl);
			}
		}

		Vector3 finpos = Vector3.zero;
		int fallcnt = 0;
		for (int i=0; i<bubbleBoard.GetCount (); i++) {
			BubbleSet bubbleset = bubbleBoard.GetBubbleSet (i);
			for (int j=0; j<11; j++) {
				Bubble bubble = bubbleset.GetBubble (j);
				if (bubble == null)
					continue;
				// Detached bubbles leave their set and play the fall animation; their positions
				// are summed for the average below.
				if (bubble.IsChecked () == false) {
					bubbleset.SetBubble (null, j);

					fallcnt++;
					// change to Fall Bubble Animation

					Vector3 pos = bubble.transform.position;
					finpos.x += pos.x;
					finpos.y += pos.y;

					bubble.StartCoroutine ("FallAnimation");
				}
			}
		}

		// Three fallen bubbles show "Combo x 3" and 300 points at their mean position.
		if (fallcnt > 0) {
			GameManager.soundManager.PlaySfx (SfxIndex.SFX_COMBO);
			finpos.x /= fallcnt;
			finpos.y /= fallcnt;

			AddScore (Vector3.zero, fallcnt, 0, true);
			AddScore (finpos, fallcnt * 100, 1, false, true);
		}

		bubbleBoard.RemoveEmptyBubbleSet ();
	}

	// 전체를 순환하면서 destroy되고 남은 bubble를 바닥에서부터 검사
	public void FindFallBubbles(Bubble bubble)
	{
		bubble.SetCheck (true);  // 검사함
		BubbleSet bubbleset = bubble.GetMyBubbleSet ();

		int row = bubbleBoard.GetRow (bubbleset);
		int col = bubble.iCol;

		int choose = bubbleset.bExtrude ? 0 : 1;

		for (int i = 0; i < 6; i++) {
			int nrow = row + vecAround [choose, i].row;
			int ncol = col + vecAround [choose, i].col;
			if (nrow < 0)
				continue;
			BubbleSet bubblenearset = bubbleBoard.GetBubbleSet (nrow);
			if (bubblenearset != null && ncol > -1 && ncol < 11) {
				Bubble bubblenear = bubblenearset.GetBubble (ncol);
				if (bubblenear != null && bubblenear.IsChecked () == false) {
					FindFallBubbles (bubblenear);
				}
			} 

		}
	}

	public void Release() {
		bubbleBoard.RemoveBubbleSets ();
	}
}
