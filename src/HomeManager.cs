/*
 * Drives the home scene. Awake loads saved info through Global, marks SCENE_ID 0 and shows the
 * effect toggle and the high score. Update keeps the play button pulsing. OnClickMultiplayer shows
 * a splash panel, resets timeScale, destroys this manager and launches Skillz with a
 * SkillzGameController, which loads the scenes when a match begins or Skillz exits. The other
 * handlers play a click and then open the store review page, toggle sound effects, or, for the
 * Facebook invite, do nothing more.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SkillzSDK;

public class HomeManager : MonoBehaviour
{

	public static float MIN_SCALE = 0.8f;
    public Button btnPlay;
	public Image imgEffectOn;
	public Image imgEffectOff;
	
	public SoundManager soundManagerPrefab;
	/// <summary>
	/// Static copy of soundManagerPrefab made in Awake; every button handler plays its click
	/// through it.
	/// </summary>
	public static SoundManager soundManager;
	
	public Text txtHighScore;

	void Awake ()
	{
		Global.GetInstance().ReadGameInfo();
		Global.GetInstance().SCENE_ID = 0;
		
		imgEffectOn.enabled	= Global.GetInstance().bEffect;
		imgEffectOff.enabled= !Global.GetInstance().bEffect;
		
		txtHighScore.text = Global.GetInstance().iScore.ToString();
		
		soundManager = soundManagerPrefab;
	}


	// Use this for initialization
	void Start ()
	{
	}



	// Update is called once per frame
	void Update ()
	{
        // PingPong of Time.time*0.2 over a 0.1 range rises for 0.5 s and falls for 0.5 s, so the
        // scale swings between 0.8 and 0.9 once per second.
        float newScale = MIN_SCALE + Mathf.PingPong(Time.time*0.2f, 0.1f);
        btnPlay.transform.localScale = new Vector3(newScale, newScale, newScale);
	}
	
	public void OnClickMultiplayer() {
		GameObject splash = GameObject.Find("Canvas").transform.Find("Panel_Splash").gameObject;
		splash.SetActive(true);
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		// Resets timeScale in case an earlier pause left it at 0.
		Time.timeScale = 1.0f;
		// This manager is removed before Skillz is launched, so its handlers cannot run again in
		// this scene.
		Destroy(gameObject);
		SkillzCrossPlatform.LaunchSkillz(new SkillzGameController());
	}

    public void GetSkillzMatchParams()
    {
        SkillzCrossPlatform.GetMatchRules();
    }

    public void AbortSkillzMatch()
    {
        SkillzCrossPlatform.AbortMatch();
    }
	
	public void OnClickRateUs() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		Application.OpenURL("http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APP_STORE_ID&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8");
	}
	
	public void OnClickFacebookInvite() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
	}

	public void OnClickAudio() {
		soundManager.PlaySfx(SfxIndex.SFX_BUTTON_CLICK);
		Global.GetInstance().bEffect = !Global.GetInstance().bEffect;
		Global.GetInstance().SaveGameInfo();
		imgEffectOn.enabled	= Global.GetInstance().bEffect;
		imgEffectOff.enabled= !Global.GetInstance().bEffect;
	}
	
}
