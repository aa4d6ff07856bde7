/*
 * Handles the game-over scene, all from Awake. It hides the score texts, fills them in and at once
 * submits: it shows a splash panel, destroys the sound manager, reports the score to Skillz when a
 * match is in progress, and destroys its own GameObject. UpdateScore replaces the static score
 * with the "TotalScore" value from PlayerPrefs, keeps Global's high score at least that large, and
 * saves.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOverManager : MonoBehaviour
{

	public static GameOverManager instance = null;
	
	public static int score = 0;
	
	public Text txtScoreLabel;
	public Text txtScore;
	public Text txtHighScoreLabel;
	public Text txtHighScore;
	
	public SoundManager soundManager;
	
	// Use this for initialization
	void Awake ()
	{
		instance = this;
		
		txtScoreLabel.enabled			= false;
		txtScore.enabled				= false;
		txtHighScoreLabel.enabled		= false;
		txtHighScore.enabled			= false;
		
		UpdateScore();
		
		SubmitScore(); // auto submit score
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	IEnumerator Animate()
	{
		yield return new WaitForSeconds(0.2f);
		
		txtScoreLabel.enabled			= true;
		txtScore.enabled				= true;
		
		yield return new WaitForSeconds(0.2f);
		
		txtHighScoreLabel.enabled		= true;
		txtHighScore.enabled			= true;
		
		yield return new WaitForSeconds(0.2f);
	}
	

	IEnumerator AutoSubmit() {
		yield return new WaitForSeconds(5f);
		SubmitScore();
	}
	
	public void UpdateScore() {
		// Overwrites the value GameManager left in score; PlayerPrefs.GetInt returns 0 when the
		// key is absent.
		score = PlayerPrefs.GetInt("TotalScore");
	
		// Keeps the higher of the stored high score and this score, and shows it after the current
		// score.
		if (Global.GetInstance().iScore < score) {
			Global.GetInstance().iScore = score;
		}
		
		txtScore.text = score.ToString();
		
		if (Global.GetInstance().iScore < score) {
			Global.GetInstance().iScore = score;
		}
		
		txtHighScore.text = Global.GetInstance().iScore.ToString();
		
		
		Global.GetInstance().SaveGameInfo();
	}

	public void OnClickSubmit() {
		Debug.Log ("**** OnClickSubmit ****");
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		// Stops a pending AutoSubmit by name so the timed path does not submit a second time.
		StopCoroutine("AutoSubmit");
		SubmitScore();
			
	}

	public void SubmitScore()
	{
		// show splash play scene
		GameObject splash = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
		splash.SetActive(true);
		
		// destroy sound
		Destroy(soundManager.gameObject);
		
		if (SkillzCrossPlatform.IsMatchInProgress())
		{
			SkillzCrossPlatform.ReportFinalScore(score);
		}
		Destroy(gameObject);
	}
}
