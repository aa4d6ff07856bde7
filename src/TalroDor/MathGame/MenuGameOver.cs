/*
 * Each time this object is enabled, fills the game-over menu from ScoreManager with the last
 * level, the last score and the best score, and shows the new-best label only when the last score
 * is the best.
 */
using UnityEngine;
using UnityEngine.UI;


namespace TalroDor.MathGame
{
    public class MenuGameOver : MonoBehaviour
    {
        public Text level;
        public Text score;
        public Text bestScore;
        public GameObject newBestScoreLabel;


        void OnEnable()//on game over
        {
            level.text = ScoreManager.GetLastLevel().ToString();
            score.text = ScoreManager.GetLastScore().ToString();
            bestScore.text = ScoreManager.GetBestScore().ToString();


            // The label is set in both branches, so one left on by an earlier enable is turned off
            // again.
            bool lastScoreIsBest = ScoreManager.GetLastScoreIsBest();
            if (lastScoreIsBest)
            {
                newBestScoreLabel.SetActive(true);
            }
            else
            {
                newBestScoreLabel.SetActive(false);
            }
        }
    }
}
