/*
 * Shows the splash scene for three seconds, then loads MainScene, while pulsing the btnPlay text
 * between 0.8 and 0.9 scale as the home screen does.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashCS : MonoBehaviour {
    public static float MIN_SCALE = 0.8f;
    
    public Text btnPlay;

    // Use this for initialization
    void Start () {
        StartCoroutine(GotoMenu());
	}

    IEnumerator GotoMenu()
    {
        // WaitForSeconds uses scaled time, so this delay never ends while Time.timeScale is 0.
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene("MainScene");
    }

    // Update is called once per frame
    void Update () {
        float newScale = MIN_SCALE + Mathf.PingPong(Time.time*0.2f, 0.1f);
        btnPlay.transform.localScale = new Vector3(newScale, newScale, newScale);
    }
}
