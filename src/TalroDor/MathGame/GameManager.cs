using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

using MenuRalvera;

namespace TalroDor.MathGame
{
    public class GameManager : MonoBehaviour
    {
        // Properties
        // Structs
        #region Class internal objects
        [System.Serializable]
        class Probability : IComparable<Probability>
        {
            public int key;
            public int value;

            public Probability(int newKey, int newValue)
            {
                key = newKey;
                value = newValue;
            }

            public int CompareTo(Probability other)
            {
                if (other == null) return 1;
                return other.value - value;
            }
        }

        [System.Serializable]
        class Equation
        {
            public int x;
            public int y;
            public int op;
            public int z;

            public Equation()
            {
            }

            public string OpSymbol
            {
                get
                {
                    if (op == 0) return "+";
                    else if (op == 1) return "-";
                    else if (op == 2) return "×";
                    else if (op == 3) return "÷";
                    else return "☹" + op + "☹";
                }
            }

            public string OpName
            {
                get
                {
                    if (op == 0) return "add";
                    else if (op == 1) return "sub";
                    else if (op == 2) return "mul";
                    else if (op == 3) return "div";
                    else return "☹" + op + "☹";
                }
            }

            public int Difficulty
            {
                get
                {
                    int rtn = 1;

                    if (x >= 10) ++rtn;
                    if (y >= 10) ++rtn;
                    if (z >= 10) ++rtn;
                    rtn += op;

                    return rtn;
                }
            }

            public override string ToString()
            {
                return x + OpSymbol + y + "=" + z;
            }
        }

        [System.Serializable]
        class Question
        {
            public Equation equation;
            public int missingPiece;
            public string[] answers;

            public Question()
            {
                answers = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
            }

            public override string ToString()
            {
                string missing = string.Empty;
                missing += missingPiece == 0 ? "?" : equation.x.ToString();
                missing += " ";
                missing += missingPiece == 1 ? "?" : equation.OpSymbol;
                missing += " ";
                missing += missingPiece == 2 ? "?" : equation.y.ToString();
                missing += " = ";
                missing += missingPiece == 3 ? "?" : equation.z.ToString();

                return "\n" + "QUESTION: " + equation + "\n" + missing + "\n" +
                    "- " + answers[0] + "\n" +
                    "- " + answers[1] + "\n" +
                    "- " + answers[2] + "\n" +
                    "- " + answers[3];
            }
        }
        #endregion

        public delegate void _GameOver();

        public AudioClip musicBackground;
        public AudioClip goodAnswerSound;
        public AudioClip falsedAnswerSound;
        public AudioClip TimeoutSound;
        public AudioClip CountSound;
        public AudioClip ChiereSound;

        public int numberOfPlayToShowInterstitial = 1000000;
        public string VerySimpleAdsURL = "http://store.example/ads";

        public int timeTotalGame;
        public int timeMalus;
        public int timeBonus;

        public Color NORMAL_COLOR;
        public Color GOOD_COLOR;
        public Color FAIL_COLOR;

        public Image BACKGROUND_BACK;

        public ParticleEmitter particleSuccessPrefab;

        public Text point;
        public GameObject QUESTIONS_GO;
        public GameObject BUTTONS_GO;
        public GameObject POINTS;

        public Text pointsText;


        public Text questionNumber1;
        public Text questionOperator;
        public Text questionNumber2;
        public Text questionResult;
        public Text[] reponses;

        public int level;

        public int _score = 0;
        public int GOODANSWER = 0;

        public Slider slider;
        public Text levelText;

        private Question currentQuestion;

        private Vector2 pivotPoint;

        private int _result;
        private int _number1;
        private int _number2;
        private int _operateur;

        public Text txtGlobalTime;
        public int GlobalTime = 60;

        public int TotalScore = 0;
        public int MiniScore = 100;
        public Text txtMiniScore;
        public Text txtTotalScore;
        public Text WrongAnserFF;
        public Text PopupScore;
        public Text AnswerResult;

        public GameObject pausePanel;

        public string multipleChar;

        public Image imgEffectOn;
        public Image imgEffectOff;

        public Text NowScore;
        public Text BestToday;
        public Text BestAllTime;
        public GameObject SoundButton;
        public GameObject PauseBotton;
        public GameObject CountAnim;

