using UnityEngine;
using UnityEngine.SceneManagement;

namespace MenuRalvera
{
    /// <summary>
    /// Leaves the math round for the game-over scene, which reports the saved TotalScore.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        public void GoToMenu()
        {
            SceneManager.LoadScene("GameOverScene");
        }
    }
}
