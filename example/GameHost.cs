/*
 * Turns text commands into play against the built scene. Execute splits a line into words and Run
 * picks a handler by the first word. The handlers fake touches, press buttons, call component
 * methods by reflection or advance time through EngineHost. After each command that does not
 * throw, Report compares boss HP, death, coins and diamonds with the values it kept last time, and
 * prints new panels and the analytics events and opened links past its saved counters. Stage sets
 * that remembered state whenever a scene is built, the constructor included, and everything
 * printed during a command is returned as one string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using GameAnalyticsSDK.Wrapper;
using UnityEngine;

/// <summary>
/// The host's command interpreter: each command plays touches or time into the engine's frame
/// loop, then tells what changed (boss HP and death, coins, diamonds, new panels, analytics
/// events, opened links). Execute returns all it printed, the game's own log lines included.
/// </summary>
public class GameHost
{
	/// <summary>
	/// Printed by help; the coordinates it describes are what P reads and what Finger projects
	/// through the main camera.
	/// </summary>
	const string HELP = "commands: help | stage <Arcade|CandyShop|FastFood> | weapon <WeaponID> | level <1|2>\n"
		+ "  tap <x> <y> | swipe <x1> <y1> <x2> <y2> | drag <object> <x> <y> [holdSeconds] | click <object>\n"
		+ "  wait <seconds> | send <object> <Component> <method> [args] | store | status | quit\n"
		+ "  (x, y: world units, (0, 0) the middle of the view, which is 4.27 x 3.2; <object> is an object's\n"
		+ "  name, name#n the n-th of that name from 0)";

	public StageID stageID;
	/// <summary>
	/// Baselines from the last Report or Stage; a value that changes and returns to the same number
	/// within one command prints nothing.
	/// </summary>
	float lastHP, lastCoins, lastDiamonds;
	bool lastDead;
	/// <summary>
	/// How many analytics events and opened links are already printed; Stage starts lastEvent at
	/// the current count, so events from building the scene are skipped, while lastURL restarts at
	/// 0.
	/// </summary>
	int lastEvent, lastURL;
	/// <summary>
	/// Instance IDs of panels already printed; Add returns false for a repeat, so each panel prints
	/// once per stage.
	/// </summary>
	readonly HashSet<int> seenPanels = new HashSet<int>();

	public GameHost(StageID iStage)
	{
		Stage(iStage);
	}

	/// <summary>
	/// Console.Out is swapped for a StringWriter for the whole command and restored in finally even
	/// on failure. An exception becomes an error line and skips Report, so changes made before it
	/// show after the next command that succeeds.
	/// </summary>
	public string Execute(string iLine)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			// Spaces and tabs both separate words and runs of them count once; an empty line gives
			// an empty array, which Run ignores.
			Run(iLine.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries));
			Report();
		}
		catch (Exception e)
		{
			Console.WriteLine("error: " + e.Message);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	void Run(string[] a)
	{
		// Only the command word is lower-cased; object and component names keep their case, while
		// enum words parse ignoring case.
		string command = a.Length > 0 ? a[0].ToLowerInvariant() : "";
		if (command == "" || command == "quit")
			return;
		// tap presses and releases at one point; swipe adds 5 moves between two points; drag
		// starts at the named object's position, makes 10 moves and holds for the optional fifth
		// word in seconds. A missing word throws IndexOutOfRangeException, printed as an error.
		if (command == "help")
			Console.WriteLine(HELP);
		else if (command == "stage")
			Stage((StageID)Enum.Parse(typeof(StageID), a[1], true));
		else if (command == "weapon")
		{
			// A frame runs between selecting and reading back, so the printed ID is what the game
			// reports after that frame.
			PlayScene.instance.SelectWeapon((WeaponID)Enum.Parse(typeof(WeaponID), a[1], true));
			EngineHost.Frame();
			Console.WriteLine("weapon " + PlayScene.instance.GetCurrentWeaponID());
		}
		else if (command == "level")
		{
			// weaponLevel counts from 0, so level 2 stores 1; no frame runs.
			PlayScene.instance.currentWeaponManager.weaponLevel = int.Parse(a[1]) - 1;
			Console.WriteLine("level " + a[1]);
		}
		else if (command == "tap")
			Touch(P(a, 1), P(a, 1), 0, 0f);
		else if (command == "swipe")
			Touch(P(a, 1), P(a, 3), 5, 0f);
		else if (command == "drag")
			Touch(Find(a[1]).transform.position, P(a, 2), 10, a.Length > 4 ? F(a[4]) : 0f);
		else if (command == "click")
			Click(Find(a[1]));
		else if (command == "wait")
			EngineHost.Run(F(a[1]));
		else if (command == "send")
			Send(Find(a[1]), a);
		else if (command == "store")
			Store();
		else if (command == "status")
			Console.WriteLine("stage " + stageID + ", weapon " + PlayScene.instance.GetCurrentWeaponID() + " level " + ((PlayScene.instance.currentWeaponManager ? PlayScene.instance.currentWeaponManager.weaponLevel : 0) + 1)
				+ ", boss HP " + GameScene.boss.currentHP + (GameScene.boss.IsBossDead() ? " (dead)" : "") + ", coins " + GameModel.instance.coins
				+ ", diamonds " + GameModel.instance.diamonds + ", hearts " + GameModel.instance.hearts + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
		else
			Console.WriteLine("unknown command '" + a[0] + "' (help lists them)");
	}

	/// <summary>
	/// Rebuilds and runs one frame before taking the baselines, so the next Report shows only what
	/// later commands change.
	/// </summary>
	void Stage(StageID iStage)
	{
		stageID = iStage;
		GameScene.Build(iStage);
		EngineHost.Frame();
		lastHP = GameScene.boss.currentHP;
		lastCoins = GameModel.instance.coins;
		lastDiamonds = GameModel.instance.diamonds;
		lastDead = false;
		lastEvent = GA_Wrapper.events.Count;
		lastURL = 0;
		seenPanels.Clear();
		Console.WriteLine("stage " + iStage + ": boss HP " + lastHP + ", coins " + lastCoins + ", diamonds " + lastDiamonds);
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any locale; bad text throws and is
	/// printed as an error.
	/// </summary>
	static float F(string iText)
	{
		return float.Parse(iText, CultureInfo.InvariantCulture);
	}

	static Vector3 P(string[] a, int i)
	{
		return new Vector3(F(a[i]), F(a[i + 1]), 0f);
	}

	// "name" or "name#n": the first or the n-th (from 0) active object of that name.
	static GameObject Find(string iName)
	{
		string[] parts = iName.Split('#');
		// The n in name#n counts in the order FindObjectsOfType returns; an unknown name leaves
		// the array empty, so even n = 0 throws below.
		GameObject[] all = Array.FindAll(UnityEngine.Object.FindObjectsOfType<GameObject>(), go => go.name == parts[0]);
		int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
		if (index >= all.Length)
			throw new ArgumentException("no object named " + iName);
		return all[index];
	}

	// One finger: down at iFrom, iSteps moves to iTo, held there iHold seconds, up at iTo.
	static void Touch(Vector3 iFrom, Vector3 iTo, int iSteps, float iHold)
	{
		// Each Finger call runs one EngineHost.Frame, so a touch takes 2 + iSteps frames plus the
		// held ones. With fixedDeltaTime 0.02, a hold of 0.05 loops at t = 0, 0.02 and 0.04, three
		// frames. Swipe's 5 moves fall at 0.2, 0.4 ... 1.0 of the way, the last on iTo; a tap's 0
		// steps skip the loop.
		Finger(iFrom, TouchPhase.Began);
		for (int i = 1; i <= iSteps; i++)
			Finger(Vector3.Lerp(iFrom, iTo, (float)i / iSteps), TouchPhase.Moved);
		for (float t = 0f; t < iHold; t += Time.fixedDeltaTime)
			Finger(iTo, TouchPhase.Stationary);
		Finger(iTo, TouchPhase.Ended);
	}

	/// <summary>
	/// z is set to 0 before projecting through Camera.main, and one frame runs per call, so each
	/// phase gets its own frame.
	/// </summary>
	public static void Finger(Vector3 iWorld, TouchPhase iPhase)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(iWorld.x, iWorld.y, 0f));
		Input.SetTouch(new Vector2(screen.x, screen.y), iPhase);
		EngineHost.Frame();
	}

	/// <summary>
	/// A UIButton wins over a stage object, which is only clicked while canClick is true; a frame
	/// runs either way.
	/// </summary>
	static void Click(GameObject iGO)
	{
		UIButton button = iGO.GetComponent<UIButton>();
		StageObjectScript stageObject = iGO.GetComponent<StageObjectScript>();
		if (button != null)
			button.Tap();
		else if (stageObject != null && stageObject.canClick)
			stageObject.ClickAction();
		else
			Console.WriteLine(iGO.name + " is not clickable now");
		EngineHost.Frame();
	}

	// Calls a public method of a component by name; arguments are converted to its parameter types.
	static void Send(GameObject iGO, string[] a)
	{
		Component component = iGO.GetComponent(a[2]);
		if (component == null)
			throw new ArgumentException(iGO.name + " has no " + a[2]);
		// a[2] names the component, a[3] the method, and the rest are arguments: "send <object>
		// <Component> <method> 1 2" gives count 2.
		int count = a.Length - 4;
		MethodInfo method = null;
		object[] args = null;
		// The first public method, inherited ones included, with that name and count whose words
		// all convert is chosen; method == null is tested first so a later overload cannot
		// overwrite args.
		foreach (MethodInfo candidate in component.GetType().GetMethods())
			if (method == null && candidate.Name == a[3] && candidate.GetParameters().Length == count && (args = Arguments(candidate, a)) != null)
				method = candidate;
		if (method == null)
			throw new ArgumentException(a[2] + " has no public " + a[3] + " taking these " + count + " arguments");
		// An IEnumerator result is started as a coroutine, which needs the component to be a
		// MonoBehaviour for the cast; other non-void results are printed.
		object result = method.Invoke(component, args);
		if (result is IEnumerator routine)
			((MonoBehaviour)component).StartCoroutine(routine);
		else if (method.ReturnType != typeof(void))
			Console.WriteLine(a[2] + "." + a[3] + " returned " + result);
		EngineHost.Frame();
	}

	// The arguments converted to iMethod's parameter types, or null when one does not convert.
	static object[] Arguments(MethodInfo iMethod, string[] a)
	{
		// Enums parse by name ignoring case, other types through Convert.ChangeType; a failed
		// conversion returns null so Send tries the next overload. A method without parameters
		// gets an empty array, which Send accepts.
		ParameterInfo[] parameters = iMethod.GetParameters();
		object[] args = new object[parameters.Length];
		try
		{
			for (int i = 0; i < args.Length; i++)
			{
				Type type = parameters[i].ParameterType;
				args[i] = type.IsEnum ? Enum.Parse(type, a[i + 4], true) : Convert.ChangeType(a[i + 4], type, CultureInfo.InvariantCulture);
			}
		}
		catch (Exception)
		{
			return null;
		}
		return args;
	}

	static void Store()
	{
		HUD hud = GameObject.Find("HUD").GetComponent<HUD>();
		hud.OpenMenuToTab(HUDTab.Store);
		EngineHost.Frame();
		foreach (BankMenuItemScript item in hud.bankItems)
		{
			// A promotion's total is a third text over the struck-through base amount.
			SpriteText[] texts = item.GetComponentsInChildren<SpriteText>();
			// The hint's n is the item's index in bankItems; a third SpriteText switches the line
			// to its promotion form.
			Console.WriteLine("  " + item.bankItemID + ": " + item.itemPrice.Text + " for " + (texts.Length > 2 ? texts[2].Text + " instead of " : "") + item.itemReward.Text
				+ (item.transform.Find("HotIcon(Clone)") ? ", hot" : "") + " (click clickArea#" + hud.bankItems.IndexOf(item) + ")");
		}
	}

	void Report()
	{
		BossScript boss = GameScene.boss;
		// Death is tracked apart from HP so a revival is reported too.
		if (boss.currentHP != lastHP)
			Console.WriteLine("boss HP " + lastHP + " -> " + boss.currentHP);
		if (boss.IsBossDead() != lastDead)
			Console.WriteLine(boss.IsBossDead() ? "boss died" : "boss revived");
		if (GameModel.instance.coins != lastCoins)
			Console.WriteLine("coins " + lastCoins + " -> " + GameModel.instance.coins);
		if (GameModel.instance.diamonds != lastDiamonds)
			Console.WriteLine("diamonds " + lastDiamonds + " -> " + GameModel.instance.diamonds);
		lastHP = boss.currentHP;
		lastDead = boss.IsBossDead();
		lastCoins = GameModel.instance.coins;
		lastDiamonds = GameModel.instance.diamonds;
		// Only panels present now are found, so one opened and closed within a single command is
		// never printed; an empty noText drops the slash.
		foreach (PanelScript panel in UnityEngine.Object.FindObjectsOfType<PanelScript>())
			if (seenPanels.Add(panel.GetInstanceID()))
				Console.WriteLine("panel: " + panel.title + " | " + panel.description + " [" + panel.okText + (panel.noText != "" ? "/" + panel.noText : "") + "]");
		foreach (FundingPanelScript panel in UnityEngine.Object.FindObjectsOfType<FundingPanelScript>())
			if (seenPanels.Add(panel.GetInstanceID()))
				Console.WriteLine("funding panel: " + panel.title.text + " | " + panel.description.text + " | " + panel.cheapestPrice.text + " for " + panel.cheapestReward.text + ", " + panel.valuePrice.text + " for " + panel.valueReward.text);
		// Prints events added since the last report and leaves lastEvent at the new count.
		for (; lastEvent < GA_Wrapper.events.Count; lastEvent++)
			Console.WriteLine("event: " + GA_Wrapper.events[lastEvent]);
		for (; lastURL < Application.openedURLs.Count; lastURL++)
			Console.WriteLine("link: " + Application.openedURLs[lastURL]);
	}
}
