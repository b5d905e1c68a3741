// The start: the commands a person or the device gives the running game, one a line. They stand
// only for what happens outside the game (time passing, buttons, tilt, touches, keys, the app
// going to the background, the network); the game does all its own work.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Runs one command line and returns what it prints. Commands:
///   frames N               run N frames (1/60 s of game time each)
///   seconds S              run S seconds of frames
///   press Target.Method    press a button: Method is sent to the object of the active Target
///                          component (Type, Type#n) or the active object named or pathed Target
///   tilt X                 tilt the device (acceleration x), kept until changed
///   touch X Y / drag X Y   put a finger down / move it (screen pixels), one frame
///   release                lift the finger, one frame
///   swipe Target DX DY     a finger goes down on the target's object, moves DX DY, lifts (3 frames)
///   slide Target V         drags the slider on the target's object to V (0 to 1), one frame
///   type Type.field text   tap the UIInput in Type's field, type text and press Done, one frame
///   keyboard text          type text into the open on-screen keyboard and press Done, one frame
///   escape                 the Escape (Android back) key, one frame
///   pause / resume         the app goes to the background / comes back
///   network off|on         the device loses / gets its internet connection
///   quit                   the app is closed (OnApplicationQuit, saves), the host ends
///   show                   prints what the screen shows
/// Lines that are empty or start with '#' are skipped.
/// </summary>
public static class HostCommands
{
	#region Variables
	private static Vector2 m_touchPosition;
	private static bool m_ended;
	private static readonly CultureInfo m_culture = CultureInfo.InvariantCulture;
	#endregion

	#region Properties
	/// <summary>
	/// True after `quit`, or once the game asked to quit.
	/// </summary>
	public static bool Ended
	{
		get { return m_ended || EngineLoop.QuitRequested; }
	}
	#endregion

	#region Run
	/// <summary>
	/// Forgets the finger and the quit state (with a new engine).
	/// </summary>
	public static void Reset()
	{
		m_touchPosition = Vector2.zero;
		m_ended = false;
	}

	/// <summary>
	/// Runs one command; the returned text ends with a newline when not empty.
	/// </summary>
	public static string Run(string InLine)
	{
		if (InLine == null)
		{
			return "";
		}
		string line = InLine.Trim();
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return "";
		}

		string command = line;
		string rest = "";
		int space = line.IndexOf(' ');
		if (space > 0)
		{
			command = line.Substring(0, space);
			rest = line.Substring(space + 1).Trim();
		}

