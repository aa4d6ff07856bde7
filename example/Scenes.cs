// The game's scenes, built in code from plain objects named after the fields they fill, as the
// Unity editor's scene files would hold them. Art and sounds are blank placeholders.
using System;
using System.Linq;
using MenuRalvera;
using TalroDor.MathGame;
using UnityEngine;
using UnityEngine.UI;
using MathGameManager = TalroDor.MathGame.GameManager;

public static class Scenes
{
	public static void Register()
	{
		Player.Register("SplashScene", Splash);
		Player.Register("MainScene", Menu);
		Player.Register("GameScene", Game);
		Player.Register("GameOverScene", GameOver);
		Player.Register("BubbleScene", Bubbles);
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	static Text Label(string name, GameObject parent, string text = "")
	{
		Text label = Obj(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Picture(string name, GameObject parent, float x = 0, float y = 0, string sprite = null)
	{
		Image image = Obj(name, parent, x, y).AddComponent<Image>();
		image.sprite = sprite == null ? null : new Sprite(sprite);
		return image;
	}

	static SoundManager Sound()
	{
		SoundManager sound = Obj("SoundManager").AddComponent<SoundManager>();
		sound.SfxClip = Enum.GetNames(typeof(SfxIndex)).Select(n => new AudioClip(n)).ToArray();
		return sound;
	}

	// Root Canvas with the inactive Panel_Splash that the menu and game-over scenes show.
	static GameObject Canvas()
	{
		GameObject canvas = Obj("Canvas");
		Label("txtLoading", Obj("Panel_Splash", canvas, active: false), "LOADING...");
		return canvas;
	}

	static void Splash()
	{
		GameObject canvas = Obj("Canvas");
		Obj("Splash", canvas).AddComponent<SplashCS>().btnPlay = Label("btnPlay", canvas, "TAP TO PLAY");
	}

	static void Menu()
	{
		SoundManager sound = Sound();
		GameObject canvas = Canvas();
		HomeManager home = Obj("HomeManager", canvas).AddComponent<HomeManager>();
		home.soundManagerPrefab = sound;
		home.btnPlay = Obj("btnPlay", canvas).AddComponent<Button>();
		Label("txtPlay", home.btnPlay.gameObject, "PLAY");
		home.imgEffectOn = Picture("imgEffectOn", canvas, 250, 500, "effect_on");
		home.imgEffectOff = Picture("imgEffectOff", canvas, 250, 500, "effect_off");
		Label("txtHighScoreLabel", canvas, "HIGH SCORE");
		home.txtHighScore = Label("txtHighScore", canvas);
		OtherGameLink link = Obj("OtherGameLink", canvas).AddComponent<OtherGameLink>();
		link.OtherGameLinkstr = "https://store.example/other-game";
	}

	static void Game()
	{
		GameObject canvas = Obj("Canvas");
		GameObject managerObject = Obj("GameManager");
		managerObject.AddComponent<AudioSource>();
		MathGameManager game = managerObject.AddComponent<MathGameManager>();
		foreach (string clip in new[] { "musicBackground", "goodAnswerSound", "falsedAnswerSound", "TimeoutSound", "CountSound", "ChiereSound" })
		{
			typeof(MathGameManager).GetField(clip).SetValue(game, new AudioClip(clip));
		}
		game.NORMAL_COLOR = Color.white;
		game.GOOD_COLOR = Color.green;
		game.FAIL_COLOR = Color.red;
		game.BACKGROUND_BACK = Picture("BACKGROUND_BACK", canvas);
		game.particleSuccessPrefab = Player.Prefab(Obj("particleSuccess")).AddComponent<ParticleEmitter>();
		game.point = Label("point", canvas);
		game.POINTS = Obj("POINTS", canvas);
		game.pointsText = Label("pointsText", game.POINTS, "0");
		game.levelText = Label("levelText", canvas);
		game.QUESTIONS_GO = Obj("QUESTIONS_GO", canvas);
		game.QUESTIONS_GO.AddComponent<Animator>();
		Text Question(string name)
		{
			GameObject block = Obj(name + "Block", game.QUESTIONS_GO);
			block.AddComponent<Image>();
			Obj("Selected", block);
			return Label(name, block);
		}
		game.questionNumber1 = Question("questionNumber1");
		game.questionOperator = Question("questionOperator");
		game.questionNumber2 = Question("questionNumber2");
		game.questionResult = Question("questionResult");
		game.BUTTONS_GO = Obj("BUTTONS_GO", canvas);
		game.BUTTONS_GO.AddComponent<Animator>();
		game.reponses = Enumerable.Range(1, 4).Select(i =>
		{
			GameObject button = Obj("Answer" + i, game.BUTTONS_GO);
			button.AddComponent<Button>();
			return Label("reponse" + i, button);
		}).ToArray();
		game.slider = Obj("slider", canvas).AddComponent<Slider>();
		SliderFillArea fill = Obj("Fill Area", game.slider.gameObject).AddComponent<SliderFillArea>();
		fill.rect = (RectTransform)fill.transform;
		fill.rect.anchoredPosition = new Vector2(-120, 0);
		fill.gameObject.AddComponent<Image>().sprite = new Sprite("slider_fill");
		game.txtGlobalTime = Label("txtGlobalTime", canvas);
		game.txtMiniScore = Label("txtMiniScore", canvas);
		game.txtTotalScore = Label("txtTotalScore", canvas);
		game.WrongAnserFF = Label("WrongAnserFF", canvas);
		game.PopupScore = Label("PopupScore", canvas);
		game.PopupScore.gameObject.AddComponent<Animator>();
		game.AnswerResult = Label("AnswerResult", canvas);
		game.ReadyPanal = Obj("ReadyPanal", canvas);
		game.SoundButton = Obj("SoundButton", canvas);
		game.imgEffectOn = Picture("imgEffectOn", game.SoundButton, 250, 500, "effect_on");
		game.imgEffectOff = Picture("imgEffectOff", game.SoundButton, 250, 500, "effect_off");
		game.PauseBotton = Obj("PauseButton", canvas);

		game.pausePanel = Obj("PausePanel", canvas, active: false);
		PauseManager pause = Obj("PauseManager").AddComponent<PauseManager>();
		pause.PauseGameCanvas = game.pausePanel;
		pause.PauseText = Label("PauseText", game.pausePanel, "PAUSE");
		pause.imgEffectOn = game.imgEffectOn;
		pause.imgEffectOff = game.imgEffectOff;
		pause._gameManager = game;
		Obj("MenuManager").AddComponent<MenuManager>();

		game.GameOverPanel = Obj("GameOverPanel", canvas, active: false);
		MenuGameOver menu = game.GameOverPanel.AddComponent<MenuGameOver>();
		menu.level = Label("level", game.GameOverPanel);
		menu.score = Label("score", game.GameOverPanel);
		menu.bestScore = Label("bestScore", game.GameOverPanel);
		menu.newBestScoreLabel = Label("newBestScoreLabel", game.GameOverPanel, "NEW BEST!").gameObject;
		game.NowScore = Label("NowScore", Obj("NowScorePanel", game.GameOverPanel));
		game.BestToday = Label("BestToday", Obj("BestTodayPanel", game.GameOverPanel));
		game.BestAllTime = Label("BestAllTime", Obj("BestAllTimePanel", game.GameOverPanel));
		game.CountAnim = Obj("CountAnim", game.GameOverPanel);
	}

	static void GameOver()
	{
		SoundManager sound = Sound();
		GameObject canvas = Canvas();
		GameOverManager over = Obj("GameOverManager", canvas).AddComponent<GameOverManager>();
		over.soundManager = sound;
		over.txtScoreLabel = Label("txtScoreLabel", canvas, "SCORE");
		over.txtScore = Label("txtScore", canvas);
		over.txtHighScoreLabel = Label("txtHighScoreLabel", canvas, "HIGH SCORE");
		over.txtHighScore = Label("txtHighScore", canvas);
	}

	static void Bubbles()
	{
		GameObject cameraObject = Obj("MainCamera");
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		SoundManager sound = Sound();

		GameObject canvas = Obj("PanelCanvas");
		((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		Label("txtTutorial", Obj("Panel_Tutorial", canvas, active: false), "HOW TO PLAY");
		GameObject congrats = Obj("Panel_Congrats", canvas, active: false);
		Label("txtCongrats", congrats, "CONGRATULATIONS!");
		Label("txtPaused", Obj("Panel_Pause", canvas, active: false), "PAUSED");

		// Walls just outside the board's sides and top; the bubble prefab is tagged for the shot.
		float left = GameBoard.BOARD_LEFT_BOTTOM.x, right = GameBoard.BOARD_RIGHT_TOP.x, top = GameBoard.BOARD_RIGHT_TOP.y;
		Obj("LeftWall", null, left - 50, 0).AddComponent<BoxCollider2D>().size = new Vector2(100, 2000);
		Obj("RightWall", null, right + 50, 0).AddComponent<BoxCollider2D>().size = new Vector2(100, 2000);
		GameObject topWall = Obj("TopWall", null, 0, top + 50);
		topWall.tag = "TopWall";
		topWall.AddComponent<BoxCollider2D>().size = new Vector2(2000, 100);

		GameObject boardObject = Obj("GameBoard", canvas);
		GameBoard board = boardObject.AddComponent<GameBoard>();
		board.imgGameBoard = Picture("imgGameBoard", boardObject);
		board.bubbleBoard = Obj("BubbleBoard", boardObject, 0, 341.5f).AddComponent<BubbleBoard>();
		board.prefabBubbleSet = Player.Prefab(Obj("BubbleSet")).AddComponent<BubbleSet>();
		GameObject bubble = Player.Prefab(Obj("Bubble"));
		bubble.tag = "Bubble";
		bubble.AddComponent<Image>();
		board.prefabBubble = bubble.AddComponent<Bubble>();
		board.prefabPopAnim = Player.Prefab(Obj("PopAnim")).AddComponent<PopAnim>();
		board.sprBubble = Enumerable.Range(0, Global.BUBBLE_CNT).Select(i => new Sprite("bubble" + i)).ToArray();
		board.trStartBubble = Obj("StartBubble", boardObject, -150, -460).transform;
		board.trCurrentBubble = Obj("CurrentBubble", boardObject, 0, -400).transform;
		board.trArrow = Picture("Arrow", boardObject, 0, -400, "arrow").transform;
		board.imgTarget = Picture("imgTarget", boardObject, 0, 0, "target");
		board.trTarget = board.imgTarget.transform;
		board.rcTrCanvas = (RectTransform)canvas.transform;
		board.trBubble = boardObject.transform;
		board.imgTip = Picture("imgTip", boardObject, 0, -300, "tip");
		board.imgTip.enabled = false;
		board.imgMissBubbleOff = Enumerable.Range(0, 5).Select(i => Picture("imgMissBubbleOff" + i, boardObject, -250 + i * 30, -500, "miss_off")).ToArray();
		board.imgMissBubbleOn = Enumerable.Range(0, 5).Select(i => Picture("imgMissBubbleOn" + i, boardObject, -250 + i * 30, -500, "miss_on")).ToArray();

		GameObject managerObject = Obj("GameManager", canvas);
		GameManager game = managerObject.AddComponent<GameManager>();
		game.prefabSound = sound;
		game.MainCamera = camera;
		game.prefabTxtLeftTime = Player.Prefab(Obj("txtLeftTime")).AddComponent<Text>();
		game.prefabTxtScore = Player.Prefab(Obj("Score")).AddComponent<Score>();
		game.prefabTxtScore.gameObject.AddComponent<Text>();
		game.timeBoard = Obj("TimeBoard", canvas, 0, 450);
		game.txtTime = Label("txtTime", game.timeBoard);
		game.imgTimeWhite = Picture("imgTimeWhite", game.timeBoard, -60, 0, "time_white");
		game.imgTimeRed = Picture("imgTimeRed", game.timeBoard, -60, 0, "time_red");
		game.txtScore = Label("txtScore", canvas);
		game.imgEffectOn = Picture("imgEffectOn", canvas, 250, 500, "effect_on");
		game.imgEffectOff = Picture("imgEffectOff", canvas, 250, 500, "effect_off");
		game.txtCongratsScore = Label("txtCongratsScore", congrats);
		game.txtFinalScore = Label("txtFinalScore", congrats);
		game.txtDebug = Label("txtDebug", canvas);
	}
}
