// The game scene builder: the level screen with its letter field, word cylinders, time bar, score
// or lives, spells, jar, tutorial, dialogs and their prefabs, as the scene and prefab files hold
// them. Also the game's part of the screen print: the letter grid with the field's rectangle and
// cell size (to aim touches), and the bars, counters and dialogs that are not texts.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using TMPro;

namespace Host
{
	public static partial class Scenes
	{
		// The letter field on screen, in pixels (y up): 960 × 960 with 30 px paddings, 9 × 9 cells
		// of 100 px.
		const float FieldX = 60, FieldY = 360, FieldSize = 960, FieldPadding = 30;

		/// <summary>
		/// The scene name "game" is the key for the builder and for both screen-print hooks. The
		/// Omitted predicate drops any object whose direct parent holds a LetterHolder or a
		/// CylinderSixEdgedText, so the letters inside cells and the cylinder faces stay out of the
		/// text-by-text print.
		/// </summary>
		static void RegisterGameScene()
		{
			EngineDriver.RegisterScene("game", BuildGame);
			ScreenPrint.Extras["game"] = PrintGame;
			// The grid and the word to find are printed in the game's part, not text by text.
			ScreenPrint.Omitted["game"] = go => go.transform.parent != null
				&& (go.transform.parent.GetComponent<LetterHolder>() != null || go.transform.parent.GetComponent<CylinderSixEdgedText>() != null);
		}