        private int roundTimeLimit;
        private int numAskedQuestions;
        private int NumWrongGuesses;
        private float lastTime = -1;   // Time of the last game loop, in seconds. -1 means the game just started.

        // DIFFICULTY SCALING FUNCTION DEFINITION {{{ //

        // Because the answer range formula changes between problem types, these arrays define the ranges of answers allowed by each type.
        private int[] probabilityOfAdditionProblem = { 10, 3, 5, 3, 1, 2, 3, 1, 1, 1 };
        private int[] probabilityOfSubtractionProblem = { 10, 3, 5, 3, 1, 2, 3, 1, 1, 1 };
        private int[] probabilityOfMultiplicationProblem = { 1, 1, 3, 2, 1, 3, 5, 2, 3 };
        private int[] probabilityOfDivisionProblem = { 1, 1, 3, 2, 1, 3, 5, 2, 3, 3 };

        // Each array is {min1, max1, min2, max2}.  This allows the operands x and y to be somewhat independent, but still scale.
        private int[] additionNumberRange = { 1, 10, 1, 10 };                      // {1,9}+{1,9}={2,18} eg: 4 + 9  = 13
        private int[] subtractionNumberRange = { 1, 10, 1, 10 };                   // {1,9}-{1,9}={0,8}  eg: 8 - 3  = 5
        private int[] multiplicationNumberRange = { 2, 10, 2, 10 };                // {2,9}*{2,9}={4,81} eg: 7 * 4  = 28
        private int[] divisionNumberRange = { 2, 10, 2, 10 };                      // {2,9}/{2,9}={1,9}  eg: 15 / 3 = 5

        // }} DIFFICULTY SCALING FUNCTION DEFINITION //


        public static event _GameOver OnGameOver;
        // Other fields
        System.DateTime WhenLastBackgrounded;
        int PausesRemaining;



        #region UNITY LIFECYCLE

        private void Awake()
        {
            Instance = this;
            GlobalTime = Global.TimeLimit;
        }


        public int randomInRange(int min, int max)
        {
            return SkillzCrossPlatform.Random.Range(min, max + 1);
        }

