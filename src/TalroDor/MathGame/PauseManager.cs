/*
 * Controls a limited pause for the math game. Each PauseGame call counts toward Global.PauseLimit
 * and always shows the pause canvas, but it freezes time only while calls remain; ResumeGame hides
 * the canvas and restores timeScale to 1. EndGame forwards to _gameManager.GameOver, and
 * OnClickAudio toggles and saves the effect setting and updates its two images.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TalroDor.MathGame
{
    public class PauseManager : MonoBehaviour
    {
        public Image imgEffectOn;
        public Image imgEffectOff;
        public GameObject PauseGameCanvas;

        /// <summary>
        /// Assigned in Awake, so the last PauseManager to wake is the one stored.
        /// </summary>
        public static PauseManager Instance;
        private int nPause;
        public Text PauseText;

        public GameManager _gameManager;
        
        public void PauseGame()
        {
            // Post-increment compares the count before this call. With PauseLimit 3, calls one to
            // three freeze time and show "PAUSE: 1 OF 3" up to "PAUSE: 3 OF 3"; the fourth call
            // shows "NO MORE PAUSES", and nPause keeps rising.
            if(nPause++  < Global.PauseLimit)
            {
                Time.timeScale = 0;
                PauseText.text = "PAUSE: " + nPause + " OF " + Global.PauseLimit;
            }
            else
            {
                PauseText.text = "NO MORE PAUSES";
            }
            // The canvas opens even when no pauses remain, and the game clock keeps running behind
            // it in that case.
            PauseGameCanvas.SetActive(true);
            
        }

        public void ResumeGame()
        {
            PauseGameCanvas.SetActive(false);
            // Always restores timeScale to 1, whatever it was before the pause.
            Time.timeScale = 1;
        }

        public void EndGame()
        {
            _gameManager.GameOver();
        }

        void Awake()
        {
            Instance = this;
        }
        // Use this for initialization
        void Start()
        {
			imgEffectOn.enabled	= Global.GetInstance().bEffect;
			imgEffectOff.enabled= !Global.GetInstance().bEffect;
        }

        // Update is called once per frame
        void Update()
        {

        }
		
		public void OnClickAudio() {
			Global.GetInstance().bEffect = !Global.GetInstance().bEffect;
			Global.GetInstance().SaveGameInfo();
			imgEffectOn.enabled	= Global.GetInstance().bEffect;
			imgEffectOff.enabled= !Global.GetInstance().bEffect;
		}
    }
}