		/// <summary>
		/// Components are linked by assigning their fields directly. The GameController is created
		/// near the end so every view it references already exists when it is filled in. The pause
		/// button and the jar get their links to it only after that.
		/// </summary>
		static void BuildGame()
		{
			Camera mainCamera = Build.MainCamera();
			// Both Blur components start disabled. Here they are referenced only by the pause
			// dialog controller, which receives them further down.
			Blur mainBlur = mainCamera.gameObject.AddComponent<Blur>();
			mainBlur.enabled = false;
			Canvas canvas = Build.Canvas();
			Transform ui = canvas.transform;

			// The barrel camera is a root object outside the canvas. Its MoveBarrelCameraScript
			// gets the main canvas.
			Camera barrelCamera = Build.Go("Barrel Camera").AddComponent<Camera>();
			barrelCamera.gameObject.AddComponent<MoveBarrelCameraScript>().mainCanvas = canvas;
			Blur barrelBlur = barrelCamera.gameObject.AddComponent<Blur>();
			barrelBlur.enabled = false;
			Build.Go("Barrel").AddComponent<BarrelRotator>();

			// The scroll: its skins (built before the controller, whose Start shows the full-lives
			// skin only after the skins' own Start) and the letter field on it.
			GameObject scroll = Build.Go("Scroll", ui, 0, 0, 1080, 1500);
			Animator scrollAnimator = scroll.AddComponent<Animator>();
			// The states are named after the scroll's animation clips. Chained AddState calls all
			// go to the same Animator, because each call returns it.
			scrollAnimator.AddState("GameScrollRolled").AddState("GameScrollRoll").AddState("ScrollRollBack");
			scroll.AddComponent<AudioSource>().clip = Build.Clip("scroll unroll");
			// Each skin part made by SkinPart is an Image with its own CanvasGroup. PrintGame
			// later tests tesselRopes and ropesGlow on this skin to describe the scroll.
			Level1Skin skin1 = Build.Child<Level1Skin>("Skin Level 1", scroll.transform);
			skin1.tesselLeftBottom = SkinPart("Tassel Left Bottom", skin1.transform);
			skin1.middlePatches = SkinPart("Middle Patches", skin1.transform);
			skin1.bottomPatches = SkinPart("Bottom Patches", skin1.transform);
			skin1.tesselRopes = SkinPart("Tassel Ropes", skin1.transform);
			skin1.knotes = SkinPart("Knots", skin1.transform);
			skin1.ropesGlow = SkinPart("Ropes Glow", skin1.transform);
			// The level 3 and level 4 skins each build their own "Parchment Level 3" object. The
			// two never share one.
			Level3Skin skin3 = Build.Child<Level3Skin>("Skin Level 3", scroll.transform);
			skin3.topCracks = SkinPart("Top Cracks", skin3.transform);
			skin3.parchmentLevel1 = SkinPart("Parchment Level 1", skin3.transform);
			skin3.parchmentLevel3 = SkinPart("Parchment Level 3", skin3.transform);
			skin3.bottomCracks = SkinPart("Bottom Cracks", skin3.transform);
			Level4Skin skin4 = Build.Child<Level4Skin>("Skin Level 4", scroll.transform);
			skin4.parchmentLevel3 = SkinPart("Parchment Level 3", skin4.transform);
			skin4.parchmentLevel4 = SkinPart("Parchment Level 4", skin4.transform);

			// With FieldX = 60 and FieldSize = 960, the field spans x 60..1020 inside the
			// 1080-wide scroll. Taking 30 px of padding from each side leaves 900 px, which is
			// nine cells of 100 px. ShownCells uses paddingLeft and paddingBottom to turn cell
			// positions back into columns and rows, so changing these constants moves that mapping
			// too.
			GameField field = Build.Go("Game Field", scroll.transform, FieldX, FieldY, FieldSize, FieldSize).AddComponent<GameField>();
			field.gameScrollAnimator = scrollAnimator;
			field.paddingLeft = field.paddingRight = field.paddingTop = field.paddingBottom = FieldPadding;
			field.selection = Build.Child<Image>("Selection", field.transform);
			field.bonusScoreText = Build.Text("Bonus Score Text", field.transform);
			// This field holds the LetterHolder on the prefab root, an asset object, not a cell in
			// the scene.
			field.letter = LetterPrefab();
			field.lightningBlue = LightningPrefab("Lightning Blue");
			field.lightningViolet = LightningPrefab("Lightning Violet");

			// The top panel: level and task, time bar, score or lives, pause button.
			GameObject topPanel = Build.Go("Top Panel", ui, 0, 1500, 1080, 420);
			// The sample has the same rectangle as the real top panel, and TopPanelScaler gets it
			// as its reference.
			GameObject topSample = Build.Go("Top Panel Sample", ui, 0, 1500, 1080, 420);
			topPanel.AddComponent<TopPanelScaler>().fakeTopPanelForRatioSample = topSample;
			LevelProgress progress = Build.Go("Level Progress", topPanel.transform, 40, 300, 300, 100).AddComponent<LevelProgress>();
			progress.gameObject.AddComponent<Animator>().AddState("LevelProgressIdle").AddState("LevelProgressBounce", "LevelProgressIdle", 0.5f);
			progress.levelNumberText = Build.Text("Level Number", progress.transform);
			progress.levelNumberText.gameObject.AddComponent<Gradient>();
			progress.taskProgressText = Build.Text("Task Progress", progress.transform);
			Button pauseButton = Build.Button("Pause Button", topPanel.transform);

			// ProgressBarAt sizes each bar from its parent's sizeDelta, so the area must be placed
			// first. Both bars come out 800 × 40 at the area's origin.
			GameObject timeArea = Build.Go("Time Bar Area", topPanel.transform, 140, 40, 800, 40);
			ProgressBar timeBar = ProgressBarAt("Time Bar", timeArea.transform);
			ProgressBar futureTimeBar = ProgressBarAt("Future Time Bar", timeArea.transform);
			futureTimeBar.gameObject.AddComponent<CanvasGroup>();
			// The bonus window starts zero pixels wide. PrintGame reports its width and x only
			// while it is active.
			Image bonusWindow = Build.Go("Bonus Window", timeArea.transform, 0, 0, 0, 40).AddComponent<Image>();
			TimerFire fire = Build.Child<TimerFire>("Timer Fire", timeArea.transform);
			// The fire starts fully transparent. PrintGame mentions it only once its alpha rises
			// above 0.05.
			fire.gameObject.AddComponent<CanvasGroup>().alpha = 0;
			fire.gameObject.AddComponent<Animator>().AddState("TimebarFireIdle").AddState("TimebarFireRun", "TimebarFireIdle", 0.5f)
				.AddState("TimebarFireLose", "TimebarFireIdle", 1.8f, "FadeOut");
			Image frost = Build.Go("Frozen Time Bar", timeArea.transform, 0, 0, 800, 40).AddComponent<Image>();
			frost.gameObject.AddComponent<FrozenTimeBar>().particles = Build.Child<ParticleSystem>("Frost Particles", frost.transform);
			// The frost starts inactive. GameObject.Find, which PrintGame uses to look it up,
			// finds only active objects, so frost is printed only while it is shown.
			frost.gameObject.SetActive(false);
			Text timeBonusText = Build.Text("Time Bonus Text", topPanel.transform);
			Text scoreBonusText = Build.Text("Score Bonus Text", topPanel.transform);

			GameScore score = Build.Go("Game Score", topPanel.transform, 240, 120, 600, 30).AddComponent<GameScore>();
			score.scoreBar = ProgressBarAt("Score Bar", score.transform);
			// This overrides the 100 that ProgressBarAt sets, so the score bar starts empty while
			// the time bars start full.
			score.scoreBar.initialPercent = 0;
			// The markers sit at x 200, 400 and 600 along the 600 px wide score area.
			score.line1 = ScoreLine("Line 1", score.transform, 200);
			score.line2 = ScoreLine("Line 2", score.transform, 400);
			score.line3 = ScoreLine("Line 3", score.transform, 600);
			// The lives view shares the score's position (240, 120). Both are handed to the
			// controller.
			LivesView lives = Build.Go("Lives", topPanel.transform, 240, 120, 600, 60).AddComponent<LivesView>();
			lives.star1 = Build.Child<Image>("Life 1", lives.transform).gameObject;
			lives.star2 = Build.Child<Image>("Life 2", lives.transform).gameObject;
			lives.star3 = Build.Child<Image>("Life 3", lives.transform).gameObject;

			// The word to find on nine six-sided cylinders (world space, seen through the barrel camera).
			CylindersText cylinders = Build.Go("Word To Find").AddComponent<CylindersText>();
			// The cylinders and their faces are root-level world objects, not canvas children.
			// PrintGame reads only each cylinder's letter1 face.
			CylinderSixEdgedText[] c = new CylinderSixEdgedText[9];
			for (int i = 0; i < 9; i++)
			{
				c[i] = Build.Child<CylinderSixEdgedText>("Cylinder " + (i + 1), cylinders.transform);
				TextMeshPro[] faces = new TextMeshPro[6];
				// Each cylinder gets six TextMeshPro faces named "Letter 1" to "Letter 6",
				// assigned to letter1..letter6 in that order.
				for (int f = 0; f < 6; f++) faces[f] = Build.Child<TextMeshPro>("Letter " + (f + 1), c[i].transform);
				c[i].letter1 = faces[0]; c[i].letter2 = faces[1]; c[i].letter3 = faces[2];
				c[i].letter4 = faces[3]; c[i].letter5 = faces[4]; c[i].letter6 = faces[5];
			}
			cylinders.cylinder1 = c[0]; cylinders.cylinder2 = c[1]; cylinders.cylinder3 = c[2];
			cylinders.cylinder4 = c[3]; cylinders.cylinder5 = c[4]; cylinders.cylinder6 = c[5];
			cylinders.cylinder7 = c[6]; cylinders.cylinder8 = c[7]; cylinders.cylinder9 = c[8];

			GameObject owl = Build.Go("Owl", ui, 880, 1320, 200, 200);
			owl.AddComponent<Animator>().AddState("OwlIdle").AddState("OwlHappy", "OwlIdle", 1f).AddState("OwlHappy2", "OwlIdle", 1f)
				.AddState("OwlHappy3", "OwlIdle", 1f).AddState("OwlVictory").AddState("OwlSleeping");
			OwlSoundController owlSounds = owl.AddComponent<OwlSoundController>();
			// OwlSound derives each clip's name from the object name.
			owlSounds.owlSound1 = OwlSound("Owl Sound 1", owl.transform);
			owlSounds.owlSound2 = OwlSound("Owl Sound 2", owl.transform);
			owlSounds.owlSound3 = OwlSound("Owl Sound 3", owl.transform);

			// Spells, mana and the glow-worm jar along the bottom.
			SpellBoard spells = Build.Go("Spell Board", ui, 0, 60, 1080, 260).AddComponent<SpellBoard>();
			ManaOrb orb = Build.Go("Mana Orb", spells.transform, 460, 0, 160, 160).AddComponent<ManaOrb>();
			// The mana bar is 160 px tall like the orb. PrintGame turns its current height into a
			// fill percentage against that 160.
			orb.manaBar = Build.Go("Mana", orb.transform, 0, 0, 160, 160).AddComponent<VerticalProgressBar>();
			orb.manaParticles = Build.Child<ParticleSystem>("Mana Particles", orb.transform);
			spells.manaOrb = orb;
			// Each button's onClick calls the matching SpellBoard handler. PrintGame lists the
			// buttons by their object names.
			spells.spellButtons = new[] {
				Build.Button("Sand Clock", spells.transform, spells.OnTimeSpellClicked),
				Build.Button("Frost", spells.transform, spells.OnFrostSpellClicked),
				Build.Button("Eye", spells.transform, spells.OnEyeSpellClicked) };
			GlowWormsJar jar = Build.Go("Jar", ui, 60, 60, 160, 200).AddComponent<GlowWormsJar>();
			jar.glowsCountText = Build.Text("Glows Count", jar.transform);
			// The jar is clickable through a Button added to its own object, which calls the jar's
			// OnJarClicked.
			jar.gameObject.AddComponent<Button>().onClick.AddListener(jar.OnJarClicked);
			jar.gameObject.AddComponent<Animator>().AddState("JarIdle").AddState("JarHintTutorial").AddState("JarGlowWormFlight", "JarIdle", 0.5f);
			GameObject lightBeam = Build.Go("Light Beam", ui, 0, 0, 60, 300);
			lightBeam.AddComponent<Image>();
			lightBeam.AddComponent<CanvasGroup>();

			// The tutorial: a message over a dimmed field, stepped by its controller table.
			Tutorial tutorial = Build.Go("Tutorial", ui, 90, 1330, 900, 160).AddComponent<Tutorial>();
			tutorial.message = Build.Text("Message", tutorial.transform);
			// The dim is a SpriteRenderer on a root object, so it lies outside the canvas.
			tutorial.dim3d = Build.Go("Tutorial Dim").AddComponent<SpriteRenderer>();
			Animator steps = tutorial.gameObject.AddComponent<Animator>();
			steps.AddState("TutorialHidden");
			// Step 1 alone gets "TutorialStep2" and 3 seconds. Every step gets
			// "TutorialStepStarted" and an integer equal to its number, except step 18, which gets
			// 9. For example, n = 5 adds ("TutorialStep5", null, 0, "TutorialStepStarted", 5).
			for (int n = 1; n <= 18; n++)
				steps.AddState("TutorialStep" + n, n == 1 ? "TutorialStep2" : null, n == 1 ? 3f : 0f, "TutorialStepStarted", n == 18 ? 9 : n);

			// Dialog controllers and the game's own objects.
			RectTransform canvasRect = (RectTransform)ui;
			// Each dialog controller is a canvas child, gets the canvas RectTransform, and gets a
			// prefab built in asset mode by Build.Prefab.
			VictoryDialogController victory = Build.Child<VictoryDialogController>("Victory Dialog Controller", ui);
			victory.canvas = canvasRect;
			victory.victoryDialogPrefab = VictoryPrefab();
			LoseDialogController lose = Build.Child<LoseDialogController>("Lose Dialog Controller", ui);
			lose.canvas = canvasRect;
			lose.loseDialogPrefab = LosePrefab();
			PauseDialogController pause = Build.Child<PauseDialogController>("Pause Dialog Controller", ui);
			pause.canvas = canvasRect;
			pause.mainBlur = mainBlur;
			pause.barrelBlur = barrelBlur;
			pause.pauseDialogPrefab = PausePrefab();
			ObjectiveController objective = Build.Child<ObjectiveController>("Objective Controller", ui);
			objective.canvas = canvasRect;
			// The prefab's root holds a DialogExpandScaler. PrintGame reports the objective effect
			// whenever an object with that component is found.
			objective.objectiveCompletedPrefab = Build.Prefab("Objective Completed", root =>
			{
				root.AddComponent<DialogExpandScaler>();
				root.AddComponent<AudioSource>().clip = Build.Clip("unlock crystal");
			});

			PreloadImage preload = BuildPreloadImage(ui, true);

			GoogleAnalyticsV4 analytics = Build.Go("Google Analytics").AddComponent<GoogleAnalyticsV4>();
			GameController game = Build.Go("Game Controller").AddComponent<GameController>();
			game.gameField = field;
			game.levelProgressView = progress;
			game.timeProgressBar = timeBar;
			game.futureTimeProgressBar = futureTimeBar;
			game.timeBonusArea = bonusWindow;
			game.timeBonusText = timeBonusText;
			game.scoreBonusText = scoreBonusText;
			game.gameScoreView = score;
			game.livesView = lives;
			game.wordToFind = cylinders;
			game.owl = owl.GetComponent<Animator>();
			game.preloadImage = preload;
			game.scrollSkinLevel1 = skin1;
			game.scrollSkinLevel3 = skin3;
			game.scrollSkinLevel4 = skin4;
			game.timerFire = fire;
			game.frozenTimeBarBySpell = frost;
			game.victoryDialogController = victory;
			game.loseDialogController = lose;
			game.pauseDialogController = pause;
			game.objectiveController = objective;
			game.tutorial = tutorial;
			game.spellBoard = spells;
			game.lightBeam = lightBeam;
			game.jar = jar;
			game.googleAnalytics = analytics;
			// The jar's back reference to the controller can be set only now, after the controller
			// exists.
			jar.gameController = game;
			// The pause button was created before the controller existed, so its listener is
			// attached here.
			pauseButton.onClick.AddListener(game.OnPauseButtonClicked);

			// "Debug Map" is wired to GameMenuButtons.OnPauseButtonClicked and "Debug Restart" to
			// OnTest. This object also links to the game controller.
			GameMenuButtons debugButtons = Build.Go("Game Menu Buttons", ui, 900, 1800, 180, 120).AddComponent<GameMenuButtons>();
			debugButtons.gameController = game;
			Build.Button("Debug Map", debugButtons.transform, debugButtons.OnPauseButtonClicked);
			Build.Button("Debug Restart", debugButtons.transform, debugButtons.OnTest);
		}

