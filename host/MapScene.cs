// The map scene builder: the camera, the canvas with the scroll container, counters, gift and
// preload image, the object tagged "Map Controller" with MapController and the dialog
// controllers, the Purchaser, and the prefabs the scripts instantiate (seven acts of 50 level
// points, reward icons, dialogs). Also the map's part of the screen print.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Points are spaced 190 px apart vertically, the first sits 250 px above an act's bottom,
		/// and each point is 160 px square.
		/// </summary>
		const float MapPointSpacing = 190f, MapFirstPointY = 250f, MapPointSize = 160f;
		/// <summary>
		/// The same 250 px margin is kept above the last point as below the first. For example,
		/// with LEVELS_PER_ACT = 50, the height is 500 + 49 × 190 = 9810, and the last point sits
		/// at 250 + 49 × 190 = 9560.
		/// </summary>
		static float MapActHeight { get { return 2 * MapFirstPointY + (LevelManager.LEVELS_PER_ACT - 1) * MapPointSpacing; } }

		/// <summary>
		/// The map's omitted objects are the "Level name" texts. Each such text is created with
		/// that tag in MapLevelPoint.
		/// </summary>
		static void RegisterMapScene()
		{
			EngineDriver.RegisterScene("map", BuildMap);
			ScreenPrint.Extras["map"] = PrintMap;
			// the points' numbers are printed with their states
			ScreenPrint.Omitted["map"] = go => go.tag == "Level name";
		}

		static void BuildMap()
		{
			// Screen width and height are read once here. The map, the top panel, the gift and the
			// message are all laid out from these build-time values.
			int w = Screen.width, h = Screen.height;
			Build.MainCamera();
			Canvas canvas = Build.Canvas();
			RectTransform canvasRect = (RectTransform)canvas.transform;

			// The "Map Controller" tag is set on this object. It also holds MapController's
			// GoogleAnalyticsV4, and every dialog controller is parented under it.
			GameObject controllerGo = Build.Go("Map Controller", null, "Map Controller");
			MapController mc = controllerGo.AddComponent<MapController>();
			mc.googleAnalytics = controllerGo.AddComponent<GoogleAnalyticsV4>();
			mc.canvas = canvas;

			// The Purchaser gets the map controller. It is handed to the two store dialog
			// controllers below.
			Purchaser purchaser = Build.Go("Purchaser").AddComponent<Purchaser>();
			purchaser.mapController = mc;

			// scroll container, counters, buttons, gift, messages, preload image (last: on top)
			mc.map = (RectTransform)Build.Go("Map", canvas.transform, 0, 0, w, h).transform;
			Transform top = Build.Go("Top Panel", canvas.transform, 0, h - 200, w, 200).transform;
			// Build.Button and Build.Text take no position, so each top-panel element is
			// positioned afterwards through localPosition.
			Build.Button("Back", top, mc.OnBackButtonClicked).transform.localPosition = new Vector3(20, 20, 0);
			Build.Child<Image>("Scrolls Icon", top).transform.localPosition = new Vector3(240, 40, 0);
			mc.scrollsCountText = Build.Text("Scrolls Count", top);
			mc.scrollsCountText.transform.localPosition = new Vector3(340, 40, 0);
			Build.Button("Add Scrolls", top, mc.OnAddScrollsButtonClick).transform.localPosition = new Vector3(460, 40, 0);
			Build.Child<Image>("Glows Icon", top).transform.localPosition = new Vector3(600, 40, 0);
			mc.glowsCountText = Build.Text("Glows Count", top);
			mc.glowsCountText.transform.localPosition = new Vector3(700, 40, 0);
			Build.Button("Add Glows", top, mc.OnAddGlowsButtonClick).transform.localPosition = new Vector3(820, 40, 0);

			GameObject minus = Build.Go("Minus Scroll", top, 340, -80, 120, 80);
			CanvasGroup minusGroup = minus.AddComponent<CanvasGroup>();
			minusGroup.alpha = 0f;
			// Both closures capture minusGroup. The Idle state's curves set that group's alpha to
			// 0, and MinusOneScrollAnimation's set it to 1. The latter is given "Idle" and 1f.
			minus.AddComponent<Animator>()
				.AddState("Idle", null, 0f, null, null, new ClipCurves(() => minusGroup.alpha = 0f))
				.AddState("MinusOneScrollAnimation", "Idle", 1f, null, null, new ClipCurves(() => minusGroup.alpha = 1f));
			mc.minusScrollAnimation = minus.AddComponent<MinusScrollAnimation>();
			mc.minusScrollAnimation.scrollsCount = Build.Text("Minus Scroll Count", minus.transform);

			mc.gift = Build.Button("Gift", canvas.transform, mc.OnGiftCollected).gameObject;
			// The gift sits 180 px from the right edge and 380 px below the top. PrintMap reports
			// it as shown or hidden by activeInHierarchy.
			mc.gift.transform.localPosition = new Vector3(w - 180, h - 380, 0);

			// The message is inset 90 px on each side and vertically centred. With h = 1920, it
			// spans y 860..1060. h / 2 is integer division.
			GameObject noScrolls = Build.Go("No Scrolls Message", canvas.transform, 90, h / 2 - 100, w - 180, 200);
			noScrolls.AddComponent<CanvasGroup>();
			mc.runOutOfScrollMessage = noScrolls.AddComponent<TMPro.TextMeshProUGUI>();

			mc.preloadImage = BuildPreloadImage(canvas.transform, true);

			// acts and icons
			mc.act1Prefab = MapActPrefab("Act 1", 1);
			mc.act2Prefab = MapActPrefab("Act 2", 2);
			mc.act3Prefab = MapActPrefab("Act 3", 3);
			mc.act4Prefab = MapActPrefab("Act 4", 4);
			mc.act5Prefab = MapActPrefab("Act 5", 5);
			// Both loop acts pass 1, so their points carry the same numbers as Act 1. Their sprite
			// and clip names still follow their own prefab names.
			mc.actLoop1Prefab = MapActPrefab("Act Loop 1", 1);
			mc.actLoop2Prefab = MapActPrefab("Act Loop 2", 1);
			// PrintMap finds these icons among a point's children by names starting with "Book
			// Icon" or "Hat Icon", and strips the "(Clone)" suffix that Instantiate appends.
			mc.bookIconPrefab = Build.Prefab("Book Icon", r => r.AddComponent<Image>().sprite = Build.Sprite("map_book"));
			mc.hatIconPrefab = Build.Prefab("Hat Icon", r => r.AddComponent<Image>().sprite = Build.Sprite("map_hat"));

			// dialog controllers, each with the canvas and its prefab
			Transform dialogs = controllerGo.transform;
			// The same prefab object is stored on both the map controller and its dialog
			// controller.
			mc.chooseLevelDialogPrefab = ChooseLevelDialogPrefab();
			mc.chooseLevelDialogController = Build.Child<ChooseLevelDialogController>("Choose Level Dialog Controller", dialogs);
			mc.chooseLevelDialogController.canvas = canvasRect;
			mc.chooseLevelDialogController.chooseLevelDialogPrefab = mc.chooseLevelDialogPrefab;

			mc.rateDialogController = Build.Child<RateDialogController>("Rate Dialog Controller", dialogs);
			mc.rateDialogController.canvas = canvasRect;
			mc.rateDialogController.rateDialogPrefab = Build.Prefab("Rate Dialog", root =>
			{
				MapDialogRoot(root);
				root.AddComponent<RateDialog>();
				RateDialogBehaviour b = root.AddComponent<RateDialogBehaviour>();
				Build.Button("Yes", root.transform, b.OnYesClicked);
				Build.Button("No", root.transform, b.OnNoClicked);
			});

			mc.spellDialogController = Build.Child<SpellDialogController>("Spell Dialog Controller", dialogs);
			mc.spellDialogController.canvas = canvasRect;
			mc.spellDialogController.spellDialogPrefab = Build.Prefab("Spell Dialog", root =>
			{
				MapDialogRoot(root);
				SpellDialogBehaviour b = root.AddComponent<SpellDialogBehaviour>();
				// PrintMap prints the name of the sprite this icon shows. The three sprites are
				// offered to the behaviour in sandclock, frost, eye order.
				b.spellIcon = Build.Child<Image>("Icon", root.transform);
				b.spellName = Build.Text("Name", root.transform);
				b.spellDesc = Build.Text("Description", root.transform);
				b.sprites = Build.Sprites("spell_sandclock", "spell_frost", "spell_eye");
				Build.Button("OK", root.transform, b.OnOkClicked);
			});

			mc.hintsDialogController = Build.Child<HintsStoreDialogController>("Hints Store Dialog Controller", dialogs);
			mc.hintsDialogController.canvas = canvasRect;
			mc.hintsDialogController.purchaser = purchaser;
			mc.hintsDialogController.hintsStorePrefab = Build.Prefab("Hints Store Dialog", root =>
			{
				MapDialogRoot(root);
				HintsStoreDialogBehaviour b = root.AddComponent<HintsStoreDialogBehaviour>();
				// The free pack's button gets a CanvasGroup. PrintMap finds it by the name "Free
				// Pack" and calls it dimmed when its alpha is below 1. The scrolls store uses the
				// same name, so both are reported.
				b.freeHintsButton = MapPack(root.transform, "Free Pack", PlayerStatsManager.STORE_HINTS_COUNT_FREE, b.OnAddHintsPackFree);
				b.freeHintsPackGroup = b.freeHintsButton.gameObject.AddComponent<CanvasGroup>();
				MapPack(root.transform, "Pack 1", PlayerStatsManager.STORE_HINTS_COUNT_1, b.OnAddHintsPack1);
				MapPack(root.transform, "Pack 2", PlayerStatsManager.STORE_HINTS_COUNT_2, b.OnAddHintsPack2);
				MapPack(root.transform, "Pack 3", PlayerStatsManager.STORE_HINTS_COUNT_3, b.OnAddHintsPack3);
				Build.Button("Close", root.transform, b.OnCloseClicked);
			});

			mc.scrollsDialogController = Build.Child<ScrollsStoreDialogController>("Scrolls Store Dialog Controller", dialogs);
			mc.scrollsDialogController.canvas = canvasRect;
			mc.scrollsDialogController.purchaser = purchaser;
			mc.scrollsDialogController.scrollsStorePrefab = Build.Prefab("Scrolls Store Dialog", root =>
			{
				MapDialogRoot(root);
				ScrollsStoreDialogBehaviour b = root.AddComponent<ScrollsStoreDialogBehaviour>();
				b.freeScrollsButton = MapPack(root.transform, "Free Pack", PlayerStatsManager.STORE_SCROLLS_COUNT_FREE, b.OnAddScrollsPackFree);
				b.freeScrollsPackGroup = b.freeScrollsButton.gameObject.AddComponent<CanvasGroup>();
				MapPack(root.transform, "Pack 1", PlayerStatsManager.STORE_SCROLLS_COUNT_1, b.OnAddScrollsPack1);
				MapPack(root.transform, "Pack 2", PlayerStatsManager.STORE_SCROLLS_COUNT_2, b.OnAddScrollsPack2);
				MapPack(root.transform, "Pack 3", PlayerStatsManager.STORE_SCROLLS_COUNT_3, b.OnAddScrollsPack3);
				Build.Button("Close", root.transform, b.OnCloseClicked);
			});

			mc.nextActDialogController = Build.Child<NextActDialogController>("Next Act Dialog Controller", dialogs);
			mc.nextActDialogController.canvas = canvasRect;
			mc.nextActDialogController.nextActPrefab = Build.Prefab("Next Act Dialog", root =>
			{
				MapDialogRoot(root);
				root.AddComponent<CanvasGroup>();
				root.AddComponent<NextActDialogBehaviour>().message = Build.Text("Message", root.transform);
			});

			mc.freeHintsDialogController = Build.Child<FreeHintsDialogController>("Free Hints Dialog Controller", dialogs);
			mc.freeHintsDialogController.canvas = canvasRect;
			mc.freeHintsDialogController.freeHintsPrefab = Build.Prefab("Free Hints Dialog", root =>
			{
				MapDialogRoot(root);
				FreeHintsDialogBehaviour b = root.AddComponent<FreeHintsDialogBehaviour>();
				b.title = Build.Text("Title", root.transform);
				b.message = Build.Text("Message", root.transform);
				Build.Button("Yes", root.transform, b.OnYesClicked);
				Build.Button("No", root.transform, b.OnNoClicked);
			});

			mc.hatsDialogController = Build.Child<HatDialogController>("Hat Dialog Controller", dialogs);
			mc.hatsDialogController.canvas = canvasRect;
			mc.hatsDialogController.hatDialogPrefab = Build.Prefab("Hat Dialog", root =>
			{
				MapDialogRoot(root);
				HatDialogBehaviour b = root.AddComponent<HatDialogBehaviour>();
				// The hat dialog shows its picture through hatImage. The seven sprites it may hold
				// are the only ones built here, and PrintMap prints the name of the one set.
				b.witchHat = Build.Go("Witch", root.transform).AddComponent<WitchHat>();
				b.witchHat.hatImage = Build.Child<Image>("Hat", b.witchHat.transform);
				b.witchHat.defaultHat = Build.Sprite("hat_default");
				b.witchHat.wraithHat = Build.Sprite("hat_wraith");
				b.witchHat.witchHat = Build.Sprite("hat_witch");
				b.witchHat.winterHat = Build.Sprite("hat_winter");
				b.witchHat.studentHat = Build.Sprite("hat_student");
				b.witchHat.blueHat = Build.Sprite("hat_blue");
				b.witchHat.crownHat = Build.Sprite("hat_crown");
				Build.Button("OK", root.transform, b.OnOkClicked);
			});

			mc.dailyBonusDialogController = Build.Child<DailyBonusDialogController>("Daily Bonus Dialog Controller", dialogs);
			mc.dailyBonusDialogController.canvas = canvasRect;
			mc.dailyBonusDialogController.dailyBonusDialogPrefab = Build.Prefab("Daily Bonus Dialog", root =>
			{
				MapDialogRoot(root);
				DailyBonusDialogBehaviour b = root.AddComponent<DailyBonusDialogBehaviour>();
				b.scrollsCountText = Build.Text("Scrolls", root.transform);
				b.glowsCountText = Build.Text("Glows", root.transform);
				Build.Button("OK", root.transform, b.OnOkClicked);
			});
		}

		/// <summary>
		/// Every map dialog prefab starts with this: a 900 × 1200 root with a background Image.
		/// </summary>
		static void MapDialogRoot(GameObject root)
		{
			((RectTransform)root.transform).sizeDelta = new Vector2(900, 1200);
			root.AddComponent<Image>();
		}

		/// <summary>A store pack: its button with the amount it holds.</summary>
		static Button MapPack(Transform parent, string name, int amount, UnityEngine.Events.UnityAction onClick)
		{
			Button b = Build.Button(name, parent, onClick);
			// The label shows the amount with a plus sign. For example, 5 becomes "+5".
			Build.Text("Amount", b.transform, "+" + amount);
			return b;
		}

		static GameObject ChooseLevelDialogPrefab()
		{
			return Build.Prefab("Choose Level Dialog", root =>
			{
				MapDialogRoot(root);
				root.AddComponent<CanvasGroup>();
				root.AddComponent<AudioSource>().clip = Build.Clip("dialog_open");
				ChooseLevelDialogBehaviour b = root.AddComponent<ChooseLevelDialogBehaviour>();
				b.levelTitle = Build.Text("Title", root.transform);
				b.levelTask = Build.Text("Task", root.transform);
				b.star1 = Build.Child<Image>("Star 1", root.transform);
				b.star2 = Build.Child<Image>("Star 2", root.transform);
				b.star3 = Build.Child<Image>("Star 3", root.transform);
				Build.Button("Start", root.transform, b.OnStartClicked);
				Build.Button("Close", root.transform, b.OnCloseClicked);
			});
		}

		/// <summary>An act: as tall as its 50 points need, its position at its left edge and middle
		/// height (the pivot MapController places it by), the points container at its bottom.</summary>
		static GameObject MapActPrefab(string name, int act)
		{
			// Height and width are read once before the prefab is built, so the sky, points, trees
			// and buttons all share them. The width is the screen width at build time.
			float height = MapActHeight, w = Screen.width;
			return Build.Prefab(name, root =>
			{
				((RectTransform)root.transform).sizeDelta = new Vector2(w, height);
				MapAct mapAct = root.AddComponent<MapAct>();
				Parallax parallax = root.AddComponent<Parallax>();
				parallax.mapAct = mapAct;
				// The sky, points and trees all start at y −height/2, the act's bottom, because
				// the act's position is at its middle height.
				parallax.backgroundSky = (RectTransform)Build.Go("Sky", root.transform, 0, -height / 2, w, height).transform;
				parallax.backgroundSky.gameObject.AddComponent<Image>().sprite = Build.Sprite("map_sky_" + name);

				GameObject points = Build.Go("Points", root.transform, 0, -height / 2, w, height);
				mapAct.pointsContainer = points;
				for (int i = 1; i <= LevelManager.LEVELS_PER_ACT; i++)
				{
					// The points zigzag around the centre. For example, with w = 1080 and i = 1, x
					// = 540 + 300·sin 0.8 − 80 ≈ 675, and y = 250. Point 50 sits at y 9560.
					float x = w / 2 + 300 * Mathf.Sin(i * 0.8f) - MapPointSize / 2;
					MapLevelPoint(points.transform, (act - 1) * LevelManager.LEVELS_PER_ACT + i, x, MapFirstPointY + (i - 1) * MapPointSpacing);
				}

				// The trees are added after the points, so they are drawn over them as later
				// siblings.
				parallax.foregroundTrees = (RectTransform)Build.Go("Trees", root.transform, 0, -height / 2, w, height).transform;
				parallax.foregroundTrees.gameObject.AddComponent<Image>().sprite = Build.Sprite("map_trees_" + name);

				GameObject light = Build.Go("Light", root.transform, 200, -height / 2 + 1400, 300, 300);
				// PrintMap reports this Image's canvasRenderer alpha as the light's alpha.
				light.AddComponent<Image>().sprite = Build.Sprite("map_light");
				LightIntensityBounce bounce = light.AddComponent<LightIntensityBounce>();
				bounce.duration = 3f;
				bounce.max = 0.5f;
				bounce.min = 0.5f;

				GameObject sound = Build.Go("Sound", root.transform, 0, -height / 2 + 700, w, 500);
				// The ambient clip's name follows the prefab name and loops at volume 0.8.
				// PrintMap prints the volume it currently has.
				AudioSource source = sound.AddComponent<AudioSource>();
				source.clip = Build.Clip("map_ambient_" + name);
				source.loop = true;
				source.volume = 0.8f;
				sound.AddComponent<MuteWhenOutOfScreen>().maxVolumeWhenCentered = true;

				// Measured from the act's middle, Next Act sits 170 px below the top edge and
				// Previous Act 20 px above the bottom edge.
				Build.Button("Next Act", root.transform, mapAct.OnNextActClicked).transform.localPosition = new Vector3(w / 2 - 100, height / 2 - 170, 0);
				Build.Button("Previous Act", root.transform, mapAct.OnPreviousActClicked).transform.localPosition = new Vector3(w / 2 - 100, -height / 2 + 20, 0);
			});
		}

		static void MapLevelPoint(Transform parent, int level, float x, float y)
		{
			// The object is named by its level number. PrintMap parses these names with int.Parse
			// and prints them as the act's range.
			GameObject go = Build.Go(level.ToString(), parent, x, y, MapPointSize, MapPointSize);
			go.AddComponent<LevelPointScript>();
			// This overload sets the tag "Point" but no size. MapPointState finds the picture by
			// that tag, so the size is set on the next line.
			GameObject point = Build.Go("Point", go.transform, "Point");
			((RectTransform)point.transform).sizeDelta = new Vector2(MapPointSize, MapPointSize);
			point.AddComponent<Button>();
			point.AddComponent<Image>();
			Build.Text("Level Name", point.transform).tag = "Level name";
			// The star Images are named "Star 1" to "Star 3" and start inactive. MapPointState
			// reads the highest active one.
			for (int s = 1; s <= 3; s++)
			{
				Image star = Build.Child<Image>("Star " + s, go.transform);
				star.sprite = Build.Sprite("map_stars_" + s);
				star.gameObject.SetActive(false);
			}
			GameObject glow = Build.Go("Glow", go.transform);
			glow.AddComponent<Image>().sprite = Build.Sprite("map_glow");
			glow.AddComponent<LevelBounce>();
			// The glow starts inactive. FindObjectsOfType skips inactive objects, so PrintMap sees
			// only glows that have been switched on.
			glow.SetActive(false);
		}

		// ---- screen print ----

		/// <summary>What the map shows besides texts and buttons: the act's levels and scroll, each
		/// point's state, the reward icons, the gift, the scenery and the open dialogs' pictures.</summary>
		static string PrintMap()
		{
			StringBuilder sb = new StringBuilder();
			// The act used is the last MapAct that FindObjectsOfType returns. Without an act or a
			// controller, nothing is printed.
			MapAct act = UnityEngine.Object.FindObjectsOfType<MapAct>().LastOrDefault();
			MapController mc = UnityEngine.Object.FindObjectOfType<MapController>();
			if (act == null || mc == null) return "";
			// Points are read in sibling order, so the first and last names give the act's range,
			// for example "levels 51-100".
			Transform[] points = act.pointsContainer.transform.Cast<Transform>().ToArray();
			sb.AppendLine("map: levels " + points.First().name + "-" + points.Last().name + ", scrolled to " + mc.map.anchoredPosition.y.ToString("0"));
			List<string> states = new List<string>();
			List<string> icons = new List<string>();
			// Consecutive locked points are merged into one range. For example, 1 "***", 2
			// "current" and 3..50 locked give "1 ***, 2 current, 3-50 locked".
			int lockedFrom = -1, lockedTo = -1;
			foreach (Transform p in points)
			{
				string state = MapPointState(p);
				if (state == "locked")
				{
					if (lockedFrom < 0) lockedFrom = int.Parse(p.name);
					lockedTo = int.Parse(p.name);
					continue;
				}
				if (lockedFrom >= 0) states.Add(MapRange(lockedFrom, lockedTo) + " locked");
				lockedFrom = -1;
				states.Add(p.name + " " + state);
			}
			// A locked run that reaches the last point is written out only here, after the loop.
			if (lockedFrom >= 0) states.Add(MapRange(lockedFrom, lockedTo) + " locked");
			foreach (Transform p in points)
				foreach (Transform c in p)
					if (c.name.StartsWith("Book Icon") || c.name.StartsWith("Hat Icon")) icons.Add(c.name.Replace("(Clone)", "").ToLower() + " on " + p.name);
			sb.AppendLine("points: " + string.Join(", ", states));
			sb.AppendLine("icons: " + (icons.Count == 0 ? "none" : string.Join(", ", icons)));
			sb.AppendLine("gift: " + (mc.gift.activeInHierarchy ? "shown" : "hidden"));
			Parallax parallax = act.GetComponent<Parallax>();
			Transform light = act.transform.Find("Light"), sound = act.transform.Find("Sound");
			// Only an active glow can be found. It is reported with its point's number and its x
			// scale.
			LevelBounce glow = UnityEngine.Object.FindObjectsOfType<LevelBounce>().FirstOrDefault();
			sb.AppendLine("scenery: sky y " + parallax.backgroundSky.anchoredPosition.y.ToString("0") + ", trees y " + parallax.foregroundTrees.anchoredPosition.y.ToString("0")
				+ ", light alpha " + light.GetComponent<Image>().canvasRenderer.alpha.ToString("0.00")
				+ ", sound volume " + sound.GetComponent<AudioSource>().volume.ToString("0.00")
				+ (glow != null ? ", glow on " + glow.transform.parent.name + " scale " + glow.transform.localScale.x.ToString("0.00") : ""));
			foreach (CanvasGroup g in UnityEngine.Object.FindObjectsOfType<CanvasGroup>())
				if (g.name == "Free Pack") sb.AppendLine("free pack: " + (g.alpha < 1f ? "dimmed" : "available"));
			foreach (WitchHat hat in UnityEngine.Object.FindObjectsOfType<WitchHat>())
				if (hat.hatImage.sprite != null) sb.AppendLine("hat dialog: " + hat.hatImage.sprite.name);
			foreach (SpellDialogBehaviour spell in UnityEngine.Object.FindObjectsOfType<SpellDialogBehaviour>())
				if (spell.spellIcon.sprite != null) sb.AppendLine("spell dialog: " + spell.spellIcon.sprite.name);
			foreach (ChooseLevelDialogBehaviour level in UnityEngine.Object.FindObjectsOfType<ChooseLevelDialogBehaviour>())
				sb.AppendLine("level dialog stars: " + new[] { level.star1, level.star2, level.star3 }.Count(s => s.gameObject.activeSelf));
			return sb.ToString();
		}

		/// <summary>
		/// For example, (7, 7) gives "7" and (3, 50) gives "3-50".
		/// </summary>
		static string MapRange(int from, int to) { return from == to ? from.ToString() : from + "-" + to; }

		/// <summary>locked, current, open, or the stars shown, by the point's picture and stars.</summary>
		static string MapPointState(Transform p)
		{
			// This returns "?" when no child is tagged "Point" or its Image has no sprite. The
			// sprite names are tested before the stars.
			Transform point = p.Cast<Transform>().FirstOrDefault(c => c.tag == "Point");
			Sprite sprite = point == null ? null : point.GetComponent<Image>().sprite;
			if (sprite == null) return "?";
			if (sprite.name == "map_level_not_solved") return "locked";
			if (sprite.name == "map_level_active") return "current";
			// Stars are checked from 3 down, so the highest active one wins. Star 2 active with
			// Star 3 inactive gives "**". With no active star, the point is "open".
			for (int s = 3; s >= 1; s--)
			{
				Transform star = p.Find("Star " + s);
				if (star != null && star.gameObject.activeSelf) return new string('*', s);
			}
			return "open";
		}
	}
}
