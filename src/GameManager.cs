/*
 * Runs one timed round in the game scene. Awake resets the score and a 180-second clock, then
 * either opens the tutorial popup or starts the opening announcement. ShowLeftTime slides a
 * notification across timeBoard, and the 3-minute announcement is what sets bGameActive, asks
 * GameBoard for a new game and starts CounterTime. CounterTime counts iTime down once per unpaused
 * second and calls UpdateTime, which raises the later announcements. bPause is shared by the
 * popups and the counter. OnClickEnd, AutoGameOver and ShowGameOver all end in StartGameOverScene,
 * which passes iScore on through a static field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; GetInstance falls back to searching the scene when it is still null.
	/// </summary>
	public static GameManager instance = null;

    /// <summary>
    /// Codes passed to ShowLeftTime, not durations; TIME_3_MINUTES has no initializer, so it is 0
    /// and distinct from the codes 1 to 6 below.
    /// </summary>
    public static int TIME_3_MINUTES;
    public static int TIME_2_MINUTES = 1;
    public static int TIME_1_MINUTES = 2;
	public static int TIME_30_SECONDS = 3;
	public static int TIME_10_SECONDS = 4;
	public static int TIME_IS_UP = 5;
	public static int TIME_BOARD_IS_FULL = 6;
	
	/// <summary>
	/// Seconds left in the round; Awake resets it to 180 whatever the inspector holds.
	/// </summary>
	public int iTime = 180;

	public Text prefabTxtLeftTime;
	public Score prefabTxtScore;
	public SoundManager prefabSound;
	/// <summary>
	/// Static copy of prefabSound made in Awake; UpdateTime, the click handlers and MinuteAnimation
	/// play through it, so they rely on Awake having run.
	/// </summary>
	public static SoundManager soundManager;

	public bool bGameActive;
	public bool bPause;
	public int iScore;
	/// <summary>
	/// Score value currently on screen while ScoreCounter climbs toward iScore.
	/// </summary>
	private int iScoreFrom;
	public bool bScoreCounting;
	
	//Animation
	public Text 	txtNotification;
	public Image 	imgEffectOn;
	public Image 	imgEffectOff;
	public Image 	imgTimeWhite;
	public Image 	imgTimeRed;
	
	//UI
	public GameObject timeBoard;
	/// <summary>
	/// The popup that is open now, so OnClickPlay and OnClickContinue can close it; null when none
	/// is open.
	/// </summary>
	GameObject		panelPopup = null;
	public Text 	txtTime;
	public Text		txtScore;
	
	//Congratulation
	public Camera	MainCamera;
	public Text		txtCongratsScore;
	public Text		txtFinalScore;
	
	public Text		txtDebug;
	
	/// <summary>
	/// Returns the cached instance, or the first GameManager found in the scene, or null if there
	/// is none.
	/// </summary>
	public static GameManager GetInstance {
		get {
			if (instance==null) {
				instance = FindObjectOfType(typeof(GameManager)) as GameManager;
    			if (instance == null)
					return null;
			}
			return instance;
		}
	}
	
	void Awake ()
	{
		Application.targetFrameRate = 60;
		instance = this;
		bPause = false;
		bGameActive = false;
		
		// The two effect images mirror the saved sound-effect setting, so exactly one of them is
		// visible.
		imgEffectOn.enabled	= Global.GetInstance().bEffect;
		imgEffectOff.enabled= !Global.GetInstance().bEffect;
		
		// Marks the game scene; HomeManager sets 0 for the home scene.
		Global.GetInstance().SCENE_ID = 1;
		soundManager = prefabSound;
		
		iScore = 0;
		UpdateScore(iScore);
		
		iScoreFrom = 0;
		bScoreCounting = false;
		
		iTime = 180;
		
		imgTimeRed.enabled = false;
		imgTimeWhite.enabled = true;
		
		UpdateTime(iTime);
		
		
		// On a first play the tutorial opens instead, and the clock does not start until
		// MinuteAnimation runs, for example through OnClickPlay.
		if (Global.GetInstance().bFirstPlaying) {
			ShowTutorial();
		}
		else {
			MinuteAnimation();
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void UpdateScore(int score) {
		txtScore.text = score.ToString();
	}
	
	public void UpdateTime(int time) {
		// For 125 seconds this gives min 2 and sec 5, so "2:05"; for 45 it gives ":45", because a
		// zero minute count is left out.
		int min 	= time/60;
		int sec 	= time%60;
		txtTime.text = (min>0?min.ToString():string.Empty) + ":" + sec.ToString("00");

		// The thresholds are matched exactly, so each one fires once as CounterTime lowers iTime
		// one step at a time.
		if (time == 120) {
			soundManager.PlaySfx(SfxIndex.SFX_TICK_CLOCK);
			StartCoroutine("ShowLeftTime", TIME_2_MINUTES);
		}
		else if (time == 60) {
			soundManager.PlaySfx(SfxIndex.SFX_TICK_CLOCK);
			StartCoroutine("ShowLeftTime", TIME_1_MINUTES);
		}
		else if (time == 30) {
			soundManager.PlaySfx(SfxIndex.SFX_TICK_CLOCK);
			StartCoroutine("ShowLeftTime", TIME_30_SECONDS);
			// From 30 seconds on, the clock text stays red and the red timer image replaces the
			// white one.
			txtTime.color = Color.red;
			imgTimeRed.enabled = true;
			imgTimeWhite.enabled = false;
		}
		else if (time == 10) {
			soundManager.PlaySfx(SfxIndex.SFX_TICK_CLOCK);
			StartCoroutine("ShowLeftTime", TIME_10_SECONDS);
		}
	}
	
	void ShowTutorial() {
		// Setting bPause keeps CounterTime frozen while the tutorial is open; a second call while
		// paused does nothing.
		if (bPause) return;
		bPause = true;
		panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Tutorial").gameObject;
		panelPopup.SetActive(true);
	}

	/// <summary>
	/// Pauses the round and shows the raw score, then the doubled score with an "=" prefix, and
	/// ends the game by itself after 6 seconds.
	/// </summary>
	public void ShowCongrats() {
		bPause = true;
		panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Congrats").gameObject;
		panelPopup.SetActive(true);
		
		txtCongratsScore.text = iScore.ToString();
		
		
		// Doubles iScore in place, so the doubled value is what StartGameOverScene hands on; a
		// second call would double it again.
		iScore *= 2;
		txtFinalScore.text = "="+iScore.ToString();

		StartCoroutine("AutoGameOver");
	}
	
	IEnumerator AutoGameOver() {
		yield return new WaitForSeconds(6f);
		OnClickEnd();
	}
	
	public void MinuteAnimation() {
		soundManager.PlaySfx(SfxIndex.SFX_GAME_START);
		StartCoroutine("ShowLeftTime", TIME_3_MINUTES);
	}
	
	public void OnClickPause() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		// The click sound plays even before the round starts, but pausing is ignored until the
		// 3-minute announcement sets bGameActive.
		if (!bGameActive) return;
		bPause = true;
		panelPopup = GameObject.Find("PanelCanvas").transform.Find("Panel_Pause").gameObject;
		panelPopup.SetActive(true);
	}
	
	public void OnClickPlay() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		if (panelPopup != null) {
			panelPopup.SetActive(false);
		}
		panelPopup = null;
		
		bPause = false;
		// Each call runs the opening announcement again, which 0.25 s later creates a new board
		// and starts another CounterTime.
		MinuteAnimation();
	}
	
	public void OnClickContinue() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		if (panelPopup != null) {
			panelPopup.SetActive(false);
		}
		panelPopup = null;
		// Clearing bPause lets CounterTime resume from the next frame.
		bPause = false;
	}
	
	public void OnClickEnd() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		StartGameOverScene();
	}
	
	public void OnClickAudio() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		Global.GetInstance().bEffect = !Global.GetInstance().bEffect;
		Global.GetInstance().SaveGameInfo();
		imgEffectOn.enabled	= Global.GetInstance().bEffect;
		imgEffectOff.enabled= !Global.GetInstance().bEffect;
	}

	
	IEnumerator ShowLeftTime(int symbol) {
		// Destroys the previous notification text so a new announcement replaces it on screen.
		if (txtNotification != null) {
			StopCoroutine("ShowLeftTime");
			Destroy(txtNotification.gameObject);
		}
		Text txtLeftTime = Instantiate(prefabTxtLeftTime);
		txtNotification = txtLeftTime;
		
		txtLeftTime.transform.SetParent(timeBoard.transform);
		// The text starts 700 units left of timeBoard's local origin and slides to the centre in
		// 0.5 s.
		txtLeftTime.transform.localPosition	=new Vector3(-700,0,0);
		txtLeftTime.transform.localScale		= Vector3.one;
		
		string text = string.Empty;
		if (symbol == TIME_3_MINUTES) {
			GameBoard.GetInstance.ShowTip();
			text = "3 MINUTES LEFT";
		}
		if (symbol == TIME_2_MINUTES)	text = "2 MINUTES LEFT";
		if (symbol == TIME_1_MINUTES)	text = "1 MINUTE LEFT";
		if (symbol == TIME_30_SECONDS)	text = "30 SECONDS LEFT" ;
		if (symbol == TIME_10_SECONDS)	text = "10 SECONDS LEFT" ;
		if (symbol == TIME_IS_UP)		text = "TIME IS UP!";
		
		// A full board also sets bPause, which stops CounterTime from counting further.
		if (symbol == TIME_BOARD_IS_FULL) {
			bPause = true;
			text = "GAME OVER";
		}
		
		
		txtLeftTime.text = text;
		
		// Codes from 30 seconds on, plus time up and board full, are shown in red.
		if (symbol == TIME_30_SECONDS || symbol == TIME_10_SECONDS || symbol == TIME_IS_UP || symbol == TIME_BOARD_IS_FULL) {
			txtLeftTime.color = Color.red;
		}
		
		Vector3 posTarget=new Vector3(0,0,0);
		iTween.MoveTo(txtLeftTime.gameObject, iTween.Hash("position", posTarget, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", .5f));
		
		yield return new WaitForSeconds(.25f);
		
		// Halfway through the 0.5 s slide-in, the opening announcement starts the round.
		if (symbol == TIME_3_MINUTES) {
			bGameActive = true;
			GameBoard.GetInstance.CreateNewGame();
	        StartCoroutine("CounterTime");

		}
		
		// The text holds for about 1.75 s more, slides off past the right edge in 0.5 s and is
		// then destroyed, about 2.5 s in all.
		yield return new WaitForSeconds(.25f);
		yield return new WaitForSeconds(1.5f);
		
		posTarget=new Vector3(Screen.width+700,0,0);
		iTween.MoveTo(txtLeftTime.gameObject, iTween.Hash("position", posTarget, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", .5f));
		
		yield return new WaitForSeconds(.5f);
		Destroy(txtLeftTime.gameObject);
		

	}

	/// <summary>
	/// While paused it yields once per frame; otherwise it waits one second and checks bPause
	/// again, so a pause that starts during the wait does not cost a second. From 180, time runs
	/// out after 180 unpaused seconds, then the time-up announcement and the board shake start.
	/// </summary>
	IEnumerator CounterTime() {
        while (iTime > 0) {
			if (bPause) 		{ yield return null; }
	        else {
	        	yield return new WaitForSeconds(1f);
	        	if (bPause) continue;
		        iTime--;
		        UpdateTime(iTime);
	        }
        }
        
        StartCoroutine("ShowLeftTime", TIME_IS_UP);
		GameBoard.GetInstance.bubbleBoard.StartCoroutine("ShakeAnimation");
    }

	/// <summary>
	/// Each step adds 0.1 to tempPer and lerps the shown value toward iScore every 0.033 s, for
	/// about ten steps. For example, from 0 to 100 the first step shows 10 and the second
	/// Lerp(10,100,0.2) = 28; the end snaps to iScore exactly.
	/// </summary>
	IEnumerator ScoreCounter() {
		bScoreCounting = true;
		float tempPer = 0;
		while (tempPer < 1f) {
			tempPer += 0.1f;
			if (iScoreFrom < iScore) {
				iScoreFrom = (int)Mathf.Lerp(iScoreFrom, iScore, tempPer);
				UpdateScore(iScoreFrom);
			}
			
			yield return new WaitForSeconds(0.033f);
		}
		iScoreFrom = iScore;
		UpdateScore(iScoreFrom);
		bScoreCounting = false;
	}
	
	public void ShowGameOver() {
		bPause = true;
		// Resets timeScale to 1 so the 0.3 s WaitForSeconds in GameOver can run out even if time
		// had been frozen.
		Time.timeScale = 1.0f;
		StartCoroutine("GameOver");

	}

	IEnumerator GameOver() {
		yield return new WaitForSeconds(0.3f);
		StartGameOverScene();
	}
	
	public void StartGameOverScene() {
		// Static hand-off read by GameOverManager in the next scene.
		GameOverManager.score = iScore;
		SceneManager.LoadScene("GameOverScene");
	}
	
}