		/// <summary>
		/// This gives a skin part an Image to draw with and a CanvasGroup whose alpha the skins can
		/// fade. PrintGame reads the alpha of ropesGlow's group.
		/// </summary>
		static GameObject SkinPart(string name, Transform parent)
		{
			GameObject part = Build.Go(name, parent);
			part.AddComponent<Image>();
			part.AddComponent<CanvasGroup>();
			return part;
		}

		/// <summary>
		/// The parent must carry a RectTransform. Otherwise the cast throws InvalidCastException.
		/// The bar fills the parent's whole rectangle and starts at 100 percent.
		/// </summary>
		static ProgressBar ProgressBarAt(string name, Transform parent)
		{
			RectTransform area = (RectTransform)parent;
			ProgressBar bar = Build.Go(name, parent, 0, 0, area.sizeDelta.x, area.sizeDelta.y).AddComponent<ProgressBar>();
			bar.croppedImage = bar.gameObject.AddComponent<Image>();
			bar.initialPercent = 100;
			return bar;
		}

		/// <summary>
		/// The marker is a 4 × 30 line at x. Its star must stay the first child, because PrintGame
		/// reaches the ScoreStar through GetChild(0).
		/// </summary>
		static Image ScoreLine(string name, Transform parent, float x)
		{
			Image line = Build.Go(name, parent, x, 0, 4, 30).AddComponent<Image>();
			ScoreStar star = Build.Go("Star", line.transform, -30, 30, 60, 60).AddComponent<ScoreStar>();
			star.gameObject.AddComponent<Image>();
			star.fullStar = Build.Sprite("star full");
			star.emptyStar = Build.Sprite("star empty");
			Build.Child<ParticleSystem>("Particles", star.transform);
			return line;
		}

