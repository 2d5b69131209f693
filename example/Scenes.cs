/*
 * Builds every scene in code and registers each builder with Engine under its index. Register runs
 * BuildPrefabs once; after that the menu and level builders run whenever Engine loads their scene.
 * Prefabs live in the prefab and item dictionaries under a holder that is inactive and kept across
 * loads. Builders look earlier prefabs up by name, so the build order matters: effects before
 * shots, shots before guns, guns before ships and enemies, models before items. Add gives every
 * component empty arrays and lists, then applies a setter. Ui additionally creates a child widget
 * for each widget field still unset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host's part: the scenes the engine would load, built in code with blank art (empty
// textures, silent clips with a length). Prefabs live under an inactive holder kept across loads.
// Scene 0 is empty, 1 the main menu, 2-9 the campaign's maps, 10 survival.
public static class Scenes {
	/// <summary>
	/// Map scenes 2 to 9 are registered under the names Map1 to Map8.
	/// </summary>
	public const int Menu = 1, FirstMap = 2, LastMap = 9, Survival = 10;
	/// <summary>
	/// holder, prefab and item are filled by BuildPrefabs and read by every later builder.
	/// </summary>
	static Transform holder;
	static Dictionary<string, GameObject> prefab;
	static Dictionary<string, BB_Item> item;
	/// <summary>
	/// The field types Ui treats as widgets to create on demand, either single or as arrays.
	/// </summary>
	static readonly Type[] widgets = { typeof(UILabel), typeof(UISprite), typeof(UITexture), typeof(UIPanel), typeof(UISlider),
		typeof(UIScrollBar), typeof(UIButton), typeof(UIToggle), typeof(UIPopupList), typeof(UIGrid) };
	/// <summary>
	/// Bodies keep a fixed height and turn only about the Y axis, so they stay in the horizontal
	/// plane.
	/// </summary>
	const RigidbodyConstraints Flat = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;

	public static void Register () {
		QualitySettings.names = new string[] { "LOW", "HIGH" };
		// The project's default quality, as BB_Configs' default setting says: HIGH.
		QualitySettings.SetQualityLevel(1, true);
		BuildPrefabs();
		Engine.RegisterScene(0, "Start", delegate { });
		Engine.RegisterScene(Menu, "MainMenu", BuildMenu);
		for (int i = FirstMap; i <= LastMap; i++) {
			// A copy per iteration, because a C# for loop has one shared variable and every
			// delegate would otherwise see its final value.
			int index = i;
			Engine.RegisterScene(i, "Map" + (i - 1), delegate { BuildLevel(index); });
		}
		Engine.RegisterScene(Survival, "Survival", delegate { BuildLevel(Survival); });
	}

	// ---------- helpers ----------

	static Texture2D Art () { return new Texture2D(32, 32); }
	static AudioClip Sound (string name, float length) { return new AudioClip(name, length); }

	// Parented before any component is added, so a prefab under the holder never wakes.
	static GameObject Obj (string name, Transform parent = null, string tag = null) {
		GameObject g = new GameObject(name);
		if (parent != null) g.transform.parent = parent;
		if (tag != null) g.tag = tag;
		return g;
	}

	// As the engine's scene loader does, lists and arrays start empty rather than null.
	static T Add<T> (GameObject g, Action<T> set = null) where T : Component {
		// Only public instance fields that are still null are filled. Arrays get a length-0 array
		// of their element type and List<T> fields get a new empty list. Other null fields stay
		// null.
		T c = g.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			if (f.GetValue(c) != null) continue;
			if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
		}
		// The setter runs after the filling, so its assignments override the empty defaults.
		if (set != null) set(c);
		return c;
	}

	// Links every widget field left unset to a new child widget named after it, as a designer would.
	static T Ui<T> (GameObject g, Action<T> set = null) where T : Component {
		// Add runs first, so anything set runs fills is kept.
		T c = Add(g, set);
		// DeclaredOnly skips inherited fields.
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (Array.IndexOf(widgets, t) < 0) continue;
			if (!f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, W(t, f.Name, g.transform));
			// An array left empty by Add gets four children named after the field, for example
			// Wave0 to Wave3.
			if (f.FieldType.IsArray && ((Array)f.GetValue(c)).Length == 0) f.SetValue(c, Ws(t, f.Name, 4, g.transform));
		}
		return c;
	}

	static Component W (Type type, string name, Transform parent) {
		GameObject g = Obj(name, parent);
		Component w = g.AddComponent(type);
		// Panels get a 0.5 s alpha tween from 0. Labels get a 0.3 s scale tween from 1.5.
		if (w is UIPanel) Add<TweenAlpha>(g, a => { a.from = 0f; a.duration = 0.5f; });
		if (w is UILabel) Add<TweenScale>(g, s => { s.from = new Vector3(1.5f, 1.5f, 1.5f); s.duration = 0.3f; });
		if (w is UIButton) g.AddComponent<UISprite>();
		// A slider gets a Foreground child with a sprite and a red ping-pong colour tween, and
		// that child's transform becomes the slider's foreground.
		if (w is UISlider) {
			GameObject fg = Obj("Foreground", g.transform);
			fg.AddComponent<UISprite>();
			Add<TweenColor>(fg, c => { c.to = new Color(1, 0, 0); c.style = UITweener.Style.PingPong; c.duration = 0.25f; });
			((UISlider)w).foreground = fg.transform;
		}
		return w;
	}
	static T W<T> (string name, Transform parent) where T : Component { return (T)W(typeof(T), name, parent); }

	static Array Ws (Type type, string name, int count, Transform parent) {
		Array a = Array.CreateInstance(type, count);
		// For example, ("Star", 5) makes Star0 to Star4.
		for (int i = 0; i < count; i++) a.SetValue(W(type, name + i, parent), i);
		return a;
	}

	static UILabel Text (string name, Transform parent, string text) {
		UILabel l = W<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	static UIPanel Panel (string name, Transform parent, bool active = true, string title = null) {
		UIPanel p = W<UIPanel>(name, parent);
		// The optional title is a child label named "Title". The panel is deactivated only after
		// it has been built.
		if (title != null) Text("Title", p.transform, title);
		p.gameObject.SetActive(active);
		return p;
	}

	static GameObject MainCamera () {
		GameObject c = Obj("Main Camera", null, "MainCamera");
		// Sits 60 up and 25 back, angled down at the origin.
		c.transform.position = new Vector3(0, 60, -25);
		c.transform.LookAt(Vector3.zero);
		Add<Camera>(c);
		Add<Animation>(c);
		Add<AntialiasingAsPostEffect>(c);
		Add<ContrastEnhance>(c);
		return c;
	}

	static AudioClip[] Tracks () { return new AudioClip[] { Sound("Track1", 120), Sound("Track2", 150), Sound("Track3", 90) }; }

	// ---------- prefabs ----------

	static GameObject Prefab (string name, string tag = null) {
		GameObject g = Obj(name, holder, tag);
		// A repeated name replaces the earlier entry in the dictionary.
		prefab[name] = g;
		return g;
	}

	static void Effect (string name, float time) {
		Add<TimeOutDestroy>(Prefab(name), t => t._delaytime = time);
	}

	static void Shot (string name, float speed, float turn, float life, int damage) {
		GameObject g = Prefab(name);
		// A turning shot, one with turn > 0, hits with Smoke and a straight one with Spark, so
		// both prefabs must exist before any Shot call.
		Add<Projectile>(g, p => { p.speed = speed; p.turnSpeed = turn; p.lifeTime = life; p.damage = damage; p.hitSfx = prefab[turn > 0 ? "Smoke" : "Spark"]; });
		Add<SphereCollider>(g, c => { c.radius = 0.5f; c.isTrigger = true; });
		Add<MeshRenderer>(g);
	}

	static void Gun (string name, int slot, string shot, float reload, int points, Action<Weapon> set = null) {
		GameObject g = Prefab(name);
		Transform[] fire = new Transform[points];
		for (int i = 0; i < points; i++) {
			fire[i] = Obj("FirePoint" + i, g.transform).transform;
			// One point sits at x = 0. With two points, i * 1.6 - 0.8 gives x = -0.8 and 0.8.
			// Every point is 1.5 ahead.
			fire[i].localPosition = new Vector3(points == 1 ? 0 : i * 1.6f - 0.8f, 0, 1.5f);
		}
		Add<Weapon>(g, w => {
			w.projectile = prefab[shot].GetComponent<Projectile>();
			w.defaultSlot = slot;
			w.reloadTimeMax = reload;
			w.firePoint = fire;
			w.fireSfx = prefab["MuzzleFlash"];
			w.fireSound = Sound(name, 0.3f);
			if (set != null) set(w);
		});
	}

	/// <summary>
	/// Throws if the gun has not been built yet, so ships and enemies come after the guns.
	/// </summary>
	static Weapon Weap (string name) { return prefab[name].GetComponent<Weapon>(); }

	static void ShipModel (string name, float speed, int health, bool skipBoss, params string[] addtive) {
		GameObject g = Prefab(name);
		Add<MeshRenderer>(Obj("Model", g.transform));
		GameObject engines = Obj("Engines", g.transform);
		// The Engines child starts inactive.
		engines.SetActive(false);
		Add<Ship>(g, s => {
			s.vehicleAccesSpeed = new Vector3(speed, 12, speed);
			s.healthMax = health;
			s.skipBossFight = skipBoss;
			s.RigidbodyLinearDrag = 2;
			s.RigidbodyAngulaDrag = 6;
			s.Engines = new GameObject[] { engines };
			// Additive weapons are looked up by gun prefab name.
			s.AddtiveWeapons = addtive.Select(Weap).ToArray();
		});
	}

	static void Item (string name, string type, string model, int price, int stars, bool gold = false) {
		// Items are keyed by item name, and their gameItem is the model prefab, which must already
		// exist.
		item[name] = Add<BB_Item>(Prefab(name), i => {
			i.type = type;
			i.itemName = name;
			i.price = price;
			i.stars = stars;
			i.icon = Art();
			i.gameItem = prefab[model];
			i.UnlockGold = gold;
		});
	}

	/// <summary>
	/// The tag defaults to PickUp. The money pickup passes FastPickUp instead.
	/// </summary>
	static void Pickup<T> (string name, string label, Action<T> set = null, string tag = "PickUp") where T : Pickups_Base {
		GameObject g = Prefab(name, tag);
		GameObject mesh = Obj("Mesh", g.transform);
		Add<MeshRenderer>(mesh);
		Add<SphereCollider>(g, c => { c.radius = 2f; c.isTrigger = true; });
		Add<T>(g, p => {
			p.pickupName = label;
			p.pickupMesh = mesh;
			p.pickupsSpawnSfx = prefab["Glow"];
			p.pickupsExplodeSfx = prefab["Spark"];
			p.pickupSound = Sound("Pickup", 0.5f);
			p.pickupsAutoDestroyTimer = 12f;
			if (set != null) set(p);
		});
	}

	/// <summary>
	/// Defaults are applied first and set runs last, so set overrides them. For example, Shard
	/// empties the weapon list.
	/// </summary>
	static GameObject Enemy (string name, int health, int score, Action<Vehicle> set) {
		GameObject g = Prefab(name, "Enemy");
		Add<Player>(g);
		Add<Vehicle>(g, v => {
			v.Name = name.ToUpper();
			v.vehicleAccesSpeed = new Vector3(10, 0, 14);
			v.vehicleWeaponList = new Weapon[] { Weap("EnemyGun") };
			v.vehicleExplosionSfx = prefab["Explosion"];
			v.vehicleRespawnSfx = prefab["Glow"];
			v.vehicleChunk = prefab["Debris"];
			v.vehicleBlockCollisionTimer = 1f;
			v.vehicleTargetArrayCone = 0.97f;
			set(v);
		});
		Add<FireableObject>(g, f => f.healthMax = health);
		// Experience is half the score, rounded down by integer division: 5 gives 2.
		Add<PropScoring>(g, s => { s.scoresFromMe = score; s.expFromMe = score / 2; });
		Add<Rigidbody>(g, r => { r.drag = 1f; r.angularDrag = 4f; r.constraints = Flat; });
		Add<SphereCollider>(g, c => c.radius = 1.2f);
		Add<MeshRenderer>(g);
		return g;
	}

	static void BuildPrefabs () {
		GameObject h = new GameObject("Prefabs");
		// Deactivated before any prefab is parented to it, so no prefab component wakes.
		// DontDestroyOnLoad keeps the holder through level loads.
		h.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(h);
		holder = h.transform;
		prefab = new Dictionary<string, GameObject>();
		item = new Dictionary<string, BB_Item>();

		Effect("Explosion", 1.5f);
		// The flare is a child of Explosion.
		GameObject flare = Obj("Flare", prefab["Explosion"].transform);
		Add<LensFlare>(flare);
		Add<TimeOutDestroyFlare>(flare, f => { f._delaytime = 1f; f.brithnessSpeed = 0.02f; });
		Effect("Spark", 0.3f);
		Effect("Glow", 1f);
		Add<UpdateRotation>(prefab["Glow"]);
		GameObject muzzle = Prefab("MuzzleFlash");
		Add<LensFlare>(muzzle);
		Add<TimeOutDestroyFlare>(muzzle, f => f._delaytime = 0.1f);
		GameObject smoke = Prefab("Smoke");
		// The TrailRenderer is added inside the setter and assigned to the destroyer's Trail.
		Add<TrailDestroyer>(smoke, t => t.Trail = Add<TrailRenderer>(smoke));
		GameObject debris = Prefab("Debris");
		Add<Chunk>(debris);
		Add<TimeOutDestroy>(debris, t => t._delaytime = 3f);
		for (int i = 0; i < 3; i++) {
			GameObject piece = Obj("Piece" + i, debris.transform);
			Add<Rigidbody>(piece, r => r.drag = 0.5f);
			Add<MeshRenderer>(piece);
		}
		GameObject text = Prefab("ProjectionText");
		Add<UILabel>(text);
		Add<UIProjectionText>(text);
		Add<TimeOutDestroy>(text, t => t._delaytime = 2f);

		// Arguments are speed, turn, life and damage. Only the missiles turn.
		Shot("Bolt", 80, 0, 1.5f, 25);
		Shot("Missile", 45, 240, 3, 60);
		Shot("EnemyBolt", 40, 0, 2.5f, 8);
		Shot("EnemyMissile", 30, 120, 4, 20);
		Gun("BlasterGun", 0, "Bolt", 0.25f, 2);
		Gun("LaserGun", 0, "Bolt", 0.12f, 1);
		Gun("SideGun", 0, "Bolt", 0.5f, 2);
		// Slot 1 pods use ammo that regenerates. The Swarm pod fires two shots at a time.
		Gun("RocketPod", 1, "Missile", 0.6f, 2, w => { w.useAmmo = true; w.AmmoCountMax = 10; w.regenAmmo = true; w.AmmoRegenTimeMax = 3f; });
		Gun("SwarmPod", 1, "Missile", 0.4f, 2, w => { w.useAmmo = true; w.AmmoCountMax = 20; w.fireCount = 2; w.regenAmmo = true; w.AmmoRegenTimeMax = 2f; });
		Gun("EnemyGun", 0, "EnemyBolt", 1.2f, 1);
		Gun("EnemyRocketPod", 1, "EnemyMissile", 4f, 1);
		Gun("BossGun", 0, "EnemyBolt", 0.5f, 2, w => w.autoRotate = true);

		ShipModel("FalconShip", 30, 100, false);
		ShipModel("HawkShip", 34, 140, false, "SideGun");
		ShipModel("RavenShip", 40, 160, false);
		ShipModel("PhantomShip", 36, 200, true);
		Item("Falcon", "Ship", "FalconShip", 0, 2);
		Item("Hawk", "Ship", "HawkShip", 200, 3);
		Item("Raven", "Ship", "RavenShip", 400, 5, true);
		Item("Phantom", "Ship", "PhantomShip", 600, 4);
		Item("Blaster", "Weapon", "BlasterGun", 0, 1);
		Item("Laser", "Weapon", "LaserGun", 100, 3);
		Item("Rockets", "Missile", "RocketPod", 0, 2);
		Item("Swarm", "Missile", "SwarmPod", 150, 4);

		Pickup<PickUp_Ammo>("PickupAmmo", "AMMO");
		Pickup<PickUp_Money>("PickupMoney", "MONEY", p => p.moneyCount = 100, "FastPickUp");
		Pickup<PickUp_Damage>("PickupDamage", "DAMAGE", p => p.damage = 30);
		Pickup<Pickups>("PickupHealth", "HEALTH", p => p.highlight = true);
		Pickup<PickUp_Explosion>("PickupExplosion", "NUKE", p => { p.ExplodeSfx = prefab["Explosion"]; p.useOnDestroy = true; });
		Pickup<PickUp_Random>("PickupRandom", "RANDOM");
		Pickup<PickUp_Spewer>("PickupSpewer", "SPEWER", p => { p.Projectile = prefab["Bolt"]; p.spewerCount = 12; });
		Pickup<PickUp_TimeSlow>("PickupTimeSlow", "FREEZE", p => p.EffectSfx = prefab["Glow"]);
		Pickup<PickUp_Weapon>("PickupWeapon", "LASER", p => p.weapon = Weap("LaserGun"));

		// Shard is built before Splitter, which spawns four Shards on collision.
		Enemy("Shard", 10, 5, v => {
			v.vehicleWeaponList = new Weapon[0];
			v.collisionDestroy = true;
			v.farmPickup = false;
			v.vehicleUseAutodestroy = true;
			v.vehicleAutoDestroyTimer = 8f;
			v.vehicleBlockCollisionTimer = 0.5f;
		});
		Enemy("Fighter", 40, 20, v => { });
		Enemy("Rammer", 30, 15, v => {
			v.vehicleWeaponList = new Weapon[0];
			v.collisionDestroy = true;
			v.vehicleAccesSpeed = new Vector3(12, 0, 20);
		});
		GameObject kamikaze = Enemy("Kamikaze", 50, 25, v => v.vehicleWeaponList = new Weapon[0]);
		// The collision-logic component is added after Enemy returns and then linked to the
		// vehicle.
		kamikaze.GetComponent<Vehicle>().collisionLogic = Add<Veh_CollisionActivate>(kamikaze, c => { c.ActivateSfx = prefab["Glow"]; c.EndSfx = prefab["Explosion"]; });
		Enemy("Splitter", 60, 30, v => { v.collisionSpawn = true; v.collisionSpawnCount = 4; v.vehicleCollisionSpawnObjects = new GameObject[] { prefab["Shard"] }; });
		Enemy("Hunter", 60, 35, v => v.vehicleWeaponList = new Weapon[] { Weap("EnemyGun"), Weap("EnemyRocketPod") });
		GameObject boss = Enemy("Boss", 1200, 500, v => {
			v.Name = "MOTHERSHIP";
			v.isBoss = true;
			v.BossSetGlobalWin = true;
			v.vehicleWeaponList = new Weapon[] { Weap("BossGun"), Weap("EnemyRocketPod") };
			v.vehicleTargetArrayCone = -1f;
			v.vehicleFarmCoef = 1f;
		});
		boss.GetComponent<FireableObject>().bossReciver = true;
		boss.GetComponent<PropScoring>().bossFromMe = 1;
		boss.GetComponent<Rigidbody>().mass = 50f;
		boss.GetComponent<SphereCollider>().radius = 5f;
		// The bar reads the Vehicle and FireableObject that Enemy already added to the boss.
		Add<UIHPBar>(boss, b => { b.vehicle = boss.GetComponent<Vehicle>(); b.fire = boss.GetComponent<FireableObject>(); });

		GameObject row = Prefab("UI_StoreItem");
		// Title, Price and the status labels are set explicitly. Ui then creates any remaining
		// widget fields.
		Ui<UI_StoreItem>(row, r => {
			r.Title = W<UILabel>("Title", row.transform);
			r.Price = W<UILabel>("Price", row.transform);
			r.Selected = W<UISprite>("Selected", row.transform);
			r.ByedStatus = Text("ByedStatus", row.transform, "OWNED");
			r.EquippedStatus = Text("EquippedStatus", row.transform, "EQUIPPED");
		});
		// Every child except those named Title, Price or Icon starts inactive, including the
		// children Ui created.
		foreach (Transform t in row.transform) if (t.name != "Title" && t.name != "Price" && t.name != "Icon") t.gameObject.SetActive(false);
		Ui<UIAchievementMenu_Item>(Prefab("AchievementRow"));
	}

	// ---------- the main menu ----------

	static Map[] Maps () {
		// Eight maps, one for each campaign scene from 2 to 9.
		string[] names = { "Outpost", "Asteroid Belt", "Nebula", "Ice Moon", "Wreck Field", "Red Giant", "Dark Side", "Mothership" };
		string[][] challenge = {
			new string[] { "LevelTimer", "Win within 5 minutes", "300" }, new string[] { "LevelKills", "Destroy 5 ships", "5" },
			new string[] { "LevelScores", "Earn 100 credits", "100" }, new string[] { "LevelPickUps", "Collect a pickup", "1" } };
		Map[] maps = new Map[names.Length];
		for (int i = 0; i < maps.Length; i++) {
			Map.Challenge[] c = new Map.Challenge[2];
			for (int j = 0; j < 2; j++) {
				// Map i takes entries i % 4 and (i + 1) % 4. Map 0 gets LevelTimer and LevelKills.
				// Map 3 gets LevelPickUps and LevelTimer.
				string[] k = challenge[(i + j) % 4];
				c[j] = new Map.Challenge { challengeType = k[0], name = k[1], challengeDestination = int.Parse(k[2]) };
			}
			// Only the first map starts unlocked. Only the first two maps carry a reward item.
			maps[i] = new Map { Name = names[i], displayName = names[i], ico = Art(), levelIndex = FirstMap + i, Text = "Sector " + (i + 1),
				DefaultUnlocked = i == 0, challenges = c, challengesRewardItem = i == 0 ? item["Phantom"] : i == 1 ? item["Swarm"] : null };
		}
		return maps;
	}

	static Achievements Achievement (string name, string text, string counts, int target) {
		return new Achievements { Name = name, Text = text, counts = counts, target = target, ico = Art() };
	}

	static void BuildMenu () {
		MainCamera();
		Add<BB_Configs>(Obj("BB_Configs"));
		Add<BB_GameMode>(Obj("BB_GameMode"));
		Add<BB_ScoreSystem>(Obj("BB_ScoreSystem"), s => {
			// Two ModeScoring entries.
			s.Scoring = new BB_ScoreSystem.ModeScoring[] { new BB_ScoreSystem.ModeScoring(), new BB_ScoreSystem.ModeScoring() };
			s.Maps = Maps();
			s.Achievements = new Achievements[] {
				Achievement("Ace", "Destroy 10 ships", "Kills", 10), Achievement("Giant Slayer", "Destroy a boss", "Bosses", 1),
				Achievement("Collector", "Collect 5 pickups", "PickUps", 5), Achievement("Rich", "Hold 1000 credits", "Money", 1000),
				Achievement("Veteran", "Reach level 3", "Level", 3) };
			// Seven experience thresholds, each with its own icon.
			s.levelExperience = new int[] { 0, 100, 250, 500, 900, 1400, 2000 };
			s.levelIcons = s.levelExperience.Select(e => (Texture)Art()).ToArray();
		});
		Add<BB_AudioSys>(Obj("BB_AudioSys"), a => { a._soundTrackEnable = true; a._soundTrack = Tracks(); a._soundTrackShop = Sound("ShopTrack", 60); });
		Add<ExampleScript>(Obj("ExampleScript"));

		Transform ui = Obj("UI Root").transform;
		GameObject menu = Obj("BB_MainMenu", ui);
		// OptionsPanel and SinglePlayerMenu are not assigned in this setter, so they rely on Ui
		// creating them. The lines after the call use both.
		BB_MainMenu m = Ui<BB_MainMenu>(menu, mm => {
			mm.companyStartLevel = FirstMap;
			mm.MainPanel = Panel("MainPanel", menu.transform, true, "Campaign | Survival | Options | Help | Credits");
			mm.SurvivalMode = W<UIButton>("SurvivalMode", mm.MainPanel.transform);
			mm.WinPanel = Panel("WinPanel", menu.transform, false, "You destroyed the mothership!");
			mm.CreditsPanel = Panel("CreditsPanel", menu.transform, false, "Made with blank art");
			mm.HelpPanel = Panel("HelpPanel", menu.transform, false, "W A S D fly, the mouse aims, left button fires, right button launches missiles");
			// The loading screen hangs under UI Root, not under the menu, and is hidden after it
			// gets its title.
			GameObject loading = Obj("LoadingScreen", ui);
			mm.LoadingScreen = Ui<UIMainLoadingScreen>(loading);
			Text("Title", loading.transform, "LOADING");
			loading.SetActive(false);
		});
		Text("Title", m.OptionsPanel.transform, "OPTIONS: graphics LOW or HIGH, music, effects");
		Ui<UIOptions>(m.OptionsPanel.gameObject, o => o.GraphicsSettings = W<UIPopupList>("GraphicsSettings", m.OptionsPanel.transform));
		Transform single = m.SinglePlayerMenu.transform;
		Ui<UISinglePlayer>(m.SinglePlayerMenu.gameObject, s => {
			s.DiffPopup = W<UIPopupList>("DifficultSettings", single);
			s.DiffPopup.value = "NORMAL";
			// Changing the difficulty calls ChangeScoreGain.
			s.DiffPopup.onChange.Add(new EventDelegate(s.ChangeScoreGain));
			string[] gains = { "EASY: money x0.8", "NORMAL: money x1", "HARD: money x1.2", "HELL: money x1.5" };
			s.ScoreGain = gains.Select((g, i) => Text("ScoreGain" + i, single, g)).ToArray();
			for (int i = 0; i < gains.Length; i++) {
				Add<TweenAlpha>(s.ScoreGain[i].gameObject);
				// Only index 1 is shown, matching the initial value NORMAL.
				s.ScoreGain[i].gameObject.SetActive(i == 1);
			}
			s.Toogles = (UIToggle[])Ws(typeof(UIToggle), "Challenge", 2, single);
			s.TooglesLabel = (UILabel[])Ws(typeof(UILabel), "ChallengeLabel", 2, single);
			s.RewardGO = Obj("Reward", single);
			s.rewardItemName = W<UILabel>("RewardName", s.RewardGO.transform);
			s.rewardItemIco = W<UITexture>("RewardIcon", s.RewardGO.transform);
			s.rewardUnlocked = Text("RewardUnlocked", single, "REWARD UNLOCKED");
			s.RewardGO.SetActive(false);
			s.rewardUnlocked.gameObject.SetActive(false);
		});
		// Both panels are hidden only after their contents are built.
		m.OptionsPanel.gameObject.SetActive(false);
		m.SinglePlayerMenu.gameObject.SetActive(false);
	}

	// ---------- the levels ----------

	static Wave Wave (int count, int alive, float delay, params string[] kinds) {
		return new Wave { spawnList = kinds.Select(k => prefab[k]).ToArray(), spawnToComplete = count, spawnMaximum = alive, spawnDelay = delay };
	}

	static List<Wave> Waves (int index) {
		int n = index - FirstMap;
		// n runs from 0 to 7, and integer division sets the counts. Scene 2 (n = 0) has 3
		// Fighters, then 4 Fighters or Rammers, with at most 2 alive. Scene 9 (n = 7) has 6, then
		// 7 with at most 4 alive.
		List<Wave> waves = new List<Wave> { Wave(3 + n / 2, 2, 1.5f, "Fighter"), Wave(4 + n / 2, 2 + n / 3, 1.5f, "Fighter", "Rammer") };
		// From the second map on, the second wave also sends Kamikazes.
		if (n >= 1) waves[1].spawnList = new GameObject[] { prefab["Fighter"], prefab["Rammer"], prefab["Kamikaze"] };
		// From the third map on there is a third, mixed wave. The last map adds a single Boss
		// wave.
		if (n >= 2) waves.Add(Wave(4 + n / 2, 3, 1.2f, "Splitter", "Hunter", "Kamikaze"));
		if (index == LastMap) waves.Add(Wave(1, 1, 2f, "Boss"));
		return waves;
	}

	static void BuildLevel (int index) {
		bool survival = index == Survival;
		Add<CameraControl>(MainCamera());
		Add<BoxCollider>(Obj("Ground"), c => { c.size = new Vector3(4000, 0.1f, 4000); c.isTrigger = true; });
		for (int i = 0; i < 4; i++) {
			GameObject edge = Obj("LevelEdge", null, "LevelCollider");
			float side = i % 2 == 0 ? 250 : -250;
			// i = 0 and 1 put walls at x = 250 and -250. i = 2 and 3 put them at z = 250 and -250.
			edge.transform.position = i < 2 ? new Vector3(side, 0, 0) : new Vector3(0, 0, side);
			// The setter runs inside Add during this iteration, so it sees the current i. Walls at
			// ±x are long in z; walls at ±z are long in x.
			Add<BoxCollider>(edge, c => c.size = i < 2 ? new Vector3(10, 20, 510) : new Vector3(510, 20, 10));
		}

		GameObject hud = Obj("UIinGameHUD");
		GameObject pl = Obj("Player", null, "Player");
		Add<Player>(pl, p => { p.isPlayer = true; p.team = 1; });
		Vehicle vehicle = Add<Vehicle>(pl, v => {
			v.Name = "PLAYER";
			v.advancedControl = true;
			v.ship = prefab["FalconShip"].GetComponent<Ship>();
			v.vehicleWeaponList = new Weapon[] { Weap("BlasterGun"), Weap("RocketPod") };
			v.searchTarget = true;
			v.vehicleTargetArrayCone = 0.98f;
			v.canPickup = true;
			v.farmPickup = false;
			v.UIReciver = hud;
			v.vehicleExplosionSfx = prefab["Explosion"];
			v.vehicleChunk = prefab["Debris"];
			v.EngineSound = Sound("Engine", 2f);
		});
		Add<PropScoring>(pl);
		Add<Rigidbody>(pl, r => { r.drag = 2f; r.angularDrag = 6f; r.constraints = Flat; });
		Add<SphereCollider>(pl, c => c.radius = 1.2f);
		Add<MeshRenderer>(pl);

		List<GameObject> items = item.Values.Select(i => i.gameObject).ToList();
		Add<Global>(Obj("Global"), g => {
			g.itemPrimaryShip = item["Falcon"].gameObject;
			g.itemPrimaryWeapon = item["Blaster"].gameObject;
			g.itemPrimaryMissile = item["Rockets"].gameObject;
			g.itemGlobalList = items;
			// Owned items start as the three price-0 primaries.
			g.itemByedList = new List<GameObject> { g.itemPrimaryShip, g.itemPrimaryWeapon, g.itemPrimaryMissile };
			g.itemFarmList = new string[] { "PickupAmmo", "PickupMoney", "PickupDamage", "PickupHealth", "PickupExplosion",
				"PickupRandom", "PickupSpewer", "PickupTimeSlow", "PickupWeapon" }.Select(p => prefab[p]).ToArray();
			// The tutorial is on for the first map and for survival.
			g.tutorial = index == FirstMap || survival;
			g.diff_moneyRewardAddtive = 0.2f;
		});
		// Starts after Global: the ship Global.Start restores is the one the difficulty scales.
		Add<FireableObject>(pl, f => f.EventReciver = hud);

		GameObject spawner = Obj("SpawnSystem");
		Transform locator = Obj("SpawnLocator", spawner.transform).transform;
		locator.localPosition = new Vector3(0, 0, 45);
		// Survival uses a fixed spawn list. Otherwise the map's waves are used.
		SpawnSystem spawn = Add<SpawnSystem>(spawner, s => {
			s.Target = pl;
			s.spawnLocator = locator;
			s.SurvivalMode = survival;
			if (survival) s.SurvivalList = new string[] { "Fighter", "Rammer", "Kamikaze", "Fighter", "Splitter", "Hunter", "Rammer" }.Select(k => prefab[k]).ToList();
			else s.WaveList = Waves(index);
		});
		GameObject arrow = Obj("Arrow", pl.transform);
		GameObject arrowMesh = Obj("ArrowMesh", arrow.transform);
		// The arrow mesh sits 4 ahead of the arrow object, which is a child of the player.
		arrowMesh.transform.localPosition = new Vector3(0, 0, 4);
		Add<Target3DArrow>(arrow, a => { a.mesh = Add<MeshRenderer>(arrowMesh); a.spawnSystem = spawn; a.vehicle = vehicle; });

		// The HUD is built after the player's Vehicle exists, because the HUD links to it.
		UIinGameHUD h = BuildHud(hud, vehicle);
		Add<BB_Cinematic>(Obj("BB_Cinematic"), c => {
			c.bb_CinematicName = "LevelIntro";
			c._cinemaTime = 10;
			c._theText = Art();
			c._hudObject = h;
			c.cineMusic = Sound("IntroMusic", 10);
			c.SkipByItem = item["Raven"].gameObject;
		});
		Add<BB_AudioSys>(Obj("BB_AudioSys"), a => {
			a._soundTrackEnable = true;
			a._soundVoicesEnable = true;
			a._soundTrack = Tracks();
			a._soundTrackShop = Sound("ShopTrack", 60);
			a._soundVoiceover = new AudioClip[] { Sound("MissileAlert", 1.5f), Sound("EnemyDown", 1f), Sound("PlayerDown", 2f), Sound("Hit", 1f) };
		});
	}

	static UIinGameHUD BuildHud (GameObject hud, Vehicle player) {
		Transform t = hud.transform;
		// Everything not assigned here is created by Ui from the remaining widget fields.
		return Ui<UIinGameHUD>(hud, h => {
			h.vehicle = player;
			h.curTargetElement = Art();
			h.secTargetElement = Art();
			h.mouse = Art();
			h.projectionText = prefab["ProjectionText"];
			h.projectionPanel = Panel("ProjectionPanel", t);
			Add<UIGrid>(h.projectionPanel.gameObject);
			h.PlayerPanel = Panel("PlayerPanel", t);
			Transform pp = h.PlayerPanel.transform;
			h.playerScoresLabel = W<UILabel>("Money", pp);
			h.playerAmmoLabel = W<UILabel>("Missiles", pp);
			h.healthBar = W<UISlider>("Health", pp);
			h.ExpirienceBar = W<UISlider>("Experience", pp);
			// The bar object is a sibling under PlayerPanel, not a child of HealthBar.
			h.healthBarv2 = Add<UIHealthBar>(Obj("HealthBar", pp), b => b.bar = Obj("Bar", pp).transform);
			h.Killboard = Panel("Killboard", t);
			h.KillCount = W<UILabel>("Kills", h.Killboard.transform);
			h.TabTOShop = Text("TabTOShop", t, "Press F for the shop");
			h.WaveIndicatorPanel = Panel("WaveIndicatorPanel", t);
			// Four wave indicator sliders.
			h.WaveIndicator = (UISlider[])Ws(typeof(UISlider), "Wave", 4, h.WaveIndicatorPanel.transform);
			h.WaveStarted = Panel("WaveStarted", t, false, "WAVE");
			h.waveNumber = W<UILabel>("WaveNumber", h.WaveStarted.transform);
			h.BossPanel = Panel("BossPanel", t, false);
			h.BossLabel = W<UILabel>("BossName", h.BossPanel.transform);
			h.healthBossBar = W<UISlider>("BossHealth", h.BossPanel.transform);
			h.StartPanel = Panel("StartPanel", t, false);
			h.DeadPanel = Panel("DeadPanel", t, false, "YOU WERE DESTROYED");
			h.WinPanel = Panel("WinPanel", t, false, "MISSION COMPLETE - Return to go on, R to play again");
			h.MainMenuPanel = Panel("MainMenuPanel", t, false, "PAUSED - Continue | Restart | Options | Exit");
			h.OptionsPanel = Panel("OptionsPanel", h.MainMenuPanel.transform, false, "OPTIONS: graphics LOW or HIGH, music, effects");
			// The pause options panel gets its own UIOptions, separate from the menu's.
			Ui<UIOptions>(h.OptionsPanel.gameObject, o => o.GraphicsSettings = W<UIPopupList>("GraphicsSettings", h.OptionsPanel.transform));
			h.PauseMenuPanel = Panel("PauseMenuPanel", t, false, "PAUSED");
			h.tutorialPanel = Panel("tutorialPanel", t, false, "W A S D fly, the mouse aims, left button fires, right button launches missiles. Return to go on");
			h.LoadingPanel = Panel("LoadingPanel", t, false, "LOADING");
			h.BossFightPanel = Panel("BossFightPanel", t, false);
			h.BossFightInitialPanel = Panel("BossFightInitialPanel", t, false, "BOSS FIGHT");
			h.ScoreboardPanel = Scoreboard("ScoreboardPanel", t, "SCOREBOARD - Return to go on");
			h.ScoreboardDeadPanel = Scoreboard("ScoreboardDeadPanel", t, "SCOREBOARD - Return to try again");
			h.saveButton = W<UIButton>("SaveScores", h.ScoreboardPanel.transform);
			// Both save buttons are named SaveScores. Find tells them apart with SaveScores:2.
			h.saveButton2 = W<UIButton>("SaveScores", h.ScoreboardDeadPanel.transform);
			h.PlayerWindow = PlayerWindow(t);
			h.Achievements = Panel("AchievementPopup", t, false);
			Ui<UIAchievements>(h.Achievements.gameObject);
			h.WinSound = Sound("Win", 3);
			h.LosSound = Sound("Lose", 3);
			h.WaveStartedSound = Sound("Wave", 1);
			h.AchievementsSound = Sound("Achievement", 1);
			h.bossFightHUDEnablesnd = Sound("BossOn", 1);
			h.bossFightHUDDisablesnd = Sound("BossOff", 1);
		});
	}

	static UIPanel Scoreboard (string name, Transform parent, string title) {
		// Built active, given UIScoreboard and its widgets, then hidden.
		UIPanel p = Panel(name, parent, true, title);
		Ui<UIScoreboard>(p.gameObject);
		p.gameObject.SetActive(false);
		return p;
	}

	static UIPanel PlayerWindow (Transform parent) {
		UIPanel w = Panel("PlayerWindow", parent, true, "Shop | Stats | Achievements | Next");
		Transform t = w.transform;
		Ui<UIPlayerWindow>(w.gameObject, p => {
			p.PanelShop = Panel("PanelShop", t);
			Ui<UI_Store>(p.PanelShop.gameObject, s => {
				s.Store = Panel("Store", p.PanelShop.transform);
				s.List = Add<UIGrid>(Obj("List", s.Store.transform));
				s.PowerBar = Obj("PowerBar", p.PanelShop.transform);
				s.PowerBox = (UIToggle[])Ws(typeof(UIToggle), "Star", 5, s.PowerBar.transform);
				s.noMoney = Text("NoMoney", p.PanelShop.transform, "NOT ENOUGH MONEY");
				s.BuyButton = W<UIButton>("BuyButton", p.PanelShop.transform);
				s.EquipButton = W<UIButton>("EquipButton", p.PanelShop.transform);
				// The no-money label, the buy and equip buttons and the power bar all start
				// hidden.
				foreach (Component c in new Component[] { s.noMoney, s.BuyButton, s.EquipButton, s.PowerBar.transform }) c.gameObject.SetActive(false);
				s.ItemPrefab = prefab["UI_StoreItem"];
				s.SelectSound = Sound("Select", 0.2f);
				s.EquipSound = Sound("Equip", 0.5f);
				s.BuySound = Sound("Buy", 0.5f);
			});
			p.PanelStats = Panel("PanelStats", t, false);
			Ui<UI_StaticticMenu>(p.PanelStats.gameObject);
			p.PanelAchiv = Panel("PanelAchiv", t, false);
			Ui<UI_AchievementsMenu>(p.PanelAchiv.gameObject, a => a.AchievementPrefab = prefab["AchievementRow"]);
		});
		// Like Scoreboard, the window is built active and hidden at the end.
		w.gameObject.SetActive(false);
		return w;
	}
}
