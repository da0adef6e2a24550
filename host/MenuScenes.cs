// The menu and game preload scene builders: the objects, tags, field values, animator tables and
// button listeners the menu's scripts read, as the scene and prefab files hold them.
using System;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterMenuScenes()
		{
			EngineDriver.RegisterScene("menu", BuildMenu);
			EngineDriver.RegisterScene("game preload", BuildGamePreload);
			ScreenPrint.Extras["menu"] = PrintScenery;
			ScreenPrint.Extras["game preload"] = PrintScenery;
		}

		/// <summary>What an animation clip's curves set when its state is entered (the stand-in
		/// animator plays no clips): a value, a sound, an object shown.</summary>
		public class ClipCurves : StateMachineBehaviour
		{
			readonly Action apply;
			public ClipCurves(Action apply) { this.apply = apply; }
			public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { apply(); }
		}

		static void PlayOnce(AudioSource source)
		{
			source.enabled = true;
			if (!source.isPlaying) source.Play();
		}

		static AudioSource Source(GameObject go, string clip, bool loop = false)
		{
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = Build.Clip(clip);
			source.loop = loop;
			return source;
		}

		/// <summary>menu: camera, music, localization, the canvas with the menu controller and all it
		/// points at, the witch and her hat, eyes and hand, the tree and ghost, debug buttons, FPS.</summary>
		static void BuildMenu()
		{
			Build.MainCamera();
			BuildMusic();
			Build.Go("Localization").AddComponent<Localization>();

			Canvas canvas = Build.Canvas();
			Transform c = canvas.transform;
			MenuController menu = canvas.gameObject.AddComponent<MenuController>();
			Source(canvas.gameObject, "menu ambient", true);

			// the witch, sized to her stub by WitchScaleOnStart
			GameObject stub = Build.Go("Witch Stub", c, 540, 700, 600, 900);
			stub.tag = "Witch Stub";
			stub.AddComponent<Image>();
			GameObject witch = Build.Go("Witch", c, 540, 700, 800, 1200);
			witch.tag = "Witch";
			witch.AddComponent<Image>();
			witch.AddComponent<WitchScaleOnStart>();

			GameObject hatObject = Build.Go("Hat", witch.transform, 0, 560, 300, 240);
			WitchHat hat = hatObject.AddComponent<WitchHat>();
			hat.hatImage = hatObject.AddComponent<Image>();
			hat.defaultHat = Build.Sprite("hat_default");
			hat.wraithHat = Build.Sprite("hat_wraith");
			hat.witchHat = Build.Sprite("hat_witch");
			hat.winterHat = Build.Sprite("hat_winter");
			hat.studentHat = Build.Sprite("hat_student");
			hat.blueHat = Build.Sprite("hat_blue");
			hat.crownHat = Build.Sprite("hat_crown");
			hatObject.AddComponent<Button>().onClick.AddListener(hat.ChangeHat);

			GameObject eyes = Build.Go("Eyes", witch.transform, 0, 420, 200, 60);
			eyes.AddComponent<Image>();
			eyes.AddComponent<Animator>()
				.AddState("Witch_EyesOpen", "Witch_EyesBlink", 4f, null, null, new WitchOpenEyesSpeedChanger())
				.AddState("Witch_EyesBlink", "Witch_EyesOpen", 0.3f);

			GameObject hand = Build.Go("Hand", witch.transform, 300, 100, 200, 400);
			hand.AddComponent<Image>();
			hand.AddComponent<Animator>()
				.AddState("Witch_HandDown")
				.AddState("Witch_HandRise", "Witch_HandAnimation", 1f)
				.AddState("Witch_HandAnimation");

			// the tree the ghost hides behind
			GameObject tree = Build.Go("Tree", c, 180, 900, 360, 900);
			tree.AddComponent<Image>();
			tree.AddComponent<GhostHideScript>();
			GameObject ghost = Build.Go("Ghost", c, 260, 1100, 160, 200);
			ghost.tag = "Ghost";
			ghost.AddComponent<Image>();
			ghost.AddComponent<Animator>()
				.AddState("GhostAnimation_Flying")
				.AddState("GhostAnimation_HiddenByTree", "GhostAnimation_Flying", 3f);

			// the logo with its particles; its clips let the glow worm fly along the light path
			GameObject logo = Build.Go("Logo", c, 540, 1650, 900, 300);
			logo.AddComponent<Image>();
			AudioSource logoSound = Source(logo, "logo particles");
			MenuParticlesAnimationHolder particles = logo.AddComponent<MenuParticlesAnimationHolder>();
			particles.glowWorm = Build.Go("Glow Worm", logo.transform, -300, 0, 40, 40);
			particles.glowWorm.AddComponent<Image>();
			particles.lightPath = Build.Go("Light Path", logo.transform, 0, 0, 900, 300);
			logo.AddComponent<Animator>()
				.AddState("LogoParticlesStart", null, 0f, null, null, new ClipCurves(() => particles.glowWormActive = false))
				.AddState("LogoParticlesFlight", "LogoParticlesStop", 2f, null, null, new ClipCurves(() => { particles.glowWormActive = true; logoSound.Play(); }))
				.AddState("LogoParticlesStop", null, 0f, null, null, new ClipCurves(() => particles.glowWormActive = true));

			// the splash progress bar under its fading group
			GameObject splash = Build.Go("Splash", c, 140, 300, 800, 40);
			splash.AddComponent<CanvasGroup>();
			GameObject barObject = Build.Go("Progress Bar", splash.transform, 0, 0, 800, 40);
			ProgressBar bar = barObject.AddComponent<ProgressBar>();
			bar.croppedImage = barObject.AddComponent<Image>();

			// the start button and the round buttons
			Button start = Build.Button("Start Button", c, menu.OnStartButtonClicked);
			Build.Place(start.gameObject, 540, 400, 500, 160);
			AudioSource startSound = Source(start.gameObject, "start button");
			start.gameObject.AddComponent<Animator>()
				.AddState("StartButtonStanding")
				.AddState("StartButtonEnter", "StartButtonStanding", 0.5f, null, null, new ClipCurves(() => startSound.Play()));
			menu.startButtonText = Build.Child<TextMeshProUGUI>("Label", start.transform);
			menu.menuStartButton = start.gameObject;
			menu.menuSettingsButton = RoundButton("Settings Button", c, 150, menu.OnSettingsButtonClicked);
			menu.menuAboutButton = RoundButton("About Button", c, 540, menu.OnInfoButtonClicked);
			menu.facebookButton = RoundButton("Facebook Button", c, 930, menu.OnFacebookButtonClicked);

			menu.splashProgressBar = bar;
			menu.witchHand = hand;
			menu.ghost = ghost;
			menu.logoGroup = logo;

			// debug buttons: unlock-all is desktop only; the other one is FPS (mobile) or wipe (desktop)
			Button debugInfo = Build.Button("Debug Info Button", c);
			Build.Place(debugInfo.gameObject, 60, 1860, 120, 120);
			MenuButtonsBehaviour debug = debugInfo.gameObject.AddComponent<MenuButtonsBehaviour>();
			debugInfo.onClick.AddListener(debug.OnInfoButtonClicked);
			Build.Place(Build.Button("Debug Settings Button", c, debug.OnSettingsButtonClicked).gameObject, 1020, 1860, 120, 120);

			SettingsDialogController settings = Build.Go("Settings Dialog Controller", c).AddComponent<SettingsDialogController>();
			settings.canvas = (RectTransform)c;
			settings.settingsDialogPrefab = SettingsDialogPrefab();
			menu.settingsDialogController = settings;

			menu.preloadImage = BuildPreloadImage(c, false);

			Build.Go("FPS Counter").AddComponent<FPSCounter>();
		}

		static GameObject RoundButton(string name, Transform parent, float x, UnityEngine.Events.UnityAction onClick)
		{
			Button b = Build.Button(name, parent, onClick);
			Build.Place(b.gameObject, x, 150, 160, 160);
			b.gameObject.AddComponent<CanvasRenderer>();
			return b.gameObject;
		}

		/// <summary>The music object: one source for effects, one per music track, the clips and a
		/// controller crossfading menu and game music (its curves switch the music sources).</summary>
		static void BuildMusic()
		{
			GameObject go = Build.Go("Music");
			MusicPlayer music = go.AddComponent<MusicPlayer>();
			music.sfxSource = Build.Child<AudioSource>("Effects", go.transform);
			music.menuPlayer = Source(Build.Go("Menu Music", go.transform), "menu music", true);
			music.gamePlayer = Source(Build.Go("Game Music", go.transform), "game music", true);
			music.startButtonClick = Build.Clip("start button click");
			music.buttonClick = Build.Clip("button click");
			music.wordToFindLetterTick = Build.Clip("letter tick");
			music.wordFound = Build.Clip("word found");
			music.bonusWordFound = Build.Clip("bonus word found");
			music.blueLightning = Build.Clip("blue lightning");
			music.violetLightning = Build.Clip("violet lightning");
			music.manaPointAdded = Build.Clip("mana point added");
			music.enoughManaToCastSpell = Build.Clip("enough mana");
			music.spellClick = Build.Clip("spell click");
			music.spellCast1 = Build.Clip("spell cast 1");
			music.spellCast2 = Build.Clip("spell cast 2");
			music.bonusLetterPlaced = Build.Clip("bonus letter placed");
			music.scrollFire = Build.Clip("scroll fire");
			music.minusLife = Build.Clip("minus life");
			music.bonusConvertedToTime = Build.Clip("bonus converted to time");
			// indexed by word length, so words of up to 9 letters need 10 notes
			music.letterNotes = Enumerable.Range(0, 10).Select(i => Build.Clip("note " + i)).ToArray();

			AudioSource menuMusic = music.menuPlayer, gameMusic = music.gamePlayer;
			Action menuOn = () => { gameMusic.enabled = false; PlayOnce(menuMusic); };
			Action gameOn = () => { menuMusic.enabled = false; PlayOnce(gameMusic); };
			go.AddComponent<Animator>()
				.AddState("MusicMenu", "MusicMenu", 1f, null, null, new ClipCurves(menuOn))
				.AddState("MusicFromMenuToGameplay", "MusicGameplay", 1f, null, null, new ClipCurves(() => PlayOnce(gameMusic)))
				.AddState("MusicGameplay", "MusicGameplay", 1f, null, null, new ClipCurves(gameOn))
				.AddState("MusicFromGameplayToMenu", "MusicMenu", 1f, null, null, new ClipCurves(() => PlayOnce(menuMusic)));
		}

		/// <summary>The settings dialog prefab: language chooser, the two switches, the Google
		/// sign-in line, OK and the privacy policy link.</summary>
		static GameObject SettingsDialogPrefab()
		{
			return Build.Prefab("Settings Dialog", root =>
			{
				Build.Place(root, 0, 0, 900, 1200);
				root.AddComponent<Image>();
				SettingsDialogBehaviour dialog = root.AddComponent<SettingsDialogBehaviour>();
				Transform t = root.transform;
				dialog.currentLanguage = Build.Text("Language", t);
				dialog.left = Build.Button("Left", t, dialog.OnLeftClicked);
				dialog.right = Build.Button("Right", t, dialog.OnRightClicked);
				dialog.notificationCheckBox = CheckBox("Notifications", t);
				dialog.soundCheckBox = CheckBox("Sound", t);
				dialog.googleSignText = Build.Text("Google", t);
				dialog.googleSignOut = Build.Button("Sign Out", t, dialog.SignOutGoogle);
				Build.Button("OK", t, dialog.OnOkClicked);
				Build.Button("Privacy Policy", t, dialog.OpenPrivacyPolicy);
			});
		}

		static CheckBox CheckBox(string name, Transform parent)
		{
			Button button = Build.Button(name, parent);
			CheckBox box = button.gameObject.AddComponent<CheckBox>();
			box.tick = Build.Child<Image>("Tick", button.transform).gameObject;
			button.onClick.AddListener(box.OnClick);
			return box;
		}

		/// <summary>The full-screen preload image with its fade controller (the curves set the
		/// canvas group's alpha); shown first in the preload scene, hidden first elsewhere. The map
		/// and game scenes may use it too.</summary>
		internal static PreloadImage BuildPreloadImage(Transform canvas, bool shown)
		{
			GameObject go = Build.Go("Preload Image", canvas, 0, 0, Screen.width, Screen.height);
			go.AddComponent<Image>();
			CanvasGroup group = go.AddComponent<CanvasGroup>();
			group.alpha = shown ? 1f : 0f;
			PreloadImage image = go.AddComponent<PreloadImage>();
			image.message = Build.Text("Message", go.transform);
			Animator animator = go.AddComponent<Animator>();
			ClipCurves visible = new ClipCurves(() => group.alpha = 1f), hidden = new ClipCurves(() => group.alpha = 0f);
			if (shown) animator.AddState("PreloadImageVisible", null, 0f, null, null, visible);
			animator.AddState("PreloadImageHidden", null, 0f, null, null, hidden);
			if (!shown) animator.AddState("PreloadImageVisible", null, 0f, null, null, visible);
			animator.AddState("PreloadImageFadeIn", "PreloadImageVisible", PreloadImage.ANIMATION_DURATION);
			animator.AddState("PreloadImageFadeOut", "PreloadImageHidden", PreloadImage.ANIMATION_DURATION);
			return image;
		}

		/// <summary>game preload: the preload image and the controller that loads the next scene.</summary>
		static void BuildGamePreload()
		{
			Canvas canvas = Build.Canvas();
			PreloadImage image = BuildPreloadImage(canvas.transform, true);
			Build.Go("Game Preload", canvas.transform).AddComponent<GamePreloadController>().preloadImage = image;
		}

		/// <summary>The menu's pictures and sounds as values: the splash bar, the hat, ghost, eyes,
		/// glow worm, the preload image, the settings switches and the ambient sound.</summary>
		static string PrintScenery()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendLine("scenery:");
			foreach (GameObject go in EngineDriver.SceneObjects().Where(g => g.activeInHierarchy))
			{
				string path = "  " + Player.PathOf(go) + ": ";
				ProgressBar bar = go.GetComponent<ProgressBar>();
				if (bar != null) sb.AppendLine(path + bar.GetValue().ToString("0") + "%");
				WitchHat hat = go.GetComponent<WitchHat>();
				if (hat != null && hat.hatImage.sprite != null) sb.AppendLine(path + hat.hatImage.sprite.name);
				CheckBox box = go.GetComponent<CheckBox>();
				if (box != null) sb.AppendLine(path + (box.IsToggled() ? "on" : "off"));
				PreloadImage preload = go.GetComponent<PreloadImage>();
				if (preload != null) sb.AppendLine(path + "alpha " + go.GetComponent<CanvasGroup>().alpha.ToString("0.0"));
				MenuParticlesAnimationHolder particles = go.GetComponent<MenuParticlesAnimationHolder>();
				if (particles != null) sb.AppendLine(path + "glow worm " + (particles.glowWorm.activeSelf ? "flying" : "hidden"));
				Animator animator = go.GetComponent<Animator>();
				if (animator != null && (go.CompareTag("Ghost") || go.name == "Eyes"))
					sb.AppendLine(path + animator.CurrentState + " (speed " + animator.speed.ToString("0.00") + ")");
				if (go.GetComponent<MenuController>() != null)
					sb.AppendLine(path + "ambient sound " + (go.GetComponent<AudioSource>().isPlaying ? "playing" : "off"));
			}
			return sb.ToString();
		}
	}
}