		static AudioSource OwlSound(string name, Transform parent)
		{
			AudioSource sound = Build.Child<AudioSource>(name, parent);
			// For example, "Owl Sound 2" gets a clip named "owl sound 2".
			sound.clip = Build.Clip(name.ToLowerInvariant());
			return sound;
		}

		/// <summary>The letter cell: the letter, its glow and bonus look, its animator.</summary>
		static LetterHolder LetterPrefab()
		{
			// A cell is 100 × 100, the same as a field cell. The root is left inactive, and
			// Instantiate keeps that state, so copies start hidden. ShownCells skips holders that
			// are not activeSelf.
			GameObject prefab = Build.Prefab("Letter", root =>
			{
				((RectTransform)root.transform).sizeDelta = new Vector2(100, 100);
				LetterHolder holder = root.AddComponent<LetterHolder>();
				root.AddComponent<Animator>();
				holder.glow = Build.Go("Glow", root.transform, 0, 0, 100, 100).AddComponent<Image>();
				holder.bonus = Build.Go("Bonus", root.transform, 0, 0, 100, 100).AddComponent<Image>();
				// Only the bonus look starts hidden. The glow starts active, and Cell marks a cell
				// "~" whenever its glow is active and the bonus is not.
				holder.bonus.gameObject.SetActive(false);
				holder.letter = Build.Go("Text", root.transform, 0, 0, 100, 100).AddComponent<Text>();
				holder.letter.fontSize = 60;
				root.SetActive(false);
			});
			return prefab.GetComponent<LetterHolder>();
		}

