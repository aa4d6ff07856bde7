/*
 * Holds one Global object that persists across scene loads, plus static settings, tuning constants
 * and animation durations. GetInstance returns the current instance or builds one. Awake keeps the
 * first instance, loads saved values from PlayerPrefs and destroys later copies. ReadGameInfo and
 * SaveGameInfo map the three instance fields to the "FirstPlaying", "Sound" and "Score" keys.
 */
using UnityEngine;

public class Global : MonoBehaviour
{
    private static Global instance;
    public int iScore;
    public bool bFirstPlaying = true;
    public bool bEffect = true;

    public int SCENE_ID;

    /// Original Game Setting variables
    public static bool Addition = true;
    public static bool Division = true;
    public static bool Multiple = true;
    public static bool Substraction = true;
    public static int TimeLimit = 60;
    public static int PauseLimit = 2;

    //Game mode options
    public static float DecayRate = 0.025f;
    public static int NegativePoints = 25;
    public static float MeterDrain = 0.25f;

    /// <Game Constant>    
    public static int BUBBLE_CNT = 6;
    public static int MAX_CNT_IN_LINE = 10;
    public static int FORCE = 50000;
    public static float FIX_BUBBLE_COLLIDER_SIZE = 23.5f;
    public static float SHOOTING_BUBBLE_COLLIDER_SIZE = 10;

    /// <Animation Time>
    public static float NEXT_TO_CURRENT_TIME = 0.05f;
    public static float BUBBLE_SCALE_TIME = 0.2f;
    public static float BUBBLESET_MOVE_TIME = 0.3f;
    public static float BUBBLE_FALL_TIME = 1;
    public static float BUBBLEBOARD_DOWN_TIME = 0.5f;
    public static float TIP_SCALE_TIME = 0.2f;
    public static float SCORE_TIME = 0.7f;
    public static float COMBO_TIME = 1.2f;
    public static float SHAKE_TIME = 0.01f;


    public static Global GetInstance()
    {
        // With no instance yet, a new object named Global is made; AddComponent runs Awake on it,
        // which registers it and loads the saved values.
        if (instance == null)
        {
            GameObject container = new GameObject("Global");
            instance = container.AddComponent<Global>();
        }

        return instance;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            ReadGameInfo();
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Later copies, such as one placed in a reloaded scene, are destroyed so only the
            // first instance and its loaded state remain.
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Missing keys default to first play and sound on, with score 0; any stored value other than 1
    /// reads as false.
    /// </summary>
    public void ReadGameInfo()
    {
        //Get game data from player prefs
        bFirstPlaying = PlayerPrefs.GetInt("FirstPlaying", 1) == 1 ? true : false;
        
        bEffect = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
        iScore = PlayerPrefs.GetInt("Score", 0);
    }

    public void SaveGameInfo()
    {
        // Booleans are written as 1 or 0, the form ReadGameInfo decodes.
        PlayerPrefs.SetInt("FirstPlaying", bFirstPlaying ? 1 : 0);
        PlayerPrefs.SetInt("Score", iScore);
        PlayerPrefs.SetInt("Sound", bEffect ? 1 : 0);
    }
}