		try
		{
			switch (command.ToLowerInvariant())
			{
				case "frames":
					EngineLoop.Frames(ParseInt(rest));
					return "";
				case "seconds":
					EngineLoop.Seconds(ParseFloat(rest));
					return "";
				case "press":
					return Press(rest);
				case "tilt":
					Input.SetAcceleration(new Vector3(ParseFloat(rest), 0f, 0f));
					return "";
				case "touch":
					return Touch(TouchPhase.Began, rest);
				case "drag":
					return Touch(TouchPhase.Moved, rest);
				case "swipe":
					return Swipe(rest);
				case "slide":
					return Slide(rest);
				case "release":
					Input.SetTouch(TouchPhase.Ended, m_touchPosition);
					EngineLoop.Frame();
					return "";
				case "type":
					return TypeInto(rest);
				case "keyboard":
					return Keyboard(rest);
				case "escape":
					Input.PressKey(KeyCode.Escape);
					EngineLoop.Frame();
					return "";
				case "pause":
					EngineLoop.ApplicationPause(true);
					return "";
				case "resume":
					EngineLoop.ApplicationPause(false);
					return "";
				case "network":
					return Network(rest);
				case "quit":
					EngineLoop.ApplicationQuit();
					m_ended = true;
					return "";
				case "show":
					return Show();
				default:
					return "error: unknown command '" + command + "'\n";
			}
		}
		catch (FormatException e)
		{
			return "error: " + e.Message + "\n";
		}
	}
	#endregion

	#region Commands
	/// <summary>
	/// "Target.Method": the button's message, sent to the target's object. The target is a class
	/// name (the first active component of it; "Type#2" the third), or the name or path
	/// ("root/child") of an active object, for buttons that share a class.
	/// </summary>
	private static string Press(string InArgument)
	{
		int dot = InArgument.LastIndexOf('.');
		if (dot <= 0 || dot == InArgument.Length - 1)
		{
			throw new FormatException("press needs Type.Method, got '" + InArgument + "'");
		}
		string target = InArgument.Substring(0, dot);
		string method = InArgument.Substring(dot + 1);

		GameObject targetObject = FindTarget(target);
		if (targetObject == null)
		{
			return "error: nothing active called " + target + "\n";
		}
		targetObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		return "";
	}

	/// <summary>
	/// The object of "Type", "Type#n" (the n-th active one, from 0) or an object name or path.
	/// </summary>
	public static GameObject FindTarget(string InTarget)
	{
		string typeName = InTarget;
		int index = 0;
		int hash = InTarget.LastIndexOf('#');
		if (hash > 0)
		{
			typeName = InTarget.Substring(0, hash);
			index = ParseInt(InTarget.Substring(hash + 1));
		}
		List<Component> found = FindActiveAll(typeName);
		if (index < found.Count)
		{
			return found[index].gameObject;
		}
		if (hash < 0)
		{
			return GameObject.Find(InTarget);
		}
		return null;
	}

	private static string Touch(TouchPhase InPhase, string InArgument)
	{
		string[] parts = Split(InArgument);
		if (parts.Length != 2)
		{
			throw new FormatException("touch and drag need X Y");
		}
		m_touchPosition = new Vector2(ParseFloat(parts[0]), ParseFloat(parts[1]));
		Input.SetTouch(InPhase, m_touchPosition);
		EngineLoop.Frame();
		return "";
	}

	/// <summary>
	/// The UI camera's press, drag and release events on one object, a frame each.
	/// </summary>
	private static string Swipe(string InArgument)
	{
		string[] parts = Split(InArgument);
		if (parts.Length != 3)
		{
			throw new FormatException("swipe needs Target DX DY");
		}
		GameObject target = FindTarget(parts[0]);
		if (target == null)
		{
			return "error: nothing active called " + parts[0] + "\n";
		}
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
		target.SendMessage("OnDrag", new Vector2(ParseFloat(parts[1]), ParseFloat(parts[2])), SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
		return "";
	}

	/// <summary>
	/// "Target V": the finger drags the target's slider until it reads V.
	/// </summary>
	private static string Slide(string InArgument)
	{
		string[] parts = Split(InArgument);
		if (parts.Length != 2)
		{
			throw new FormatException("slide needs Target V");
		}
		GameObject target = FindTarget(parts[0]);
		UISlider slider = target != null ? target.GetComponent<UISlider>() : null;
		if (slider == null)
		{
			return "error: no active slider called " + parts[0] + "\n";
		}
		slider.sliderValue = ParseFloat(parts[1]);
		EngineLoop.Frame();
		return "";
	}

	/// <summary>
	/// "Type.field text": taps the UIInput held in the field (it takes the focus and opens the
	/// on-screen keyboard), types the text and presses Done.
	/// </summary>
	private static string TypeInto(string InArgument)
	{
		string target = InArgument;
		string text = "";
		int space = InArgument.IndexOf(' ');
		if (space > 0)
		{
			target = InArgument.Substring(0, space);
			text = InArgument.Substring(space + 1);
		}
		int dot = target.LastIndexOf('.');
		if (dot <= 0 || dot == target.Length - 1)
		{
			throw new FormatException("type needs Type.field text, got '" + InArgument + "'");
		}
		string typeName = target.Substring(0, dot);
		string fieldName = target.Substring(dot + 1);

		Component component = FindActive(typeName);
		if (component == null)
		{
			return "error: no active " + typeName + "\n";
		}
		FieldInfo field = FindField(component.GetType(), fieldName);
		UIInput input = field != null ? field.GetValue(component) as UIInput : null;
		if (input == null)
		{
			return "error: " + typeName + "." + fieldName + " is no UIInput\n";
		}
		if (!input.gameObject.activeInHierarchy)
		{
			return "error: " + typeName + "." + fieldName + " is not on screen\n";
		}

		input.gameObject.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		return Keyboard(text);
	}

	private static string Keyboard(string InText)
	{
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Current;
		if (keyboard == null || !keyboard.active)
		{
			return "error: no on-screen keyboard open\n";
		}
		keyboard.text = InText;
		keyboard.done = true;
		EngineLoop.Frame();
		return "";
	}

	private static string Network(string InArgument)
	{
		string value = InArgument.ToLowerInvariant();
		if (value == "on")
		{
			Application.SetInternetReachable(true);
			return "";
		}
		if (value == "off")
		{
			Application.SetInternetReachable(false);
			return "";
		}
		throw new FormatException("network needs on or off");
	}
	#endregion

	#region Show
	/// <summary>
	/// What the screen shows: the game state, height, score and gems, the open popups and panels,
	/// the toasts, the sliders, the volumes, and the text of every label on screen.
	/// </summary>
	public static string Show()
	{
		StringBuilder text = new StringBuilder();
		StatManager stats = Core.StatManager;
		GameManager gameManager = Core.GameManager;
		ObjectManager objects = gameManager != null ? gameManager.ObjectManager : null;

		text.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
		text.Append("state: ").Append(stats != null ? stats.LocalStateManager.ToString() : "-").Append('\n');
		if (objects != null && objects.LevelManager != null)
		{
			text.Append("height: ").Append((int)objects.LevelManager.HeightGainedInt).Append('\n');
			text.Append("score: ").Append(objects.LevelManager.GetScore()).Append('\n');
		}
		text.Append("gems: ").Append(stats != null ? ((int)stats.GetGems()).ToString(m_culture) : "-").Append('\n');
		if (objects != null && objects.Menu != null)
		{
			text.Append("mode: ").Append(objects.Menu.ModeIdx).Append('\n');
		}
		if (objects != null && objects.Player != null)
		{
			Actor_Player player = objects.Player;
			text.Append("player: ").Append(player.Alive ? "alive" : "dead");
			text.Append(" health ").Append(player.Health.ToString("0", m_culture));
			text.Append(" at ").Append(player.transform.position.x.ToString("0.00", m_culture));
			text.Append(",").Append(player.transform.position.y.ToString("0.00", m_culture));
			text.Append(" progress ").Append(player.ScreenProgress).Append('\n');
		}
		text.Append("panels: ").Append(Join(OpenPanels())).Append('\n');
		text.Append("toasts: ").Append(Join(Toasts(objects))).Append('\n');
		List<string> values = new List<string>();
		foreach (UISlider slider in UnityEngine.Object.FindObjectsOfType<UISlider>())
		{
			values.Add(PathOf(slider.transform) + " " + slider.sliderValue.ToString("0.00", m_culture));
		}
		text.Append("sliders: ").Append(Join(values)).Append('\n');
		values.Clear();
		foreach (string category in new string[] { "SFX", "Ambience", "Music" })
		{
			values.Add(category + " " + AudioController.GetCategoryVolume(category).ToString("0.00", m_culture));
		}
		text.Append("volumes: ").Append(Join(values)).Append('\n');
		text.Append("labels:\n");
		foreach (UILabel label in UnityEngine.Object.FindObjectsOfType<UILabel>())
		{
			if (string.IsNullOrEmpty(label.processedText))
			{
				continue;
			}
			// As shown: colour codes stripped, a password as stars.
			string shown = label.processedText;
			text.Append("  ").Append(PathOf(label.transform)).Append(": ").Append(shown.Replace("\n", "\\n")).Append('\n');
		}
		if (EngineLoop.ExceptionCount > 0)
		{
			text.Append("exceptions: ").Append(EngineLoop.ExceptionCount);
			if (EngineLoop.LastException != null)
			{
				text.Append(" (last: ").Append(EngineLoop.LastException.GetType().Name).Append(": ").Append(EngineLoop.LastException.Message).Append(')');
			}
			text.Append('\n');
		}
		return text.ToString();
	}

	/// <summary>
	/// The popups and panels on screen: active objects named after a popup or panel field, and the
	/// loading screen.
	/// </summary>
	private static List<string> OpenPanels()
	{
		List<string> panels = new List<string>();
		if (FindActive("UI_Loading") != null)
		{
			panels.Add("loading");
		}
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			string name = t.gameObject.name;
			if (name.StartsWith("m_popup") || GameScene.PanelNames.Contains(name))
			{
				panels.Add(name);
			}
		}
		return panels;
	}

	/// <summary>
	/// The toast on screen first (marked with *), then the queued ones.
	/// </summary>
	private static List<string> Toasts(ObjectManager InObjects)
	{
		List<string> toasts = new List<string>();
		if (InObjects == null || InObjects.Toast == null)
		{
			return toasts;
		}
		UI_Toast toast = InObjects.Toast;
		for (int i = 0; i < toast.m_toasts.Count; i++)
		{
			string key = toast.m_toasts[i].m_locKey;
			if (i == 0 && toast.m_tween != null && toast.m_tween.gameObject.activeInHierarchy)
			{
				key = "*" + key;
			}
			toasts.Add(key);
		}
		return toasts;
	}
	#endregion

	#region Helpers
	/// <summary>
	/// The first active component whose class (or a base class) has this name.
	/// </summary>
	public static Component FindActive(string InTypeName)
	{
		List<Component> found = FindActiveAll(InTypeName);
		return found.Count > 0 ? found[0] : null;
	}

	/// <summary>
	/// Every active component whose class (or a base class) has this name, in scene order.
	/// </summary>
	public static List<Component> FindActiveAll(string InTypeName)
	{
		List<Component> found = new List<Component>();
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
		{
			for (System.Type t = behaviour.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				if (t.Name == InTypeName)
				{
					found.Add(behaviour);
					break;
				}
			}
		}
		return found;
	}

	private static FieldInfo FindField(System.Type InType, string InName)
	{
		for (System.Type t = InType; t != null; t = t.BaseType)
		{
			FieldInfo field = t.GetField(InName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			if (field != null)
			{
				return field;
			}
		}
		return null;
	}

	private static string PathOf(Transform InTransform)
	{
		string path = InTransform.gameObject.name;
		for (Transform t = InTransform.parent; t != null; t = t.parent)
		{
			path = t.gameObject.name + "/" + path;
		}
		return path;
	}

	private static string Join(List<string> InItems)
	{
		return InItems.Count == 0 ? "-" : string.Join(", ", InItems.ToArray());
	}

	private static string[] Split(string InText)
	{
		return InText.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
	}

	private static int ParseInt(string InText)
	{
		int value;
		if (!int.TryParse(InText, NumberStyles.Integer, m_culture, out value) || value < 0)
		{
			throw new FormatException("'" + InText + "' is no count");
		}
		return value;
	}

	private static float ParseFloat(string InText)
	{
		float value;
		if (!float.TryParse(InText, NumberStyles.Float, m_culture, out value))
		{
			throw new FormatException("'" + InText + "' is no number");
		}
		return value;
	}
	#endregion
}