        public static GameManager Instance;
        System.DateTime StartedTime;
        System.DateTime CurrentTime;
        bool GameIsRunning;
        float GameTime;

        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                WhenLastBackgrounded = System.DateTime.Now;
            }
            else if (GameIsRunning)
            {
                GameTime += (float)System.DateTime.Now.Subtract(WhenLastBackgrounded).TotalSeconds;
            }
            pausePanel.SetActive(isPaused);
        }

        void DrawGameTimer()
        {
            int iSecond = Global.TimeLimit - (int)GameTime;
            int iMin = iSecond / 60;
            iSecond = iSecond % 60;

            string strMin = iMin.ToString().PadLeft(1, '0');
            string strSecond = iSecond.ToString().PadLeft(2, '0');
            txtGlobalTime.text = strMin + ":" + strSecond;
        }

        IEnumerator IEUpdateGlobalTime()
        {
            DrawGameTimer();
            yield return new WaitForSeconds(1f);
            StartCoroutine(IEUpdateGlobalTime());
        }

        void PlaySoundFalse()
        {
            GetComponent<AudioSource>().PlayOneShot(falsedAnswerSound);
        }
        void PlaySoundGood()
        {
            GetComponent<AudioSource>().PlayOneShot(goodAnswerSound);
        }
        void PlaySoundCount()
        {
            GetComponent<AudioSource>().PlayOneShot(CountSound);
        }
        void PlaySoundChiere()
        {
            GetComponent<AudioSource>().PlayOneShot(ChiereSound);
        }
        void PlayTimeout()
        {
            GetComponent<AudioSource>().PlayOneShot(TimeoutSound);
        }

        void PlayMusic()
        {
        }

        void StopMusic()
        {
        }

        void OnEnable()
        {
            Application.targetFrameRate = 60;
            StartGame();
        }

        void OnDisable()
        {
            StopMusic();
        }

        void Update()
        {
            if (GameIsRunning)
            {
                GameTime += Time.deltaTime;
                if (GameTime >= Global.TimeLimit)
                {
                    GameOver();
                }
            }
        }



        public void OnClickAudio()
        {
            Global.GetInstance().bEffect = !Global.GetInstance().bEffect;
            Global.GetInstance().SaveGameInfo();//player prefs
            imgEffectOn.enabled = Global.GetInstance().bEffect;
            imgEffectOff.enabled = !Global.GetInstance().bEffect;
        }

        #endregion



        #region GAMEPLAY


        // UPDATE MINISCORE //
        private void UpdateScore(int modifier)
        {
            TotalScore += modifier;
            txtTotalScore.text = TotalScore.ToString();
        }
        // UPDATE MINISCORE //



        // INIT GAMEPLAY //
        void StartGame()
        {
            // initialization stuff



            // ✻✻✻✻ New Functionality Setup ✻✻✻✻ //
            Application.runInBackground = true;
            GlobalTime = Global.TimeLimit;
            roundTimeLimit = GlobalTime;
            imgEffectOn.enabled = Global.GetInstance().bEffect;
            imgEffectOff.enabled = !Global.GetInstance().bEffect;
            PausesRemaining = 2;
            GameIsRunning = false;
            GameTime = 0;
            multipleChar = "×";
            lastTime = Time.time;
            PlayMusic();

            level = 1;

            MiniScore = 100;
            txtMiniScore.text = MiniScore.ToString();
            TotalScore = 0;
            txtTotalScore.text = "0";

            _score = 0;
            pointsText.text = "0";
            // ✻✻✻✻ New Functionality Setup ✻✻✻✻ //



            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("TimeLimit", Global.TimeLimit);
            data.Add("DecayRate", Global.DecayRate);
            data.Add("NegativePoints", Global.NegativePoints);
            data.Add("MeterDrain", Global.MeterDrain);
            AnalyticsEvent.GameStart(data);

            ChooseOperator();

            StartCoroutine(IEUpdateGlobalTime());
            StartCoroutine(IEStartGame(2f));
            PopupScore.gameObject.SetActive(false);
         }

        public GameObject ReadyPanal;
        private float nowTime;
        private System.DateTime dLastTime;
        private System.DateTime dNowTime;
        private System.TimeSpan deltaTime;
        private double dTime;

        IEnumerator IEStartGame(float dt)
        {
            txtGlobalTime.text = "-:-";
            ReadyPanal.SetActive(true);
            AnswerResult.text = "READY?";
            yield return new WaitForSeconds(1f);
            AnswerResult.text = "START!";
            yield return new WaitForSeconds(1f);
            ReadyPanal.SetActive(false);
            GameIsRunning = true;
            StartedTime = System.DateTime.Now;
            StartCoroutine(TimerStart());
        }

        IEnumerator TimerStart()
        {
            slider.maxValue = 1;
            slider.value = 1;
            level = 1;

            // LOOP //
            while (true)
            {
                slider.value -= Global.DecayRate;
                MiniScore = (int)(100 * slider.value);
                if (clickedAnswer)  // CASE: The player clicked an answer.
                {
                    clickedAnswer = false;
                    if (clickedCorrectAnswer) // CASE: The player clicked the CORRECT answer.
                    {
                        // Respond!
                        ++level;
                        UpdateScore(MiniScore);
                        PopupScore.text = "+" + MiniScore;
                        PopupScore.gameObject.SetActive(true);
                        PopupScore.GetComponent<Animator>().Play("New Animation");

                        slider.value = 1;
                        MiniScore = 100;
                        txtMiniScore.text = MiniScore.ToString();

                        yield return new WaitForSeconds(0.35f);

                        continue;
                    }

                    // CASE: The player clicked the WRONG answer.
                    // Respond!
                    UpdateScore(-Global.NegativePoints);
                    PopupScore.text = "-" + Global.NegativePoints;
                    PopupScore.gameObject.SetActive(true);
                    PopupScore.GetComponent<Animator>().Play("New Animation");
                    slider.value -= Global.MeterDrain;
                    yield return new WaitForSeconds(0.35f);
                }

                AnswerResult.text = "SOLVE THE PROBLEM";
                if (slider.value <= 0f)   // CASE: The player has run out of time to answer.
                {
                    // Respond!
                    AnalyticsEvent.LevelFail(numAskedQuestions,
                            new Dictionary<string, object>
                            {
                                {"type",currentQuestion.equation.OpName},
                                {"difficulty",currentQuestion.equation.Difficulty},
                                {"wrongGuesses",NumWrongGuesses}
                            });
                    slider.value = 1;
                    ChooseOperator();
                    PlayTimeout();
                    AnswerResult.text = "MISSED";
                    yield return new WaitForSeconds(0.35f);
                    continue;
                }
                MiniScore = (int)(100 * slider.value);
                txtMiniScore.text = MiniScore.ToString();

                yield return new WaitForSeconds(0.1f);
            }
        }


        // GAME OVER, SHOW WINDOWS RESULTS
        IEnumerator ShowGameOverRoutin(int s)
        {
            NowScore.transform.parent.gameObject.SetActive(true);
            PlaySoundCount();
            int st = 0;
            int dt = Math.Max(1, s / 30);
            for (int i = 0; st < s; i++)
            {
                NowScore.text = st.ToString();
                st += dt;
                yield return new WaitForEndOfFrame();
            }
            NowScore.text = TotalScore.ToString();
            CountAnim.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            CountAnim.gameObject.SetActive(false);

            System.DateTime dd = System.DateTime.Now.Date;

            int bestToday = PlayerPrefs.GetInt("BestScore_" + dd, 0);
            if (bestToday < TotalScore)
            {
                bestToday = TotalScore;
                PlayerPrefs.SetInt("BestScore_" + dd, bestToday);
            }
            BestToday.transform.parent.gameObject.SetActive(true);
            PlaySoundCount();
            st = 0;
            dt = Math.Max(1, (int)(bestToday / 30f));
            for (int i = 0; st < bestToday; i++)
            {
                BestToday.text = st.ToString();
                st += dt;
                yield return new WaitForEndOfFrame();
            }
            BestToday.text = bestToday.ToString();
            CountAnim.gameObject.SetActive(true);
            yield return new WaitForSeconds(2f);
            CountAnim.gameObject.SetActive(false);

            if (Global.GetInstance().iScore < TotalScore)
            {
                Global.GetInstance().iScore = TotalScore;
            }
            int iscore = Global.GetInstance().iScore;

            BestAllTime.transform.parent.gameObject.SetActive(true);
            st = 0;
            dt = Math.Max(1, (int)(iscore / 30f));
            PlaySoundCount();
            for (int i = 0; st < iscore; i++)
            {
                BestAllTime.text = st.ToString();
                st += dt;
                yield return new WaitForEndOfFrame();
            }
            BestAllTime.text = Global.GetInstance().iScore.ToString();
            CountAnim.gameObject.SetActive(true);
            PlaySoundChiere();
            yield return new WaitForSeconds(2f);
            CountAnim.gameObject.SetActive(false);

            PlayerPrefs.Save();
            FindObjectOfType<MenuManager>().GoToMenu();
        }
        // GAME OVER, SHOW WINDOWS RESULTS


        // Randomly return an item from an array, taking its probability of being selected into account.
        // @param array $set, A list of weighted pairs {key,value}.  
        //              Each item in it should be a hashmap with 'key' being the equation type, and 'value' being the probability participation.
        // @return The hashmap returned from $set list that was chosen at random.
        private static System.Random _random = new System.Random();
        Probability RandomWithinSet(Probability[] set)
        {
            int combinedProbability = 0;                        // Keep track of the total probabilities of all items, for scaling.
            int randomValue = 0;                        // Defines the ceiling of the range of random numbers to choose from.
            int i = 0;                                  // The index of the chosen value we will produce.

            List<Probability> setClone = new List<Probability>();
            foreach (Probability prob in set)
            {
                // First let's clone the array, so we avoid changing its order in case it is important somewhere else.
                // We actually need this clone to be sorted for later, so we might as well start with it here while iterating.
                setClone.Add(prob);

                // Sum all the probabilities, so we can scale the random range reasonably.
                combinedProbability += prob.value;
            }
            //  Sort the set in descending order for optimization (go after numbers with the most probability first).
            setClone.Sort();

            // Produce a random weighted value.  Because parts of `set` have different probabilities of success, we need to consider that they will not all represent areas
            // with equal sizes on stats too.  To do that, we just uniformly throw a random number in the normalized range of possible probabilities - eg: less than a preset ceiling.
            randomValue = randomInRange(1, combinedProbability);

            // Now we find out where `randomValue` belongs in our `clone` probability range.  Once we found it, we can return it!
            for (i = 0; setClone[i].value < randomValue; randomValue -= setClone[i].value, i++) ;
            return setClone.ElementAt(i);
        }
        // Randomly return an item from an array, taking its probability of being selected into account.

        // Create & return a random equation for the given question number and time limit.
        // @return Equation containing the equation's 'x', 'op', 'y', and 'z' values.
        Equation CreateEquation(int questionNumber, int timeLimit)
        {
            Equation rtn = new Equation();

            // Probability Difficulty Scaling
            // (Start) Difficulty Scaling/Progression Variables 
            // Create a progress variable (0.0-1.0) to describe approximately how far along the time limit we are. Then we can use it to determine both probability distribution and other ranges altogether.
            int lastQuestion = (int)Math.Ceiling(timeLimit / 1f);
            int currentQuestion = Math.Min(questionNumber, lastQuestion);
            double progress = (double)currentQuestion / lastQuestion;
            int step = (int)(progress * (probabilityOfAdditionProblem.Length - 1));  // Index into the probability arrays.
            // (End) Difficulty Scaling/Progression Variables 

            // Create an array to design the possibility of getting any of the operators.
            int[] set1 = new int[] { Global.Addition ? probabilityOfAdditionProblem[step] : 0,
                Global.Substraction ? probabilityOfSubtractionProblem[step] : 0, Global.Multiple ? probabilityOfMultiplicationProblem[Math.Min(step, probabilityOfMultiplicationProblem.Length - 1)] : 0, Global.Division ? probabilityOfDivisionProblem[step] : 0 };
            if (set1[0] == 0 && set1[1] == 0 && set1[2] == 0 && set1[3] == 0)
            {
                set1[0] = Global.Addition ? 1 : 0;
                set1[1] = Global.Substraction ? 1 : 0;
                set1[2] = Global.Multiple ? 1 : 0;
                set1[3] = Global.Division ? 1 : 0;
            }
            Probability[] probability = new Probability[4] { new Probability(0, set1[0]), new Probability(1, set1[1]), new Probability(2, set1[2]), new Probability(3, set1[3]) };

            // Random decide which operator we'll use.
            rtn.op = RandomWithinSet(probability).key;

            // Init ranges, these are the ranges of values we will use for the addend and minuend/subtrahend.  Multiplicand and divisor/quotient will use DIFFERENT (smaller) ranges for some.
            int[] range = new int[4] { 0, 0, 0, 0 };
            switch (rtn.OpName)
            {
                case "add": range = additionNumberRange; break;
                case "sub": range = subtractionNumberRange; break;
                case "mul": range = multiplicationNumberRange; break;
                case "div": range = divisionNumberRange; break;
            }
            int minX = range[0], maxX = range[1],    // Full range of values an addend/minuend could possibly have.
                minY = range[2], maxY = range[3];

            // (Start) Difficulty Scaling/Progression Variables 
            // Create a bias value (0.0-1.0f) to control how 'balanced' operand X and Y can be.
            double maximumInfluence = 1d / 3d; // Caps the amount of bias an equation can have.

            int X = maxX - minX;
            int XInfluence = (int)Math.Floor(X * maximumInfluence);
            int Y = maxY - minY;
            int YInfluence = (int)Math.Floor(Y * maximumInfluence);
            // (End) Difficulty Scaling/Progression Variables 

            // Move along the diagonal of the X/Y ranges according to progress, and derive the range for each axis from that point.

            Debug.Log("X(0→" + X + " ± " + XInfluence + ") / Y(0→" + Y + " ± " + YInfluence + ")");

            double c = Math.Sqrt(Math.Pow(Y, 2) + Math.Pow(X, 2));   // ( THE FORMULA : c²=a²+b² )
            double d = c * progress;

            Debug.Log("C=" + d);
            Debug.Log("Progress: " + currentQuestion + "/" + lastQuestion + "=" + progress);

            double currentX = d * (X / c);
            double currentY = d * (Y / c);
            int currentXLowerBound = Math.Max(0, (int)(currentX - XInfluence));
            int currentXUpperBound = Math.Min(X, (int)(currentX + XInfluence));
            int currentYLowerBound = Math.Max(0, (int)(currentY - YInfluence));
            int currentYUpperBound = Math.Min(Y, (int)(currentY + YInfluence));

            Debug.Log("Possible Ranges: " + "(" + currentXLowerBound + "→" + currentXUpperBound + ") (" + currentYLowerBound + "→" + currentYUpperBound + ")");

            rtn.x = minX + randomInRange(currentXLowerBound, currentXUpperBound);
            rtn.y = minY + randomInRange(currentYLowerBound, currentYUpperBound);
            switch (rtn.OpName)//{'add','sub','mul','div'}
            {
                case "add":
                case "sub":
                    rtn.z = rtn.x + rtn.y;
                    break;
                case "mul":
                case "div":
                    rtn.z = rtn.x * rtn.y;
                    break;
            }

            // (Start) Difficulty Progression Adjustment, Smaller seems harder...as answers start to HAVE to be small, these will become more difficult...so to negate that, we'll try to make these be stronger to '+' and '*'... {{{ //
            if (rtn.y > rtn.x)
            {
                if (rtn.OpName == "add" || rtn.OpName == "mul")
                {
                    int swap = rtn.x;
                    rtn.x = rtn.y;
                    rtn.y = swap;
                }
            }
            // }}} (End) Difficulty Progression Adjustment, Smaller seems harder...as answers start to HAVE to be small, these will become more difficult...so to negate that, we'll try to make these be stronger to '+' and '*'... //

            // (Start) Reverse the Equation, when applyable, so that we can answer the question for ÷&- - So we don't ASK "1921 ? 1 = 20", when we can ask "20 ? 1 = 1921"... {{{ //
            if (rtn.OpName == "div" || rtn.OpName == "sub")  // Make the inverse question be the premise when the basic will be cheap
            {
                // Swap Z & X, start with z
                int swap = rtn.z;
                rtn.z = rtn.y;
                rtn.y = rtn.x;
                rtn.x = swap;
            }
            // }}} (End) Reverse the Equation, when applyable, so that we can answer the question for ÷&- - So we don't DISPLAY "1921 ? 1 = 20", when we can display "20 ? 1 = 1921"... //
            return rtn;
        }
        // Create & return a random equation for the given question number and time limit.

        // Create & return a random equation using the given Equation, AND produce the other answers.
        Question CreateQuestion(Equation e)
        {
            int AVAILABLE_ANSWERS = 4;
            string[] op_identifiers = new string[] { "+", "-", "×", "÷" };

            Question rtn = new Question();
            rtn.equation = e;

            rtn.missingPiece = randomInRange(0, 3);

            if (rtn.missingPiece == 1) rtn.answers = op_identifiers;
            else
            {
                // The missing piece
                int missing = 0;
                switch (rtn.missingPiece)
                {
                    case 0: missing = e.x; break;
                    case 2: missing = e.y; break;
                    case 3: missing = e.z; break;
                }

                // Make our answer set.
                List<string> answerSet = new List<string>();
                answerSet.Add(missing.ToString());  // Correct Answer
                while (answerSet.Count < AVAILABLE_ANSWERS)
                {  // Possible Answers
                    int wrongGuess = randomInRange(1, missing * 2 + 3);
                    if (!(answerSet.Contains(wrongGuess.ToString())))
                    {   // Simple collision detection to keep answers in available answer-spaces
                        answerSet.Add(wrongGuess.ToString());
                    }
                }
                rtn.answers = answerSet.ToArray();
            }

            // If the missing piece isn't the operator, shuffle the answers.
            if (rtn.missingPiece != 1)
            {
                for (int i = 0; i < AVAILABLE_ANSWERS; i++)
                {
                    int index = randomInRange(0, 3);
                    string swap = rtn.answers[index];
                    rtn.answers[index] = rtn.answers[i];
                    rtn.answers[i] = swap;
                }
            }

            // return the question
            return rtn;
        }

        void ChooseOperator()
        {
            Equation e = CreateEquation(numAskedQuestions++, roundTimeLimit);
            Question q = CreateQuestion(e);

            _result = e.z;
            _number1 = e.x;
            _number2 = e.y;
            _operateur = e.op;

            Debug.Log(q);

            WrongAnserFF.gameObject.SetActive(false);

            SetQuestion(questionNumber1, q.equation.x.ToString(), q.missingPiece == 0);
            SetQuestion(questionOperator, q.equation.OpSymbol, q.missingPiece == 1);
            SetQuestion(questionNumber2, q.equation.y.ToString(), q.missingPiece == 2);
            SetQuestion(questionResult, q.equation.z.ToString(), q.missingPiece == 3);

            AnswerResult.text = "SOLVE THE PROBLEM";

            for (int i = 0; i < 4; ++i)
            {
                reponses[i].text = q.answers[i];

                var BTN = BUTTONS_GO.transform.GetChild(i).GetComponent<Button>();
                var _colors = BTN.colors;
                _colors.normalColor = new Color32(255, 255, 255, 255);
                BTN.colors = _colors;
            }

            currentQuestion = q;
            NumWrongGuesses = 0;
            AnalyticsEvent.LevelStart(numAskedQuestions,
                    new Dictionary<string, object>
                    {
                { "type", e.OpName },
                { "difficulty", e.Difficulty },
                    });
        }

        void SetQuestion(Text block, string text, bool isMissingPiece)
        {
            if (isMissingPiece)
            {
                block.text = "?";
                block.color = Color.white;
                block.transform.parent.GetComponent<Image>().color = new Color32(76, 190, 206, 255);
            }
            else
            {
                block.text = text;
                block.color = new Color32(122, 84, 161, 255);
                block.transform.parent.GetComponent<Image>().color = Color.white;
            }
            block.transform.parent.Find("Selected").gameObject.SetActive(isMissingPiece);
        }

        // Handle the user clicking one of the answer buttons
        // @param string $whichAnswer "Answer #"
        bool clickedAnswer = false;
        bool clickedCorrectAnswer = false;
        bool clickedWrongAnswer = false;
        // Set by a right answer until GoodAnswerAnim has asked the next question.
        bool waitingNextQuestion = false;

        public void AnswerQuestion(int whichAnswer)
        {
            if (clickedAnswer || waitingNextQuestion) return;
            clickedAnswer = true;

            // Identify the index of the button pushed - ASSUMPTION: 0==Answer1
            int index = whichAnswer - 1;

            // Find out what index the user clicked - ASSUMPTION: 0==Answer1
            Equation e = currentQuestion.equation;
            bool correct = false;
            string answerChoice = currentQuestion.answers[index];
            int x = currentQuestion.missingPiece == 0 ? int.Parse(answerChoice) : e.x;
            int y = currentQuestion.missingPiece == 2 ? int.Parse(answerChoice) : e.y;
            int z = currentQuestion.missingPiece == 3 ? int.Parse(answerChoice) : e.z;
            string op = currentQuestion.missingPiece == 1 ? answerChoice : e.OpSymbol;

            Debug.Log("Answer: " + answerChoice + "(" + index + ")");
            Debug.Log("Answer Question: " + x + op + y + "=" + z);
            switch (op)
            { //This block checks if the clicked answer is correct
                case "+": correct = x + y == z; break;
                case "-": correct = x - y == z; break;
                case "×": correct = x * y == z; break;
                case "÷": correct = x % y == 0 && x / y == z; break;
            }
            if (correct)
            { // CASE A : CORRECT ANSWER

                //Responses
                AnalyticsEvent.LevelComplete(numAskedQuestions,
                        new Dictionary<string, object>
                        {
                    { "type", e.OpName },
                    { "difficulty", e.Difficulty },
                    { "wrongGuesses", NumWrongGuesses },
                        });
                _score++; clickedCorrectAnswer = true; clickedWrongAnswer = false; waitingNextQuestion = true;

                pointsText.text = _score.ToString(); StartCoroutine(GoodAnswerAnim());
                //Show the animation of good answer and launch a new turn
                AnimColorBACKGROUND_BACK(true);
                BUTTONS_GO.GetComponent<Animator>().Play("AnimButtonGame");
                PlaySoundGood();

                var BTN = reponses[index].transform.parent.GetComponent<Button>();
                var _colors = BTN.colors;
                _colors.normalColor = new Color32(0, 255, 255, 255);
                BTN.colors = _colors;

                AnswerResult.text = "CORRECT";
            }
            else
            { // CASE B : WRONG ANSWER
                //Responses
                NumWrongGuesses++; clickedCorrectAnswer = false; clickedWrongAnswer = true;
                PlaySoundFalse();
                AnimColorBACKGROUND_BACK(false);

                var BTN = reponses[index].transform.parent.GetComponent<Button>();
                var _colors = BTN.colors;
                _colors.normalColor = new Color32(118, 0, 218, 255);
                BTN.colors = _colors;

                AnswerResult.text = "WRONG";
            }
        }

        public void OnClicked(Text text)
        {
        }

        // Get the result of both inputs, given a preset operator
        // @param number $n1
        // @param number $n2
        // @param number $oper
        // @return number
        int GetResult(int n1, int n2, int oper)
        {
            if (oper == 0) return n1 + n2;
            if (oper == 1) return n1 - n2;
            if (oper == 2) return n1 * n2;
            if (oper == 3) return n1 / n2;
            return 0;
        }

        // Get the text representation of the operator with the given id
        // @param number $oper
        // @return string
        string GetOperator(int oper)
        {
            if (oper == 0) return "+";
            if (oper == 1) return "-";
            if (oper == 2) return multipleChar;
            if (oper == 3) return "÷";
            return string.Empty;
        }

        // Called when the game is over
        public GameObject GameOverPanel;
        public void GameOver()
        {
            GameIsRunning = false;
            StopAllCoroutines();
            DrawGameTimer();

            AnalyticsEvent.GameOver(numAskedQuestions);
            SoundButton.SetActive(false);
            PauseBotton.SetActive(false);

            NowScore.transform.parent.gameObject.SetActive(false);
            BestToday.transform.parent.gameObject.SetActive(false);
            BestAllTime.transform.parent.gameObject.SetActive(false);

            ScoreManager.SaveScore(_score, level);

            
            PlayerPrefs.SetInt("TotalScore", TotalScore);

            Time.timeScale = 1f;
            GameOverPanel.SetActive(true);

            StartCoroutine(ShowGameOverRoutin(TotalScore));
        }
        #endregion



        #region Animation
        IEnumerator GoodAnswerAnim()
        {
            //setup	
            float time = 0.2f;

            //move the pieces of text that construct the question		
            QUESTIONS_GO.GetComponent<Animator>().Play("AnimQuestionChange");
            //launch success particle effect
            GameObject goParticle = Instantiate(particleSuccessPrefab.gameObject);
            Transform tParticle = goParticle.transform;
            tParticle.position = new Vector3(point.transform.position.x, point.transform.position.y, point.transform.position.z + 2f);
            tParticle.rotation = Quaternion.identity;
            goParticle.SetActive(true);
            goParticle.GetComponent<ParticleEmitter>().Emit(50);

            //wait a bit		
            yield return new WaitForSeconds(time + 0.01f);

            //launch a new turn		
            ChooseOperator();
            waitingNextQuestion = false;
        }

        public void AnimColorBACKGROUND_BACK(bool isGoodAnswer)
        {
            StartCoroutine(AnimColorBACKGROUND_BACK_Corout(isGoodAnswer));
        }

        IEnumerator AnimColorBACKGROUND_BACK_Corout(bool isGoodAnswer)
        {
            Color c = FAIL_COLOR;
            float time = 0.3f;
            float originalTime = time;

            if (isGoodAnswer) c = GOOD_COLOR;
            while (time > 0)
            {
                time -= Time.deltaTime;
                BACKGROUND_BACK.color = Color.Lerp(NORMAL_COLOR, c, time / originalTime);
                yield return 0;
            }
        }

        #endregion
        void ReportScoreToLeaderboard(int p)
        {

        }

        public void ShowAds()
        {
        }
    }
}