		static Image LightningPrefab(string name)
		{
			// Each lightning is a 100 × 300 Image. The field receives the Image component of the
			// prefab root.
			return Build.Prefab(name, root => { ((RectTransform)root.transform).sizeDelta = new Vector2(100, 300); root.AddComponent<Image>(); })
				.GetComponent<Image>();
		}

		static GameObject VictoryPrefab()
		{
			return Build.Prefab("Victory Dialog", root =>
			{
				// The three star Images are what PrintGame counts, by activeSelf, as the victory
				// dialog's stars.
				VictoryDialogBehaviour dialog = root.AddComponent<VictoryDialogBehaviour>();
				root.AddComponent<CanvasGroup>();
				dialog.levelTitle = Build.Text("Title", root.transform);
				dialog.levelTask = Build.Text("Task", root.transform);
				dialog.star1 = Build.Child<Image>("Star 1", root.transform);
				dialog.star2 = Build.Child<Image>("Star 2", root.transform);
				dialog.star3 = Build.Child<Image>("Star 3", root.transform);
				Build.Button("Continue", root.transform, dialog.OnStartClicked);
			});
		}

		static GameObject LosePrefab()
		{
			return Build.Prefab("Lose Dialog", root =>
			{
				LoseDialogBehaviour dialog = root.AddComponent<LoseDialogBehaviour>();
				root.AddComponent<CanvasGroup>();
				dialog.levelTitle = Build.Text("Title", root.transform);
				dialog.levelTask = Build.Text("Task", root.transform);
				Build.Button("Continue", root.transform, dialog.OnStartClicked);
			});
		}

