using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds the key bound to each InputAction. Bindings start from the defaults below, are kept in
/// PlayerPrefs under "KeyBind:" + action name and read back on the next start. Binding a key that
/// another action uses gives that action the old key, so no key drives two actions.
/// </summary>
public class KeyBindManager
{
	private static KeyBindManager instance;

	public static KeyBindManager Instance
	{
		get { return instance ?? (instance = new KeyBindManager()); }
	}

	private const string SAVE_PREFIX = "KeyBind:";

	private static readonly Dictionary<InputAction, KeyCode> defaults = new Dictionary<InputAction, KeyCode>()
	{
		{ InputAction.Up, KeyCode.W },
		{ InputAction.Down, KeyCode.S },
		{ InputAction.Left, KeyCode.A },
		{ InputAction.Right, KeyCode.D },
		{ InputAction.Use, KeyCode.F },
		{ InputAction.Equipment, KeyCode.C },
		{ InputAction.Build, KeyCode.B },
		{ InputAction.Map, KeyCode.M },
		{ InputAction.Journal, KeyCode.J },
		{ InputAction.Chat, KeyCode.Return },
		{ InputAction.PlayerList, KeyCode.Tab },
		{ InputAction.RotateLeft, KeyCode.Q },
		{ InputAction.RotateRight, KeyCode.E },
		{ InputAction.SwapWeapons, KeyCode.X },
		{ InputAction.Sprint, KeyCode.LeftShift },
		{ InputAction.OpenInventory, KeyCode.I },
		{ InputAction.MoveToCursor, KeyCode.Mouse2 },
		{ InputAction.LeftAction, KeyCode.Mouse0 },
		{ InputAction.RightAction, KeyCode.Mouse1 },
		{ InputAction.Back, KeyCode.Escape },
		{ InputAction.Console, KeyCode.BackQuote },
		{ InputAction.Drop, KeyCode.G },
		{ InputAction.LockTarget, KeyCode.Z },
		{ InputAction.PickNextTarget, KeyCode.V },
	};

	/// <summary>
	/// Keys a player may bind, in the order a held key is looked for while rebinding.
	/// </summary>
	public static readonly IEnumerable<KeyCode> AcceptableKeycodes =
		Enumerable.Range((int)KeyCode.A, 26).Select(k => (KeyCode)k)
		.Concat(Enumerable.Range((int)KeyCode.Alpha0, 10).Select(k => (KeyCode)k))
		.Concat(new[]
		{
			KeyCode.Space, KeyCode.Tab, KeyCode.Return, KeyCode.Backspace, KeyCode.BackQuote,
			KeyCode.LeftShift, KeyCode.RightShift, KeyCode.LeftControl, KeyCode.RightControl,
			KeyCode.LeftAlt, KeyCode.RightAlt, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow,
			KeyCode.RightArrow, KeyCode.Mouse0, KeyCode.Mouse1, KeyCode.Mouse2,
		}).ToArray();

	public event Action MappingUpdated = () => { };

	private readonly Dictionary<InputAction, KeyCode> bindings = new Dictionary<InputAction, KeyCode>();

	private KeyBindManager()
	{
		foreach (InputAction action in Enum.GetValues(typeof(InputAction)))
		{
			KeyCode code;
			defaults.TryGetValue(action, out code);
			bindings[action] = (KeyCode)PlayerPrefs.GetInt(SAVE_PREFIX + action, (int)code);
		}
	}

	/// <summary>
	/// The actions shown in the controls tab. Console and Back stay on their fixed keys.
	/// </summary>
	public static IEnumerable<InputAction> GetAssignableActions()
	{
		return defaults.Keys.Where(a => a != InputAction.Console && a != InputAction.Back);
	}

	/// <summary>
	/// The key currently bound to the action: the saved binding, else the default.
	/// </summary>
	public KeyCode GetDefaultKeyCode(InputAction action)
	{
		KeyCode code;
		return bindings.TryGetValue(action, out code) ? code : KeyCode.None;
	}

	public void SetKeyCode(InputAction action, KeyCode code)
	{
		KeyCode old = GetDefaultKeyCode(action);
		if (old == code)
			return;

		foreach (var other in bindings.Where(b => b.Value == code && b.Key != action).Select(b => b.Key).ToList())
			Store(other, old);
		Store(action, code);
		PlayerPrefs.Save();
		MappingUpdated();
	}

	private void Store(InputAction action, KeyCode code)
	{
		bindings[action] = code;
		PlayerPrefs.SetInt(SAVE_PREFIX + action, (int)code);
	}

	public bool GetKey(InputAction action)
	{
		return Input.GetKey(GetDefaultKeyCode(action));
	}

	public bool GetKeyUp(InputAction action)
	{
		return Input.GetKeyUp(GetDefaultKeyCode(action));
	}

	public string ActionHint(InputAction action)
	{
		return ("Options:Controls:" + action).T();
	}

	public string KeyHint(InputAction action)
	{
		return KeyHint(GetDefaultKeyCode(action));
	}

	public string ShortKeyHint(InputAction action)
	{
		return KeyName(GetDefaultKeyCode(action), true);
	}

	public string KeyHint(KeyCode code)
	{
		return KeyName(code, false);
	}

	private static string KeyName(KeyCode code, bool shortName)
	{
		if (code >= KeyCode.Alpha0 && code <= KeyCode.Alpha9)
			return (code - KeyCode.Alpha0).ToString();
		switch (code)
		{
			case KeyCode.None: return string.Empty;
			case KeyCode.Mouse0: return shortName ? "LMB" : "Left Mouse Button";
			case KeyCode.Mouse1: return shortName ? "RMB" : "Right Mouse Button";
			case KeyCode.Mouse2: return shortName ? "MMB" : "Middle Mouse Button";
			case KeyCode.Return: return "Enter";
			case KeyCode.Escape: return "Esc";
			case KeyCode.BackQuote: return "`";
			case KeyCode.LeftShift: return shortName ? "LShift" : "Left Shift";
			case KeyCode.RightShift: return shortName ? "RShift" : "Right Shift";
			case KeyCode.LeftControl: return shortName ? "LCtrl" : "Left Ctrl";
			case KeyCode.RightControl: return shortName ? "RCtrl" : "Right Ctrl";
			case KeyCode.LeftAlt: return shortName ? "LAlt" : "Left Alt";
			case KeyCode.RightAlt: return shortName ? "RAlt" : "Right Alt";
			case KeyCode.UpArrow: return "Up";
			case KeyCode.DownArrow: return "Down";
			case KeyCode.LeftArrow: return "Left";
			case KeyCode.RightArrow: return "Right";
			default: return code.ToString();
		}
	}
}
