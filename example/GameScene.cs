/*
 * Builds in code the scene and prefab catalogue that the game scripts expect. Build resets the
 * engine and makes each scene root inactive through Root. It then wires the HUD, camera, play
 * scene, walls, boss, weapon catalogue and the chosen stage, and activates every root at once.
 * Prefabs come from Template, stay inactive, and are registered by path with Resources.Add in
 * Prefab, so Weapon finds them. Fill and Stand give a script's unset public fields blank objects,
 * recursing into components they create; fields wired by hand are set before Fill, so they are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What the game's Unity scene and prefabs hold, built in code: the scene objects wired as their
/// scripts expect, and the Resources catalogue of the prefabs the code loads. There is no art: a
/// sprite, sound or effect the code only shows is a blank placeholder. The view is 4.27 x 3.2
/// world units with (0, 0) in the middle; the floor's top is at y = -1.4.
/// </summary>
public static class GameScene
{
	/// <summary>
	/// The bottom wall, centred at FLOOR_Y - 2 and 4 high, has its top exactly here, and the boss's
	/// parts rest on it.
	/// </summary>
	public const float FLOOR_Y = -1.4f;
	/// <summary>
	/// Set by each Build and read by the host; null before the first Build.
	/// </summary>
	public static BossScript boss;
	public static StageScript stage;
	/// <summary>
	/// Scene roots of the current build, cleared at the start of Build and activated at its end;
	/// prefabs never enter it and stay inactive.
	/// </summary>
	static readonly List<GameObject> roots = new List<GameObject>();

	// The stage, boss and catalogue of a fresh scene; Start has not run yet (the first frame runs it).
	public static StageScript Build(StageID iStage)
	{
		EngineHost.Reset();
		roots.Clear();
		FontModel fonts = Root("GameModel", typeof(GameModel), typeof(IAPHandler), typeof(AdsHandler)).GetComponent<GameModel>().fontModel;
		// Each public FontModel field gets a Material named after it if it is typed Material,
		// otherwise a TextAsset of that name.
		foreach (FieldInfo field in typeof(FontModel).GetFields())
			field.SetValue(fonts, field.FieldType == typeof(Material) ? new Material { name = field.Name } : new TextAsset { name = field.Name });
		// The HUD's AssembleButton child gets four corner points from Corners, then Fill supplies
		// its other fields.
		Fill(Corners(Part(Root("HUD", typeof(HUD)), "AssembleButton", new Vector3(1.5f, -1.2f, -1f)), typeof(AssembleButtonScript)));
		GameObject cam = Root("MainCamera", typeof(Camera), typeof(CameraShakeScript));
		// The tag makes this the camera Camera.main returns, which Finger projects through.
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.camera.orthographic = true;
		// An orthographic size of 1.6 is half the view's 3.2 height; from z = -10 the camera looks
		// at the z = 0 plane where touches are placed.
		cam.camera.orthographicSize = 1.6f;
		GameObject fps = Part(cam, "FPSCamera", Vector3.zero, typeof(Camera));
		// Disabled so only the main camera is enabled at start.
		fps.camera.enabled = false;
		PlayScene play = Root("PlayScene", typeof(PlayScene)).GetComponent<PlayScene>();
		play.mainCamera = cam.camera;
		play.FPSCamera = fps.camera;
		play.mainCameraScript = cam.GetComponent<CameraShakeScript>();
		play.stageRoofY = 1.8f;
		Sprite(Root("WhiteLight", typeof(WhiteLightScript)));
		// Walls 4 thick, so that a body kicked at 40 units/s (a step of 0.8) cannot pass through.
		Wall("BottomWall", new Vector3(0f, FLOOR_Y - 2f, 0f), new Vector3(12f, 4f, 4f));
		// The side walls' inner faces are at ±(4.15 - 2) = ±2.15, just beyond the view's
		// half-width of about 2.13.
		Wall("LeftWall", new Vector3(-4.15f, 0f, 0f), new Vector3(4f, 8f, 4f));
		Wall("RightWall", new Vector3(4.15f, 0f, 0f), new Vector3(4f, 8f, 4f));
		// The roof's underside is at 3.8 - 2 = 1.8, the same height as play.stageRoofY.
		Wall("Roof", new Vector3(0f, 3.8f, 0f), new Vector3(12f, 4f, 4f));
		// play.boss and GameScene.boss are the same BossScript.
		play.boss = boss = BuildBoss();
		// Registers every weapon prefab first, because the stage builders below fetch prefabs
		// through Weapon, which loads them by path.
		Catalogue();
		// Any StageID other than Arcade and CandyShop builds the fast-food stage.
		stage = iStage == StageID.Arcade ? BuildArcade() : iStage == StageID.CandyShop ? BuildCandyShop() : BuildFastFood();
		stage.stageID = iStage;
		// Roots wake in the order they were made, GameModel first and the stage last.
		foreach (GameObject root in roots)
			root.SetActive(true);
		return stage;
	}

	// Scene objects are built inactive and woken together at the end, as a loaded scene is.
	static GameObject Root(string iName, params Type[] iComponents)
	{
		GameObject go = Template(iName, iComponents);
		roots.Add(go);
		return go;
	}

	// An inactive object: a prefab, or a scene root until the scene wakes.
	static GameObject Template(string iName, params Type[] iComponents)
	{
		GameObject go = new GameObject(iName);
		// Made inactive before components are added, so under Unity's rules their Awake waits
		// until the object is activated.
		go.SetActive(false);
		foreach (Type t in iComponents)
			go.AddComponent(t);
		return go;
	}

	public static GameObject Part(GameObject iParent, string iName, Vector3 iLocalPos, params Type[] iComponents)
	{
		GameObject go = new GameObject(iName);
		// Parented first, so the position is local and the child shares its parent's inactive
		// state.
		go.transform.parent = iParent.transform;
		go.transform.localPosition = iLocalPos;
		foreach (Type t in iComponents)
			go.AddComponent(t);
		return go;
	}

	public static GameObject Sprite(GameObject iGO)
	{
		// The sprite is named after the object; builders that need other names, such as the wound
		// and the display case, call SetSprite again.
		iGO.AddComponent<tk2dSprite>().SetSprite(iGO.name);
		iGO.AddComponent<MeshRenderer>();
		return iGO;
	}

	/// <summary>
	/// Depth defaults to 2; the boss's parts use 0.4.
	/// </summary>
	static BoxCollider Box(GameObject iGO, float iX, float iY, bool iTrigger, float iZ = 2f)
	{
		BoxCollider box = iGO.AddComponent<BoxCollider>();
		box.size = new Vector3(iX, iY, iZ);
		box.isTrigger = iTrigger;
		return box;
	}

	static void Wall(string iName, Vector3 iPos, Vector3 iSize)
	{
		// Walls are roots with only a box and the wall tag, no sprite.
		GameObject wall = Root(iName);
		wall.tag = GHConst.TAG_WALL;
		wall.transform.position = iPos;
		wall.AddComponent<BoxCollider>().size = iSize;
	}

	static AudioClip Clip(string iName)
	{
		// A named clip with no samples, one channel at 44100 Hz.
		return AudioClip.Create(iName, 0, 1, 44100, false, false);
	}

	static BossScript BuildBoss()
	{
		GameObject root = Root("Boss", typeof(BossScript));
		BossScript script = root.GetComponent<BossScript>();
		// Parts that touch do not push each other here (only walls stop a body), so the boss lies on
		// the floor with its parts side by side, head left: a stack would sink into one heap. The root is
		// at the origin: the game tweens the boss (fryer) and its head (hoop) in local space to world points.
		root.transform.position = new Vector3(0f, 0f, -0.5f);
		// The four arrays pair up by index, head first.
		string[] names = { "head", "body", "leftHand", "rightHand", "leftFoot", "rightFoot" };
		BodyPartType[] types = { BodyPartType.Face, BodyPartType.BOSS_BODY, BodyPartType.LeftHand, BodyPartType.RightHand, BodyPartType.LeftFoot, BodyPartType.RightFoot };
		// With these centres and widths each part leaves a 0.04 gap to the next: head -0.4 to 0,
		// body 0.04 to 0.4, left hand 0.44 to 0.58, and so on to the right foot's 0.98 to 1.12.
		float[] xs = { -0.2f, 0.22f, 0.51f, 0.69f, 0.87f, 1.05f };
		Vector2[] size = { new Vector2(0.4f, 0.4f), new Vector2(0.36f, 0.5f), new Vector2(0.14f, 0.3f), new Vector2(0.14f, 0.3f), new Vector2(0.14f, 0.2f), new Vector2(0.14f, 0.2f) };
		for (int i = 0; i < names.Length; i++)
		{
			// The y puts each part's bottom 0.005 above the floor: the body, 0.5 high, is centred
			// at -1.4 + 0.25 + 0.005 = -1.145. The root sits at x = y = 0, so local and world x
			// and y agree.
			GameObject part = Sprite(Part(root, names[i], new Vector3(xs[i], FLOOR_Y + size[i].y / 2f + 0.005f, 0f), typeof(Rigidbody), typeof(BodyPart), typeof(DraggableObject)));
			part.tag = GHConst.TAG_BODY_PART;
			Box(part, size[i].x, size[i].y, false, 0.4f);
			part.GetComponent<BodyPart>().bodyPartType = types[i];
		}
		// The five parts other than the body are hinged to the body's rigidbody; true includes
		// inactive children, which all of them are before the scene wakes.
		foreach (BodyPart part in root.GetComponentsInChildren<BodyPart>(true))
			if (part.bodyPartType != BodyPartType.BOSS_BODY)
				part.gameObject.AddComponent<HingeJoint>().connectedBody = root.transform.Find("body").rigidbody;
		// One silent clip per BossSound name, in enum order.
		script.bossSounds = Array.ConvertAll(Enum.GetNames(typeof(BossSound)), Clip);
		// The wound's sprite collection holds three levels of every wound on every part.
		GameObject wound = Sprite(Template("Wound", typeof(WoundScript)));
		foreach (string id in Enum.GetNames(typeof(WoundID)))
			foreach (string type in Enum.GetNames(typeof(BodyPartType)))
				for (int level = 0; level < 3; level++)
					wound.GetComponent<tk2dSprite>().SetSprite("Wound_" + id + "_" + type + "_" + level);
		// The wound template stays inactive and outside roots.
		script.woundPrefab = wound;
		return script;
	}

	static StageScript BuildArcade()
	{
		GameObject root = Root("ArcadeStage", typeof(ArcadeStageScript), typeof(CameraFollowScript));
		ArcadeStageScript arcade = root.GetComponent<ArcadeStageScript>();
		// Scoreboard text 1.3 above the centre, behind the play plane at z = 1.
		arcade.scoreboard = Part(root, "Scoreboard", new Vector3(0f, 1.3f, 1f), typeof(tk2dTextMesh));
		arcade.basketball = Piece("Basketball", null);
		// The basketball's sphere is widened from Piece's 0.06 to 0.15.
		C<SphereCollider>(arcade.basketball).radius = 0.15f;
		for (int i = 0; i < 3; i++)
		{
			// Three moles at x = -1.8, -1.4 and -1.0, each with a trigger box, a child sprite and
			// an inactive hammer template; initialDelay is the index, 0, 1 and 2, and all start
			// unclickable.
			ArcadeMoleStageObjectScript mole = Sprite(Part(root, "Mole" + (i + 1), new Vector3(-1.8f + 0.4f * i, -1.2f, 0.5f), typeof(ArcadeMoleStageObjectScript))).GetComponent<ArcadeMoleStageObjectScript>();
			Box(mole.gameObject, 0.3f, 0.3f, true);
			mole.mole = Sprite(Part(mole.gameObject, "mole", Vector3.zero));
			mole.hammer = Sprite(Template("Hammer", typeof(AutoDestroyObject)));
			mole.initialDelay = i;
			mole.canClick = false;
		}
		GameObject hoop = Sprite(Part(root, "Hoop", new Vector3(1.8f, 0.9f, 0.5f), typeof(ArcadeHoopStageObjectScript)));
		hoop.GetComponent<StageObjectScript>().canClick = false;
		GameObject flippers = Part(root, "Flippers", new Vector3(0.5f, -2.2f, 0.5f));
		string[] sides = { "Left", "Right" };
		for (int i = 0; i < 2; i++)
		{
			// Flippers sit at local x -0.2 and 0.2 under their shared parent; their buttons go on
			// the stage at x = 0 * 3.6 - 1.8 = -1.8 and 1.8.
			GameObject flipper = Part(flippers, sides[i] + "Flipper", new Vector3(i * 0.4f - 0.2f, 0f, 0f), typeof(ArcadePinballStageObjectScript));
			Box(flipper, 0.3f, 0.2f, true);
			ArcadePinballStageObjectScript script = flipper.GetComponent<ArcadePinballStageObjectScript>();
			script.flipperUp = Sprite(Part(flipper, "flipperUp", Vector3.zero));
			script.flipperDown = Sprite(Part(flipper, "flipperDown", Vector3.zero));
			script.hitBox = Part(flipper, "hitBox", Vector3.zero).transform;
			// Each flipper gets its own expiring hit-effect template, and both point at the hoop.
			script.hitPS = Effect(Template("PinballHitPS"), true);
			script.hoopObj = hoop;
			script.flipperSound = Clip("flipperSound");
			GameObject button = Sprite(Part(root, sides[i] + "FlipperButton", new Vector3(i * 3.6f - 1.8f, -0.6f, 0.5f), typeof(ArcadePinballButtonStageScript)));
			Box(button, 0.25f, 0.25f, true);
			button.GetComponent<ArcadePinballButtonStageScript>().flipper = flipper;
		}
		GameObject coinSlot = Sprite(Part(root, "PinballCoinSlot", new Vector3(1.8f, 0.2f, 0.5f), typeof(ArcadePinballInsertCoinScript)));
		Box(coinSlot, 0.25f, 0.25f, true);
		// The coin slot holds the flippers' shared parent, not a single flipper.
		coinSlot.GetComponent<ArcadePinballInsertCoinScript>().flippers = flippers;
		coinSlot.GetComponent<ArcadePinballInsertCoinScript>().screenOn = Sprite(Part(coinSlot, "screenOn", Vector3.zero));
		return arcade;
	}

	static StageScript BuildCandyShop()
	{
		GameObject root = Root("CandyShopStage", typeof(CandyShopStageScript), typeof(CameraFollowScript));
		CandyShopStageScript shop = root.GetComponent<CandyShopStageScript>();
		// Loaded from the catalogue, which Build fills before this runs.
		shop.gumballPrefab = Weapon(WeaponID.CandyShopGumball);
		shop.gumballBombPrefab = Weapon(WeaponID.CandyShopGumballBomb);
		shop.candyWeaponPrefab = Weapon(WeaponID.CandyShopCandy);
		shop.gumballLaunchPosition = Part(root, "GumballLaunch", new Vector3(-1.5f, 0.3f, 0f)).transform;
		shop.candyWeaponSpawnPostiion = Part(root, "CandyWeaponSpawn", new Vector3(0f, 1f, 0f)).transform;
		shop.candySpawnPositions = new Transform[4];
		// Four spawn points at x = -1.5, -0.5, 0.5 and 1.5, all at y = 1.4.
		for (int i = 0; i < 4; i++)
			shop.candySpawnPositions[i] = Part(root, "CandySpawn" + i, new Vector3(i - 1.5f, 1.4f, 0f)).transform;
		// The candy prefab is a Piece whose WeaponScript is marked StageWeapon.
		shop.candyPrefabs = new GameObject[] { Piece("Candy", typeof(WeaponScript)) };
		GameObject bg = Sprite(Part(root, "BackgroundCandies", new Vector3(-0.8f, 0.8f, 1f), typeof(CandyShopBackgroundCandiesScript)));
		Box(bg, 0.5f, 0.4f, true);
		shop.bgCandies = bg.GetComponent<CandyShopBackgroundCandiesScript>();
		shop.bgCandies.stageScript = shop;
		// Fill comes after the hand wiring: it only fills fields still unset, so stageScript and
		// the other set fields are kept.
		Fill(bg);
		GameObject ceiling = Sprite(Part(root, "CeilingButton", new Vector3(0f, 1.4f, 0.5f), typeof(CandyShopCeilingButtonScript)));
		Box(ceiling, 0.3f, 0.2f, true);
		ceiling.GetComponent<CandyShopCeilingButtonScript>().stageScript = shop;
		GameObject machine = Sprite(Part(root, "GumballMachine", new Vector3(-1.6f, -0.9f, 0.5f), typeof(CandyShopBallMachineButton)));
		Box(machine, 0.4f, 0.6f, true);
		machine.GetComponent<CandyShopBallMachineButton>().stageScript = shop;
		machine.GetComponent<CandyShopBallMachineButton>().spinnerSprite = Sprite(Part(machine, "Spinner", Vector3.zero)).GetComponent<tk2dSprite>();
		Fill(machine);
		GameObject sato = Part(root, "Sato", Vector3.zero, typeof(CandyShopSatoScript));
		CandyShopSatoScript satoScript = sato.GetComponent<CandyShopSatoScript>();
		// Sato is given the same x, 1.7, for both positions: a hidden y of -2.6 and an in y of
		// -0.9.
		satoScript.hiddenPosition = new Vector3(1.7f, -2.6f, 0.5f);
		satoScript.inPosition = new Vector3(1.7f, -0.9f, 0.5f);
		string[] fields = { "headGO", "bodyGO", "larmGO", "rarmGO", "lfootGO", "rfootGO" };
		string[] names = { "SatoHead", "SatoBody", "SatoLeftArm", "SatoRightArm", "SatoLeftFoot", "SatoRightFoot" };
		float[] ys = { 0.45f, 0f, 0f, 0f, -0.35f, -0.35f };
		float[] xs = { 0f, 0f, -0.25f, 0.25f, -0.1f, 0.1f };
		// fields and names pair up by index: each part is built, boxed and stored by reflection
		// into the field of that name.
		for (int i = 0; i < names.Length; i++)
		{
			GameObject part = Sprite(Part(sato, names[i], new Vector3(xs[i], ys[i], 0f), typeof(Rigidbody)));
			Box(part, 0.2f, 0.3f, false);
			typeof(CandyShopSatoScript).GetField(fields[i]).SetValue(satoScript, part);
		}
		// The head's expression sprite is the head's own tk2dSprite.
		satoScript.headGO.AddComponent<CandyShopSatoHead>().expressionSprite = satoScript.headGO.GetComponent<tk2dSprite>();
		// Heavy enough that the head's lift of 100 a frame only just beats its weight: it floats up.
		satoScript.headGO.rigidbody.mass = 10f;
		shop.theSato = satoScript;
		return shop;
	}

	static StageScript BuildFastFood()
	{
		GameObject root = Root("FastFoodStage", typeof(StageScript));
		GameObject fryer = Sprite(Part(root, "DeepFryer", new Vector3(-1.5f, -1.1f, 0f), typeof(FastFoodDeepFryerScript)));
		Box(fryer, 0.6f, 0.5f, true);
		FastFoodDeepFryerScript fryerScript = fryer.GetComponent<FastFoodDeepFryerScript>();
		// The fryer starts unclickable, and its bubble emitter is made with emission off.
		fryerScript.canClick = false;
		// The boss's root is 1.15 above its parts (0.92 at the fry's 0.8 scale): held here, the body sits in the oil.
		fryerScript.bossHoldPosition = Part(fryer, "BossHold", new Vector3(0f, 0.9f, -0.5f)).transform;
		fryerScript.bigBubblePS = Part(fryer, "bigBubblePS", Vector3.zero, typeof(ParticleEmitter));
		fryerScript.bigBubblePS.GetComponent<ParticleEmitter>().emit = false;
		Fill(fryer);
		GameObject glass = Part(root, "DisplayCase", new Vector3(1.6f, 0.6f, 0.5f), typeof(FastFoodDisplayCaseScript), typeof(FastFoodDisplayCaseDetonaterScript));
		Sprite(glass);
		Box(glass, 0.8f, 0.6f, true);
		FastFoodDisplayCaseScript glassScript = glass.GetComponent<FastFoodDisplayCaseScript>();
		// The case starts unclickable. In the loop below, a maxDamage of 3 would set spriteName +
		// "3", "2", "1" and last spriteName alone.
		glassScript.canClick = false;
		// Every crack level's sprite, the intact glass set last as the one shown.
		for (int i = glassScript.maxDamage; i >= 0; i--)
			glass.GetComponent<tk2dSprite>().SetSprite(glassScript.spriteName + (i > 0 ? i.ToString() : ""));
		glassScript.weaponPartToEnable = Sprite(Part(glass, "WeaponPart", Vector3.back * 0.1f, typeof(WeaponPartStageObjectScript)));
		Box(glassScript.weaponPartToEnable, 0.3f, 0.3f, true);
		// The detonater and the case script share one object; the detonater is pointed at the
		// case.
		glass.GetComponent<FastFoodDisplayCaseDetonaterScript>().caseScript = glassScript;
		Fill(glass);
		GameObject menu = Sprite(Part(root, "MenuCoin", new Vector3(0f, 1.2f, 0.5f), typeof(FastFoodMenuInsertCoinScript)));
		Box(menu, 0.3f, 0.2f, true);
		menu.GetComponent<FastFoodMenuInsertCoinScript>().fastFoodFoodPrefabs = new GameObject[] { Weapon(WeaponID.FastFoodFood) };
		// Food spawns 0.3 below the menu sign.
		menu.GetComponent<FastFoodMenuInsertCoinScript>().spawnFoodTransform = Part(menu, "FoodSpawn", Vector3.down * 0.3f).transform;
		GameObject tile = Part(root, "MouseTile", new Vector3(-0.6f, -1.3f, 0.5f), typeof(FastFoodMouseTileScript));
		Box(tile, 0.4f, 0.2f, true);
		FastFoodMouseTileScript tileScript = tile.GetComponent<FastFoodMouseTileScript>();
		tileScript.closeTile = Sprite(Part(tile, "closeTile", Vector3.zero));
		tileScript.openTile = Sprite(Part(tile, "openTile", Vector3.zero));
		tileScript.mouseInTile = Sprite(Part(tile, "mouseInTile", Vector3.back * 0.01f));
		// Only the closed tile shows at start: the open tile and the mouse have their renderers
		// off.
		tileScript.openTile.renderer.enabled = tileScript.mouseInTile.renderer.enabled = false;
		tileScript.partToEnable = Sprite(Part(root, "TileWeaponPart", new Vector3(-1f, -1.3f, 0.5f), typeof(WeaponPartStageObjectScript)));
		// The tile's weapon part starts with its box disabled.
		Box(tileScript.partToEnable, 0.2f, 0.2f, true).enabled = false;
		tileScript.mousePrefab = Weapon(WeaponID.FastFoodMouse);
		Fill(tile);
		// The fast-food stage uses the base StageScript, while the other two use their own
		// subclasses.
		return root.GetComponent<StageScript>();
	}

	/// <summary>
	/// GetComponent&lt;T&gt; on iGO, used throughout the catalogue.
	/// </summary>
	static T C<T>(GameObject iGO) where T : Component
	{
		return iGO.GetComponent<T>();
	}

	// A loose prefab piece: a small body with a sprite (guitar pieces, candies, the coffee).
	static GameObject Piece(string iName, Type iScript)
	{
		// iScript, when given, is cast to WeaponScript and marked StageWeapon; every piece gets a
		// body with gravity and a 0.06 sphere.
		GameObject go = Sprite(Template(iName));
		if (iScript != null)
			((WeaponScript)go.AddComponent(iScript)).weaponID = WeaponID.StageWeapon;
		go.AddComponent<Rigidbody>();
		go.AddComponent<SphereCollider>().radius = 0.06f;
		return go;
	}

	/// <summary>
	/// The prefabs the code loads: "WeaponManagers/<id>" and "Weapons/<id>" for every WeaponID
	/// (kit: r body, k kinematic body, f body without gravity, b box, s sphere, t trigger,
	/// d draggable), then the HUD's panels and labels.
	/// </summary>
	static void Catalogue()
	{
		// BB has no setup: a body with gravity, a 0.06 sphere and the base WeaponManager.
		W(WeaponID.BB, null, typeof(WeaponScript), "rs", null);
		// The two-entry arrays here and below match the two values, 0 and 1, that the host's level
		// command stores in weaponLevel.
		W(WeaponID.AA12, typeof(AA12WeaponManagerScript), typeof(GunWeaponScript), "rs", (w, m) => {
			AA12WeaponManagerScript gun = C<AA12WeaponManagerScript>(m);
			gun.bulletsPerShot = new int[] { 5, 7 };
			gun.coolDownClick = gun.coolDownAutoFire = new float[] { 0.4f, 0.3f };
			gun.coolDownInitialAutoFire = 0.3f;
			gun.pumpDelay = new float[] { 0.2f, 0.15f };
			gun.kickDist = new float[] { 0.05f, 0.05f };
			gun.kickTime = new float[] { 0.05f, 0.05f };
			gun.TriggerRotation = 20f;
			gun.launchForce = 12f; });
		// The guitar's two piece prefabs come from Piece and are not registered in Resources.
		W(WeaponID.AcousticGuitar, null, typeof(AcousticGuitarWeaponScript), "rbd", (w, m) => {
			AcousticGuitarWeaponScript guitar = C<AcousticGuitarWeaponScript>(w);
			guitar.hitsToDamageGuitar = 3;
			guitar.guitarPiecePrefabs = new GameObject[] { Piece("GuitarNeck", null), Piece("GuitarBody", null) };
			guitar.minBreakoffSpeed = 2f;
			guitar.maxBreakoffSpeed = 4f;
			guitar.maxSpin = 3f; });
		// Kit "" gives the drone neither body nor collider. Its package is a kinematic child with
		// a disabled box, armed and blasting as an AmazonDrone weapon, with its script disabled.
		W(WeaponID.AmazonDrone, null, typeof(AmazonDroneWeaponScript), "", (w, m) => {
			GameObject package = Sprite(Part(w, "Package", Vector3.down * 0.15f, typeof(AmazonDronePackageWeaponScript), typeof(Rigidbody)));
			package.rigidbody.isKinematic = true;
			Box(package, 0.15f, 0.15f, false).enabled = false;
			AmazonDronePackageWeaponScript script = C<AmazonDronePackageWeaponScript>(package);
			Arm(script, WeaponID.AmazonDrone);
			Blast(package, 100f);
			script.enabled = false;
			Fill(package);
			C<AmazonDroneWeaponScript>(w).package = script; });
		W(WeaponID.ArabianKnife, null, typeof(WeaponScript), "rt", (w, m) => w.AddComponent<ArabianKnifeCollideScript>());
		W(WeaponID.CandyShopCandy, null, typeof(CandyShopCandyWeaponScript), "rbd", null);
		W(WeaponID.CandyShopGumball, null, typeof(CandyShopGumballWeaponScript), "rs", (w, m) => C<CandyShopGumballWeaponScript>(w).fruitRemainPrefabs = new GameObject[] { Sprite(Template("GumballRemain")) });
		W(WeaponID.CandyShopGumballBomb, null, typeof(CandyShopGumballBomb), "rs", (w, m) => Blast(w, 50f));
		// Kit "t" gives the crow only a trigger box, no body.
		W(WeaponID.Crow, null, typeof(CrowWeaponScript), "t", (w, m) => {
			C<CrowWeaponScript>(w).destroyTime = 0f;
			C<CrowWeaponScript>(w).birdImage = Sprite(Part(w, "birdImage", Vector3.zero, typeof(GHSpriteAnimationScript)));
			C<GHSpriteAnimationScript>(C<CrowWeaponScript>(w).birdImage).frameNames = new string[] { "Crow1", "Crow2" }; });
		W(WeaponID.Crowbar, null, typeof(CrowbarMeleeWeaponScript), "rbd", (w, m) => C<CrowbarMeleeWeaponScript>(w).vibrateForce = new float[] { 500f, 500f });
		W(WeaponID.Cub, typeof(CubWeaponManager), typeof(CubWeaponScript), "rbd", (w, m) => {
			CubWeaponScript cub = C<CubWeaponScript>(w);
			cub.shovel = Sprite(Part(w, "Shovel", new Vector3(0.15f, -0.05f, 0f)));
			Box(cub.shovel, 0.1f, 0.1f, false);
			cub.bars = new GameObject[6];
			// Six bars 0.15 up, at x = -0.1, -0.06 ... 0.1 in steps of 0.04.
			for (int i = 0; i < 6; i++)
				cub.bars[i] = Sprite(Part(w, "bar" + i, new Vector3(-0.1f + 0.04f * i, 0.15f, 0f)));
			cub.garbageBox = Template("CubGarbageBox", typeof(CubGarbageBox), typeof(Rigidbody));
			Box(cub.garbageBox, 0.15f, 0.15f, false);
			Fill(cub.garbageBox);
			cub.betweenStep = cub.eatTime = new float[] { 0.5f, 0.4f };
			cub.AcceptedWeaponIDs = new WeaponID[] { WeaponID.BB, WeaponID.Dumbbell, WeaponID.Rocket, WeaponID.ScaryLantern };
			cub.shovelUpImage = "CubShovelUp";
			cub.shovelDownImage = "CubShovelDown";
			cub.shovelForce = 25f;
			cub.shovelForceObj = 5f; });
		W(WeaponID.Cupid, typeof(CupidWeaponManagerScript), typeof(CupidArrowWeaponScript), "rt", (w, m) => C<WeaponScript>(w).explosionTorque = 30f);
		// Kit "ktd": a kinematic body, a trigger box and dragging.
		W(WeaponID.Drill, null, typeof(DrillWeaponScript), "ktd", null);
		W(WeaponID.DrumCymbal, null, typeof(DrumCymbalWeaponScript), "t", (w, m) => {
			DrumCymbalWeaponScript drum = C<DrumCymbalWeaponScript>(w);
			drum.left = Sprite(Part(w, "left", Vector3.left * 0.4f));
			drum.right = Sprite(Part(w, "right", Vector3.right * 0.4f));
			drum.inTime = drum.outTime = new float[] { 0.2f, 0.15f };
			drum.inPauseTime = new float[] { 0.2f, 0.2f };
			drum.outPauseTime = new float[] { 0.1f, 0.1f }; });
		W(WeaponID.Dumbbell, null, typeof(DumbbellWeaponScript), "rbd", null);
		// EarthSpell gets no body or collider, only its sprite and script, beside an
		// EarthSpellWeaponManager.
		W(WeaponID.EarthSpell, typeof(EarthSpellWeaponManager), typeof(EarthSpellWeaponScript), "", null);
		W(WeaponID.FastFoodFood, null, typeof(FastFoodFoodWeaponScript), "rb", null);
		// The ice cube's explosion force and torque replace the defaults.
		W(WeaponID.FastFoodIceCube, null, typeof(FastFoodIceCubeWeaponScript), "rb", (w, m) => {
			C<WeaponScript>(w).explosionForce = 1000f;
			C<WeaponScript>(w).explosionTorque = 500f; });
		W(WeaponID.FastFoodMouse, null, typeof(FastFoodMouseWeaponScript), "kb", (w, m) => C<FastFoodMouseWeaponScript>(w).endPosition = new Vector3(1.2f, -1.09f, 0f));
		W(WeaponID.Pendulum, null, typeof(PendulumWeaponScript), "t", null);
		W(WeaponID.PepperSpray, null, typeof(PepperSprayWeaponScript), "ktd", (w, m) => C<WeaponScript>(w).explosionForce = 2f);
		W(WeaponID.Piano, typeof(PianoWeaponManager), typeof(PianoWeaponScript), "rb", (w, m) => {
			// The piano's damage box is a trigger child 0.15 below, armed as a piano weapon in its
			// own right.
			GameObject damageBox = Part(w, "DamageBox", Vector3.down * 0.15f, typeof(PianoPassthroughDamageScript));
			Box(damageBox, 0.3f, 0.1f, true);
			Arm(C<WeaponScript>(damageBox), WeaponID.Piano);
			Fill(damageBox);
			C<PianoWeaponScript>(w).DamageBox = damageBox;
			C<WeaponManager>(m).maximumCount = new int[] { 2, 3 }; });
		W(WeaponID.Pinata, typeof(PinataWeaponManager), typeof(PinataWeaponScript), "rbd", (w, m) => {
			PinataWeaponScript pinata = C<PinataWeaponScript>(w);
			pinata.RopeTopJoint = Part(w, "RopeTopJoint", Vector3.up * 0.3f);
			pinata.candyPrefab = Piece("PinataCandy", null);
			// The rope's sections run from the top joint to the piñata itself.
			GameObject rope = Part(w, "Rope", Vector3.zero, typeof(LineRenderer), typeof(TestRopeWeaponScript));
			C<TestRopeWeaponScript>(rope).ropeSections = new GameObject[] { pinata.RopeTopJoint, w }; });
		W(WeaponID.Pipe, null, typeof(PipeWeaponScript), "rbd", (w, m) => {
			// The water effect child starts with emission off.
			Effect(Part(w, "WaterPS", Vector3.zero)).particleSystem.enableEmission = false;
			w.AddComponent<AudioRepeatScript>(); });
		W(WeaponID.RabidDog, null, typeof(RabidDogWeaponScript), "rb", (w, m) => {
			RabidDogWeaponScript dog = C<RabidDogWeaponScript>(w);
			dog.headJoint = Sprite(Part(w, "Head", new Vector3(-0.15f, 0.1f, 0f)));
			Box(dog.headJoint, 0.12f, 0.12f, false);
			dog.head = C<tk2dSprite>(dog.headJoint);
			dog.mouthClosedImage = "RabidDogMouthClosed";
			dog.mouthOpenImage = "RabidDogMouthOpen"; });
		W(WeaponID.RainArrows, typeof(RainArrowsWeaponManager), typeof(RainArrowsWeaponScript), "rb", (w, m) => {
			Sprite(Part(w, "Model", Vector3.zero));
			C<WeaponScript>(w).alternateImageNames = new string[] { "RainArrowsWall1", "RainArrowsWall2" };
			WeaponManager manager = C<WeaponManager>(m);
			manager.maximumCount = new int[] { 10, 20 };
			manager.coolDownClick = manager.coolDownAutoFire = new float[] { 0.3f, 0.2f };
			manager.coolDownInitialAutoFire = 0.5f; });
		W(WeaponID.Rocket, null, typeof(RocketWeaponScript), "rb", (w, m) => {
			Blast(w, 100f).explosionRadius = 1f;
			C<RocketWeaponScript>(w).chanceToSeverLimbsOnHit = new float[] { 0.1f, 0.2f }; });
		W(WeaponID.SandPile, null, typeof(SandPileWeaponScript), "rt", (w, m) => C<SandPileWeaponScript>(w).cameFromSwipe = true);
		// Kit "ft": a body without gravity and a trigger box.
		W(WeaponID.SantaSleigh, typeof(SantaSleighWeaponManagerScript), typeof(SantaSleighWeaponScript), "ft", (w, m) => {
			SantaSleighWeaponScript santa = C<SantaSleighWeaponScript>(w);
			santa.wavingSanta = Sprite(Part(w, "wavingSanta", Vector3.zero));
			santa.wavingSantaArm = Sprite(Part(santa.wavingSanta, "wavingSantaArm", Vector3.up * 0.1f));
			santa.wavingSanta.SetActive(false);
			// One null entry, which Fill, run by Prefab after this setup, fills with an expiring
			// effect template named "remainPrefabs0", since the name holds "Prefab".
			santa.remainPrefabs = new GameObject[1]; });
		// A tap may aim the lantern at the camera, in depth: it stays in the boss's plane.
		W(WeaponID.ScaryLantern, typeof(ScaryLanternWeaponManagerScript), typeof(WeaponScript), "rs", (w, m) => w.rigidbody.constraints = RigidbodyConstraints.FreezePositionZ);
		W(WeaponID.Teapot, null, typeof(TeapotWeaponScript), "rbd", (w, m) => {
			TeapotWeaponScript teapot = C<TeapotWeaponScript>(w);
			teapot.cupTip = Part(w, "cupTip", new Vector3(0.2f, 0.1f, 0f)).transform;
			teapot.handle = Part(w, "handle", Vector3.left * 0.15f);
			teapot.spillingPrefab = Effect(Template("TeapotSpillPS"));
			teapot.spillingFastPrefab = Effect(Template("TeapotSpillFastPS"));
			teapot.steamPrefab = Effect(Template("TeapotSteamPS"));
			teapot.coffeeLiquidWeapon = Piece("CoffeeLiquid", typeof(WeaponScript)); });
		W(WeaponID.TeethToy, null, typeof(TeethToyWeaponScript), "rb", (w, m) => {
			TeethToyWeaponScript toy = C<TeethToyWeaponScript>(w);
			toy.hitCoolDownTimeByLevel = new float[] { 1f, 0.7f };
			toy.jumpFource = 200;
			toy.jumpForwardForce = 100; });
		W(WeaponID.TeslaBall, null, typeof(TeslaBallWeaponScript), "rs", (w, m) => C<WeaponScript>(w).woundID = WoundID.Burn);
		W(WeaponID.TeslaBolt, typeof(TeslaBoltWeaponManagerScript), typeof(GunWeaponScript), "rs", (w, m) => {
			TeslaBoltWeaponManagerScript bolt = C<TeslaBoltWeaponManagerScript>(m);
			bolt.boltCollider = Part(m, "Bolt", Vector3.zero, typeof(ColliderDelegate)).GetComponent<ColliderDelegate>();
			Box(bolt.boltCollider.gameObject, 0.2f, 0.2f, true);
			bolt.lightning = Part(m, "Lightning", Vector3.zero, typeof(LineRenderer), typeof(LightningScript)).GetComponent<LightningScript>();
			// The line gets as many vertices as the lightning's pointCount.
			C<LineRenderer>(bolt.lightning.gameObject).SetVertexCount(bolt.lightning.pointCount);
			// The lightning collider, 3 wide and centred 1.5 to the right, spans 0 to 3 from the
			// lightning's origin.
			bolt.lightningCollider = Part(bolt.lightning.gameObject, "LightningCollider", Vector3.right * 1.5f, typeof(ColliderDelegate)).GetComponent<ColliderDelegate>();
			Box(bolt.lightningCollider.gameObject, 3f, 0.2f, true); });
		// TeslaGun shares TeslaBall's weapon script but has its own manager and cooldowns.
		W(WeaponID.TeslaGun, typeof(TeslaGunWeaponManager), typeof(TeslaBallWeaponScript), "rs", (w, m) => {
			C<WeaponManager>(m).coolDownClick = C<WeaponManager>(m).coolDownAutoFire = new float[] { 0.5f, 0.4f }; });
		W(WeaponID.WolverineClaws, null, typeof(WolverineClawsWeaponScript), "t", (w, m) => {
			C<WolverineClawsWeaponScript>(w).clawCut = Effect(Template("ClawCutPS"), true);
			C<WeaponScript>(w).woundID = WoundID.Cut; });
		W(WeaponID.RandomWeaponGrenade, null, typeof(RandomWeaponGrenadeWeaponScript), "rs", (w, m) => {
			Blast(w, 50f);
			// Dumbbell, ScaryLantern and Rocket are registered above, so these loads find them.
			C<RandomWeaponGrenadeWeaponScript>(w).spawnablePrefabs = new GameObject[] { Weapon(WeaponID.Dumbbell), Weapon(WeaponID.ScaryLantern), Weapon(WeaponID.Rocket) }; });
		// The HUD's panels and labels, registered under HUD/ and MISC/ paths.
		Prefab("HUD/Panel", Template("Panel", typeof(PanelScript)));
		GameObject funding = Template("FundingPanel", typeof(FundingPanelScript));
		Part(funding, "CheapDeal", Vector3.zero);
		FundingPanelScript fundingScript = C<FundingPanelScript>(funding);
		// The buy button gets corners, a 0.6 x 0.2 trigger matching the corner spread, and filled
		// fields.
		GameObject buy = Corners(Part(funding, "buyButton", Vector3.zero), typeof(BuyButtonScript));
		Box(buy, 0.6f, 0.2f, true);
		Fill(buy);
		fundingScript.buyButton = C<BuyButtonScript>(buy);
		// The free-coin and free-diamond buttons each sit one level down under a named holder.
		fundingScript.freeCoinButton = Part(Part(funding, "FreeCoin", Vector3.zero), "freeCoinButton", Vector3.zero, typeof(UIButton)).GetComponent<UIButton>();
		fundingScript.freeDiamondButton = Part(Part(funding, "FreeDiamond", Vector3.zero), "freeDiamondButton", Vector3.zero, typeof(UIButton)).GetComponent<UIButton>();
		Prefab("HUD/FundingPanel", funding);
		Prefab("HUD/BankMenuItem", Template("BankMenuItem", typeof(BankMenuItemScript)));
		Prefab("HUD/HotIcon", Sprite(Template("HotIcon")));
		Prefab("HUD/CrossoutLinePrefab", Sprite(Template("CrossoutLine")));
		// Each of the three paths gets its own label object from a new template.
		foreach (string path in new string[] { "HUD/IapBonusRewardDiamondTextPrefab", "HUD/IapBonusRewardCoinTextPrefab", "MISC/IapBonusRewardTextPrefab" })
			Prefab(path, Template("IapBonusRewardText", typeof(SpriteText)));
	}

	// A button whose star trail runs round its four corners, 0.6 x 0.2 units.
	static GameObject Corners(GameObject iGO, Type iScript)
	{
		Component script = iGO.AddComponent(iScript);
		string[] corners = { "topLeft", "topRight", "bottomLeft", "bottomRight" };
		// Corners alternate left and right on i % 2 and top and bottom on i < 2: i = 0 gives
		// topLeft at (-0.3, 0.1), i = 3 bottomRight at (0.3, -0.1). Each point is stored by
		// reflection into the script field of the same name.
		for (int i = 0; i < 4; i++)
			iScript.GetField(corners[i]).SetValue(script, Part(iGO, corners[i], new Vector3(i % 2 * 0.6f - 0.3f, i < 2 ? 0.1f : -0.1f, 0f)).transform);
		return iGO;
	}

	static GameObject Prefab(string iPath, GameObject iGO)
	{
		// Filled before it is registered, so a load gets an object whose fields are already set.
		Fill(iGO);
		Resources.Add(iPath, iGO);
		return iGO;
	}

	// An explosive: its blast pushes with iForce and sets off detonatable objects (the display case).
	static WeaponScript Blast(GameObject iGO, float iForce)
	{
		WeaponScript script = C<WeaponScript>(iGO);
		script.explosionForce = iForce;
		script.canDetonateOtherObject = true;
		return script;
	}

	/// <summary>
	/// Every armed weapon gets damage 10 and 15 and coins per hit 2 and 3, two-entry arrays like
	/// the others.
	/// </summary>
	static void Arm(WeaponScript iScript, WeaponID iWeaponID)
	{
		iScript.weaponID = iWeaponID;
		iScript.damage = new float[] { 10f, 15f };
		iScript.coinsPerHit = new float[] { 2f, 3f };
	}

	static void W(WeaponID iWeaponID, Type iManager, Type iWeapon, string iKit, Action<GameObject, GameObject> iSetup)
	{
		GameObject weapon = Sprite(Template(iWeaponID.ToString()));
		Arm((WeaponScript)weapon.AddComponent(iWeapon), iWeaponID);
		// Any of r, k or f makes a body: k makes it kinematic and f turns gravity off, so "ft"
		// gives a floating body.
		if (iKit.IndexOfAny(new char[] { 'r', 'k', 'f' }) >= 0)
		{
			Rigidbody body = weapon.AddComponent<Rigidbody>();
			body.isKinematic = iKit.Contains("k");
			body.useGravity = !iKit.Contains("f");
		}
		// A single 0.2 square box, a trigger if the kit has t, otherwise solid.
		if (iKit.Contains("b") || iKit.Contains("t"))
			Box(weapon, 0.2f, 0.2f, iKit.Contains("t"));
		if (iKit.Contains("s"))
			weapon.AddComponent<SphereCollider>().radius = 0.06f;
		if (iKit.Contains("d"))
			weapon.AddComponent<DraggableObject>();
		// Every weapon gets a manager prefab, a sprite named after the ID plus "Manager", carrying
		// iManager or the base WeaponManager.
		GameObject manager = Sprite(Template(iWeaponID + "Manager"));
		manager.AddComponent(iManager ?? typeof(WeaponManager));
		// Setup runs before both are registered, so Fill in Prefab sees what it set and fills only
		// the rest.
		if (iSetup != null)
			iSetup(weapon, manager);
		Prefab("Weapons/" + iWeaponID, weapon);
		Prefab("WeaponManagers/" + iWeaponID, manager);
	}

	public static GameObject Weapon(WeaponID iWeaponID)
	{
		// Loads by the same path that W registers.
		return Resources.Load<GameObject>("Weapons/" + iWeaponID);
	}

	// A placeholder particle effect; its AutoDestroyObject removes it 2 s after it is made when
	// iExpires (a prefab's copies), else once a script enables it.
	static GameObject Effect(GameObject iGO, bool iExpires = false)
	{
		iGO.AddComponent<ParticleSystem>();
		iGO.AddComponent<ParticleEmitter>();
		iGO.AddComponent<AutoDestroyObject>().enabled = iExpires;
		return iGO;
	}

	/// <summary>
	/// Gives every unset public field of iGO's scripts a blank stand-in: a prefab ("...Prefab",
	/// "explosion...") an effect that expires 2 s after it is made; an effect ("...PS"), sprite or
	/// point a child named after the field; a component a child holding it (filled in turn); a
	/// sound a silent one. Null array entries are filled the same way; an empty sound list gets one
	/// sound, an empty colour list three. A manager's weaponPrefab is left to WeaponManager.Start.
	/// </summary>
	public static void Fill(GameObject iGO)
	{
		foreach (MonoBehaviour script in iGO.GetComponents<MonoBehaviour>())
		{
			// tk2d's sprite scripts are skipped, so their public fields are left as they are.
			if (script is tk2dBaseSprite || script is tk2dSpriteCollectionData)
				continue;
			// Only public instance fields are visited, inherited ones included.
			foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				Type type = field.FieldType;
				object value = field.GetValue(script);
				if (field.Name == "weaponPrefab")
					continue;
				// Checks run in order. An empty Color[] or AudioClip[] gets a fresh list, and
				// other arrays get each null entry filled in place under the field name plus its
				// index. A null field, or a Unity object that compares false because it was
				// destroyed, gets a new value, while value-type fields are never null and are left
				// alone.
				if (type == typeof(Color[]) && ((Array)value).Length == 0)
					field.SetValue(script, new Color[] { Color.red, Color.green, Color.blue });
				else if (type == typeof(AudioClip[]) && ((Array)value).Length == 0)
					field.SetValue(script, new AudioClip[] { Clip(field.Name) });
				else if (type.IsArray && value != null)
				{
					Array array = (Array)value;
					for (int i = 0; i < array.Length; i++)
						if (array.GetValue(i) == null)
							array.SetValue(Stand(type.GetElementType(), field.Name + i, iGO), i);
				}
				else if (value == null || value is UnityEngine.Object o && !o)
					field.SetValue(script, Stand(type, field.Name, iGO));
			}
		}
	}

	static object Stand(Type iType, string iName, GameObject iOwner)
	{
		// Order matters: a GameObject whose name holds "Prefab" or "xplosion" becomes an expiring
		// template before the general GameObject case can make it a child.
		if (iType == typeof(AudioClip))
			return Clip(iName);
		if (iType == typeof(GameObject) && (iName.Contains("Prefab") || iName.Contains("xplosion")))
			return Effect(Template(iName), true);
		// A name holding "PS" gets an effect child and any other name a sprite child, both named
		// after the field.
		if (iType == typeof(GameObject))
			return iName.Contains("PS") ? Effect(Part(iOwner, iName, Vector3.zero)) : Sprite(Part(iOwner, iName, Vector3.zero));
		if (iType == typeof(Transform))
			return Part(iOwner, iName, Vector3.zero).transform;
		// A tk2dSprite field reuses the owner's own sprite when it has one, else gets a sprite
		// child.
		if (iType == typeof(tk2dSprite) && iOwner.GetComponent<tk2dSprite>() != null)
			return iOwner.GetComponent<tk2dSprite>();
		if (iType == typeof(tk2dSprite))
			return Sprite(Part(iOwner, iName, Vector3.zero)).GetComponent<tk2dSprite>();
		if (iType == typeof(ParticleSystem))
			return Effect(Part(iOwner, iName, Vector3.zero)).GetComponent<ParticleSystem>();
		// Types that are not components, or are abstract, get null, so such fields stay null.
		if (!typeof(Component).IsAssignableFrom(iType) || iType.IsAbstract)
			return null;
		// Any other component is made on a new child named after the field and filled in turn, so
		// its own unset fields get objects too.
		GameObject holder = Part(iOwner, iName, Vector3.zero, iType);
		Fill(holder);
		return holder.GetComponent(iType);
	}
}
