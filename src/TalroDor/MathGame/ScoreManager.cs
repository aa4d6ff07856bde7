using UnityEngine;

namespace TalroDor.MathGame
{
    /// <summary>
    /// Keeps the last round's score and level and the best score in PlayerPrefs.
    /// </summary>
    public static class ScoreManager
    {
        public static void SaveScore(int score, int level)
        {
            PlayerPrefs.SetInt("LastScore", score);
            PlayerPrefs.SetInt("LastLevel", level);

            // Only a score above the best is a new best; a tie is not.
            bool isBest = score > GetBestScore();
            if (isBest)
            {
                PlayerPrefs.SetInt("BestScore", score);
            }
            PlayerPrefs.SetInt("LastScoreIsBest", isBest ? 1 : 0);
        }

        public static int GetLastScore()
        {
            return PlayerPrefs.GetInt("LastScore", 0);
        }

        public static int GetLastLevel()
        {
            return PlayerPrefs.GetInt("LastLevel", 0);
        }

        public static int GetBestScore()
        {
            return PlayerPrefs.GetInt("BestScore", 0);
        }

        public static bool GetLastScoreIsBest()
        {
            return PlayerPrefs.GetInt("LastScoreIsBest", 0) == 1;
        }
    }
}