		static GameObject PausePrefab()
		{
			return Build.Prefab("Pause Dialog", root =>
			{
				PauseDialogBehaviour dialog = root.AddComponent<PauseDialogBehaviour>();
				// The background is a full button under the others that calls OnTapOutsideDialog.
				// Continue and Exit sit under the separate "Buttons" object the dialog holds.
				Build.Button("Background", root.transform, dialog.OnTapOutsideDialog);
				dialog.buttons = Build.Go("Buttons", root.transform);
				Build.Button("Continue", dialog.buttons.transform, dialog.OnContinueClicked);
				Build.Button("Exit", dialog.buttons.transform, dialog.OnExitClicked);
			});
		}

		// ---- the game's part of the screen print ----

		static T Find<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

		/// <summary>The cells shown on the field, [row][column], row 0 at the bottom.</summary>
		public static LetterHolder[][] ShownCells()
		{
			// A null result means either no field exists or no active cell landed inside the 9 × 9
			// grid.
			GameField field = Find<GameField>();
			if (field == null) return null;
			LetterHolder[][] cells = new LetterHolder[9][];
			for (int r = 0; r < 9; r++) cells[r] = new LetterHolder[9];
			bool any = false;
			// Only direct children of the field are scanned. Anything that is not an active
			// LetterHolder is skipped.
			foreach (Transform t in field.transform)
			{
				LetterHolder h = t.GetComponent<LetterHolder>();
				if (h == null || !h.gameObject.activeSelf) continue;
				Vector2 size = ((RectTransform)t).sizeDelta;
				// For example, a 100 px cell at local x 330 with paddingLeft 30 gives round(300 /
				// 100) = column 3. Rounding absorbs small offsets during moves.
				int col = Mathf.RoundToInt((t.localPosition.x - field.paddingLeft) / size.x);
				int row = Mathf.RoundToInt((t.localPosition.y - field.paddingBottom) / size.y);
				// Positions outside columns and rows 0..8 are dropped. Two cells that round to the
				// same slot leave the later one in place.
				if (col < 0 || col > 8 || row < 0 || row > 8) continue;
				cells[row][col] = h;
				any = true;
			}
			return any ? cells : null;
		}

