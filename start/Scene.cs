// The host's part, which Unity's scene, inspector and player would do: builds the scene in code,
// lays out a level's lanes, runs frames and answers typed commands with what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
	/// <summary>
	/// Layer indices: lane objects are put on these layers, and the hero's masks are built from
	/// them as 1 &lt;&lt; layer, so both sides change together.
	/// </summary>
	public const int Block = 8, Brevno = 9, Water = 4;

	public MainCharacter hero;
	public Cameraa camera;
	public FloorManager floor;
	public Canvasmanager canvases;
	public Localize localize;

	/// <summary>A new launch of the game on a level: the scene is wired, awakened and runs its first frame.</summary>
	public static Scene Launch(string[] level)
	{
		// Clears the objects, coroutines, tweens, touches, cached prefs, language and store answer
		// of any earlier launch, so each call starts from an empty world.
		Engine.Reset();
		var scene = new Scene();
		// Build runs before the lanes, and both run before Engine.Load, which sends Awake only to
		// components that exist at that moment.
		scene.Build();
		// Blank lines and lines starting with // are dropped; each remaining line is one lane, and
		// its position in the list becomes the lane's x.
		var lanes = level.Where(l => l.Trim().Length > 0 && !l.StartsWith("//")).ToList();
		for (int x = 0; x < lanes.Count; x++)
			Lane(x, lanes[x]);
		Engine.Load();
		Engine.Frame();
		return scene;
	}

	void Build()
	{
		var heroObject = new GameObject("hero");
		// The models go first, so they are the hero's child 0, which Status reads as the model
		// list.
		Models(heroObject.transform, false);
		Box(heroObject, new Vector3(0.6f, 0.8f, 0.6f), false);
		// Engine.Contacts looks for contacts only from objects with a Rigidbody; only the hero
		// gets one, so every pickup and hit reaches the hero's scripts.
		heroObject.AddComponent<Rigidbody>();
		hero = heroObject.AddComponent<MainCharacter>();
		var duplicate = new GameObject("duplicate");
		Models(duplicate.transform, true);
		duplicate.AddComponent<mainCharDuplicateScript>();

		var cameraObject = new GameObject("camera") { tag = "MainCamera" };
		cameraObject.AddComponent<Camera>();
		camera = cameraObject.AddComponent<Cameraa>();
		camera.offset = 4;
		camera.startSpeedOfCamera = new Vector3(0.3f, 0, 0);
		camera.speepUpCamera = new Vector3(0.2f, 0, 0);
		camera.startPosition = cameraObject.transform.position = new Vector3(-4, 10, 0);
		camera.speedToSide = new Vector3(0, 0, 1);
		camera.mainChar = hero;

		var managers = new GameObject("managers");
		floor = managers.AddComponent<FloorManager>();
		canvases = managers.AddComponent<Canvasmanager>();
		localize = managers.AddComponent<Localize>();
		var inApp = managers.AddComponent<InAppManager>();
		// One GameControl is shared, so a hero bought through InAppManager lands in the same
		// playerData that FloorManager saves and loads.
		inApp.gameControl = floor.gameControl = managers.AddComponent<GameControl>();
		floor.mainCharacter = hero;
		floor.mainCamera = camera;
		floor.canvasManager = canvases;
		var showcase = new GameObject("chestForShow");
		floor.chestForShow = showcase.AddComponent<Chest>();
		floor.chestForShowAnimator = showcase.AddComponent<Animator>();
		canvases.mainLight = new GameObject("light").AddComponent<Light>();
		canvases.mainLightStrength = 1;

		hero.jumpPower = 0.5f;
		hero.flaskTime = 5;
		hero.floorManager = floor;
		hero.mainCharDublicate = duplicate.transform;
		hero.inAppPurchaser = inApp;
		hero.localize = localize;
		hero.maximumOffsetSide = 4;
		hero.block = 1 << Block;
		hero.brevno = 1 << Brevno;
		hero.water = 1 << Water;
		hero.startPosition = new Vector3(0, 1.5f, 0);
		hero.mainCamera = camera;
		hero.canvasManager = canvases;
		hero.plus3 = new GameObject("plus3");
		hero.plus3.AddComponent<Animator>();
		hero.nameOfFlaskBonus = new GameObject("nameOfFlaskBonus");
		hero.nameOfFlaskBonus.AddComponent<Animator>();
		// Wire runs after the explicit assignments because it fills only fields that are still
		// null, so the values set above are kept.
		foreach (Component c in new Component[] { hero, camera, floor, canvases, localize })
			Wire(c);

		// ShowOnly reads every canvas field, so this has to follow Wire, which gives the canvases
		// their blank objects.
		canvases.StartOnly();
		localize.lang.enabled = localize.energyON.enabled = localize.bonus.enabled = false;
		hero.thereIsNoChests.SetActive(false);
		camera.soundsOFF.SetActive(false);
	}

	/// <summary>The seven hero models in roster order under one animated child; the duplicate's pickup heroes each hold a model of the same name.</summary>
	static void Models(Transform owner, bool duplicate)
	{
		var models = new GameObject("models");
		models.transform.SetParent(owner);
		models.AddComponent<Animator>();
		// Ordered by roster index, so the model at child i is the hero with index i.
		foreach (var hero in GameEventManager.heroesAndIndexes.OrderBy(h => h.Value))
		{
			var model = Child(models, hero.Key);
			model.AddComponent<MeshRenderer>();
			// On the duplicate, heroes with index 4 and up get a second object of the same name
			// inside their model.
			if (duplicate && hero.Value >= 4)
				Child(model, hero.Key).AddComponent<MeshRenderer>();
		}
	}

	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.SetParent(parent.transform);
		return child;
	}

	static void Box(GameObject o, Vector3 size, bool trigger)
	{
		var box = o.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
	}

	/// <summary>Gives each sound, label, screen and button that the scene has not set a blank one, named after its field.</summary>
	static void Wire(Component c)
	{
		// GetFields without flags returns public fields only, so private fields are never filled.
		foreach (var field in c.GetType().GetFields().Where(f => !f.IsStatic && f.GetValue(c) == null))
		{
			var type = field.FieldType;
			object blank = type == typeof(GameObject) ? new GameObject(field.Name)
				: type == typeof(AudioClip) ? new AudioClip()
				: type == typeof(AudioClip[]) ? new[] { new AudioClip() }
				: type == typeof(Text) ? new GameObject(field.Name).AddComponent<Text>()
				: type == typeof(Canvas) ? new GameObject(field.Name).AddComponent<Canvas>()
				: type == typeof(AudioSource) ? new GameObject(field.Name).AddComponent<AudioSource>()
				: null;
			if (blank != null)
				field.SetValue(c, blank);
		}
	}

	/// <summary>
	/// One lane of a level: its speed along z, then its cells from z = +half (left) to -half (right).
	/// Runs of the same moving letter make one car, train or log.
	/// </summary>
	static void Lane(int x, string line)
	{
		var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float speed = float.Parse(parts[0], CultureInfo.InvariantCulture);
		string cells = parts[1];
		// Cell i sits at z = half - i; with five cells, half is 2 and the cells run from z = 2
		// down to z = -2.
		int half = cells.Length / 2;
		// A '~' or '=' anywhere makes the whole lane water: one box on the Water layer spanning
		// all its cells.
		if (cells.IndexOfAny("~=".ToCharArray()) >= 0)
		{
			var water = new GameObject("water") { layer = Water };
			water.transform.position = new Vector3(x, 0, 0);
			Box(water, new Vector3(1, 0.8f, cells.Length), false);
		}
		for (int i = 0; i < cells.Length; i++)
		{
			char c = cells[i];
			int n = 1;
			// Only moving letters merge into runs; "CCC" makes one car with n = 3, while "TTT"
			// makes three trees.
			if ("CLFR=".IndexOf(c) >= 0)
				while (i + n < cells.Length && cells[i + n] == c)
					n++;
			string tag = c switch
			{
				'T' => "tree", '#' => "border", '$' => "chest", '*' => "flower", '!' => "flask", 'h' => "secret_horse",
				'k' => "dark_knight", 'p' => "planeta", 'C' or 'L' => "enemy", 'F' => "fast_enemy", 'R' => "train", '=' => "log", _ => null
			};
			if (tag == null)
				continue;
			// Logs go on the Brevno layer, trees, borders and vehicles on Block, and pickups on
			// layer 0.
			var o = new GameObject(tag) { tag = tag, layer = c == '=' ? Brevno : "T#CLFR".IndexOf(c) >= 0 ? Block : 0 };
			// z is the run's centre: with seven cells (half 3), "==" starting at i = 2 gives 3 - 2
			// - 0.5 = 0.5, between its cells at 1 and 0.
			o.transform.position = new Vector3(x, c == '=' ? 0.2f : 1.5f, half - i - (n - 1) / 2f);
			// The box is 0.2 shorter than the run (1.8 for two cells), and it is a trigger for
			// chests, flowers, flasks and the h, k and p cells.
			Box(o, new Vector3(0.8f, 1, n - 0.2f), "$*!hkp".IndexOf(c) >= 0);
			var velocity = new Vector3(0, 0, speed);
			switch (c)
			{
				case 'T': o.AddComponent<Trees>(); Child(o, "crown"); Child(o, "trunk"); break;
				case '$': o.AddComponent<Chest>(); break;
				case '*': o.AddComponent<Flower>(); break;
				case '!': o.AddComponent<Flask>(); break;
				case 'p': Child(o, "aliens").AddComponent<Animator>(); break;
				case 'C': case 'L': case 'F': var car = o.AddComponent<Cars>(); car.speed = velocity; car.type = c == 'L' ? TypeOfCar.LongCar : TypeOfCar.Car; break;
				case 'R': o.AddComponent<Train>().speed = velocity; break;
				// A log of two cells has two seats (width 3), a longer one three.
				case '=': var log = o.AddComponent<WaterEnemies>(); log.speed = velocity; log.width = n + 1; break;
			}
			i += n - 1;
		}
	}

	/// <summary>Runs one command and answers with the status line, or says that the command is unknown.</summary>
	public string Command(string line)
	{
		var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
		switch (parts[0])
		{
			case "tap": Swipe(from, from); break;
			case "left": Swipe(from, new Vector2(from.x - 300, from.y)); break;
			case "right": Swipe(from, new Vector2(from.x + 300, from.y)); break;
			case "back": Swipe(from, new Vector2(from.x, from.y - 300)); break;
			// Runs round(seconds / deltaTime) frames; a wait without a number falls through to
			// default and ends as an unknown command.
			case "wait" when parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): Engine.Run(seconds); break;
			default:
				// A button that the game hides (a locked hero's play button, say) cannot be pressed.
				var button = parts[0] switch
				{
					"MainCharacter.StartGameFromChangingCanvas" => hero.restartButtonInChanging, "MainCharacter.BuyCurrentHero" => hero.buyButtonInChanging,
					"MainCharacter.BuyRichCapitan" => hero.buyButtonForRich, "MainCharacter.OpenChest" => hero.openChestButton, _ => null
				};
				if (button != null && !button.activeSelf)
					return "button not shown: " + line;
				if (!Press(parts))
					return "unknown command: " + line;
				// One frame lets the press's effects, such as a Start, a tween begun or a contact,
				// run before the status is read.
				Engine.Frame();
				break;
		}
		return Status();
	}

	/// <summary>A finger put down, then lifted the next frame.</summary>
	static void Swipe(Vector2 down, Vector2 up)
	{
		// The finger goes down in one frame and up in the next; a tap is a swipe that ends where
		// it began.
		foreach (var touch in new[] { new Touch { phase = TouchPhase.Began, position = down }, new Touch { phase = TouchPhase.Ended, position = up } })
		{
			Input.touches = new[] { touch };
			Engine.Frame();
		}
		Input.touches = new Touch[0];
	}

	/// <summary>A button or an animation event: Class.Method with at most one argument.</summary>
	static bool Press(string[] parts)
	{
		var name = parts[0].Split('.');
		// Takes the first active component whose class name matches; components on inactive
		// objects are not searched.
		var target = Engine.Components<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == name[0]);
		var method = name.Length == 2 && target != null ? target.GetType().GetMethod(name[1]) : null;
		// The number of words after the name must equal the method's parameter count.
		if (method == null || method.GetParameters().Length != parts.Length - 1)
			return false;
		try
		{
			// Each word is converted to its parameter's type in the invariant culture;
			// "Canvasmanager.ChangeHeroOnly false" passes the bool false.
			method.Invoke(target, method.GetParameters().Select((p, i) => Convert.ChangeType(parts[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
		}
		catch (FormatException)
		{
			// A word that does not parse as its parameter's type makes the command unknown.
			return false;
		}
		return true;
	}

	public string Status()
	{
		// With no screen enabled, the hero is in play and the screen reads "game".
		var screen = new[] { canvases.start, canvases.restart, canvases.chests, canvases.openedHero, canvases.changeHero }.FirstOrDefault(c => c.enabled);
		string shown = screen == null ? "game" : screen.name;
		if (screen == canvases.changeHero)
			shown += "[" + hero.nameInCanvas.text.Replace('\n', ' ') + (hero.lockedHeroImage.activeSelf ? " locked" : "") + "]";
		if (screen == canvases.openedHero)
			shown += "[" + hero.nameOfHeroWhenOpened.text + (hero.alreadyOpenedText.enabled ? " " + hero.alreadyOpenedText.text : "") + "]";
		if (hero.thereIsNoChests.activeSelf)
			shown += "+no-chests";
		var models = hero.transform.GetChild(0);
		var model = Enumerable.Range(0, models.childCount).Select(models.GetChild).First(m => m.GetComponent<MeshRenderer>().enabled);
		var p = hero.transform.position;
		// The anim field is the last trigger given to the models' Animator, or "-" when none has
		// been given.
		return string.Format(CultureInfo.InvariantCulture, "screen={0} x={1:0.00} z={2:0.00} score={3} stars={4} chests={5} hero={6} anim={7} flask={8} fps={9} volume={10} lang={11}",
			shown, p.x, p.z, floor.score.text, floor.starsTotal.text, floor.amountOfChests.text, model.name, models.GetComponent<Animator>().lastTrigger ?? "-",
			localize.bonus.enabled ? localize.bonus.text : "-", Application.targetFrameRate, AudioListener.volume, SmartLocalization.LanguageManager.Instance.CurrentlyLoadedCulture.languageCode);
	}
}