		/// <summary>
		/// This builds the game's text block in a fixed order: grid, field geometry, word, time,
		/// bonus window, score, lives, scroll, mana and spells, then effects and dialogs. Each line
		/// is added only when its object is found.
		/// </summary>
		static string PrintGame()
		{
			StringBuilder sb = new StringBuilder();
			GameField field = Find<GameField>();
			LetterHolder[][] cells = ShownCells();
			if (field != null && cells != null)
			{
				Vector3 p = field.transform.position;
				Vector2 size = ((RectTransform)field.transform).sizeDelta;
				// The cell size is read from the bottom-left cell, row 0 and column 0.
				Vector2 cell = ((RectTransform)cells[0][0].transform).sizeDelta;
				// The cell origin is the field's world position plus its padding. For example, if
				// the field were at (60, 360), x0 = 90 and y0 = 390, and column 2, row 3 would be
				// centred at (140 + 100·2, 440 + 100·3) = (340, 740).
				float x0 = p.x + field.paddingLeft, y0 = p.y + field.paddingBottom;
				sb.AppendLine("letter grid (top row first; * bonus letter, [X] selected or highlighted, ~ glowing):");
				// Rows are printed from 8 down to 0, so the screen's top row comes first.
				for (int r = 8; r >= 0; r--)
				{
					sb.Append("  row " + r + " |");
					for (int col = 0; col < 9; col++) sb.Append(Cell(cells[r][col]));
					sb.AppendLine();
				}
				// Each column label is four characters wide, like every string Cell returns, so
				// the labels line up under the cells.
				sb.AppendLine("          " + string.Concat(Enumerable.Range(0, 9).Select(i => " " + i + "  ")) + " (column)");
				sb.AppendLine(string.Format("field: x {0}..{1}, y {2}..{3}; cells from ({4}, {5}), cell {6} x {7}; centre of (column c, row r) = ({8} + {6}*c, {9} + {7}*r)",
					p.x, p.x + size.x, p.y, p.y + size.y, x0, y0, cell.x, cell.y, x0 + cell.x / 2, y0 + cell.y / 2));
			}
			CylinderSixEdgedText[] cylinders = UnityEngine.Object.FindObjectsOfType<CylinderSixEdgedText>();
			if (cylinders.Length > 0)
				sb.AppendLine("word to find (cylinders): " + string.Concat(cylinders.Select(c => string.IsNullOrEmpty(c.letter1.text) ? "_" : c.letter1.text))
					+ (cylinders.Any(c => c.IsRotating()) ? " (turning)" : ""));
			ProgressBar time = Bar("Time Bar"), future = Bar("Future Time Bar");
			if (time != null)
				sb.AppendLine(string.Format("time bar: {0:0}% (after the next word: {1:0}%)", time.GetValue(), future != null ? future.GetValue() : 0));
			Image window = Find<Image>("Bonus Window");
			if (window != null && window.gameObject.activeInHierarchy)
				sb.AppendLine(string.Format("bonus window on the time bar: {0:0} px wide, from {1:0} px", window.rectTransform.sizeDelta.x, window.rectTransform.localPosition.x));
			GameScore score = Find<GameScore>();
			if (score != null)
				sb.AppendLine(string.Format("score bar: {0:0}%, stars lit: {1}", score.scoreBar.GetValue(),
					new[] { score.line1, score.line2, score.line3 }.Count(l => l.transform.GetChild(0).GetComponent<ScoreStar>().IsFull())));
			LivesView lives = Find<LivesView>();
			if (lives != null)
				sb.AppendLine("lives: " + new[] { lives.star1, lives.star2, lives.star3 }.Count(s => s.activeSelf));
			Level1Skin skin1 = Find<Level1Skin>();
			// The first match wins: ropes of the level 1 skin, then the level 4 parchment, then
			// the level 3 parchment, otherwise "plain".
			string skin = skin1 != null && skin1.tesselRopes.activeInHierarchy ? "full lives (level 1 skin)"
				: Find<Level4Skin>() != null && Find<Level4Skin>().parchmentLevel4.activeInHierarchy ? "burnt (level 4 skin)"
				: Find<Level3Skin>() != null && Find<Level3Skin>().parchmentLevel3.activeInHierarchy ? "cracked (level 3 skin)" : "plain";
			if (skin1 != null && skin1.ropesGlow.activeInHierarchy)
				skin += string.Format(", rope glow alpha {0:0.00}", skin1.ropesGlow.GetComponent<CanvasGroup>().alpha);
			// The scroll line is written only when a game field exists.
			if (field != null) sb.AppendLine("scroll: " + skin);
			SpellBoard spells = Find<SpellBoard>();
			if (spells != null)
			{
				RectTransform mana = (RectTransform)spells.manaOrb.manaBar.transform;
				// The fill is the mana bar's height over its full 160 px. For example, a height of
				// 80 prints 50%. DefaultIfEmpty turns an empty list of shown spells into "none".
				sb.AppendLine(string.Format("mana orb: {0:0}% full; spells shown: {1}", mana.sizeDelta.y / 160f * 100,
					string.Join(", ", spells.spellButtons.Where(b => b.gameObject.activeInHierarchy).Select(b => b.name).DefaultIfEmpty("none"))));
			}
			TimerFire fire = Find<TimerFire>();
			if (fire != null && fire.GetComponent<CanvasGroup>().alpha > 0.05f) sb.AppendLine("fire on the time bar");
			Image frost = Find<Image>("Frozen Time Bar");
			if (frost != null) sb.AppendLine("frost on the time bar");
			GameObject beam = GameObject.Find("Light Beam");
			// GameObject.Find returns the first active object named "Light Beam", and its world
			// position is printed.
			if (beam != null) sb.AppendLine(string.Format("light beam at ({0:0}, {1:0})", beam.transform.position.x, beam.transform.position.y));
			Tutorial tutorial = Find<Tutorial>();
			// The tutorial state printed is the host Animator's CurrentState.
			if (tutorial != null) sb.AppendLine("tutorial: " + tutorial.GetComponent<Animator>().CurrentState);
			if (Find<DialogExpandScaler>() != null) sb.AppendLine("objective completed effect");
			VictoryDialogBehaviour victory = Find<VictoryDialogBehaviour>();
			if (victory != null)
				sb.AppendLine("victory dialog stars: " + new[] { victory.star1, victory.star2, victory.star3 }.Count(s => s.gameObject.activeSelf));
			if (Find<LoseDialogBehaviour>() != null) sb.AppendLine("lose dialog");
			if (Find<PauseDialogBehaviour>() != null) sb.AppendLine("pause dialog (blur on)");
			return sb.ToString();
		}

		static T Find<T>(string name) where T : Component
		{
			// GameObject.Find sees only active objects, so an inactive object by that name yields
			// null.
			GameObject go = GameObject.Find(name);
			return go != null ? go.GetComponent<T>() : null;
		}

		static ProgressBar Bar(string name) { return Find<ProgressBar>(name); }

		/// <summary>
		/// Every result is four characters wide. An empty slot is "  . ", a selected letter is "
		/// [L]", and otherwise the letter is followed by "*" for an active bonus, "~" for an active
		/// glow, or a space. Bonus wins over glow.
		/// </summary>
		static string Cell(LetterHolder h)
		{
			if (h == null) return "  . ";
			Color32 c = h.letter.color;
			// Selection is detected only by this exact RGB value of the letter's color. Alpha is
			// not compared, and any other color counts as unselected.
			bool selected = c.r == 0xf5 && c.g == 0x64 && c.b == 0x41;
			string letter = h.letter.text;
			string mark = h.bonus.gameObject.activeSelf ? "*" : h.glow.gameObject.activeSelf ? "~" : " ";
			return selected ? " [" + letter + "]" : "  " + letter + mark;
		}
	}
}
