/*
 * Localizes text keys and fills bracketed placeholders in the result. Every T overload ends in the
 * one taking value producers: it looks up the localized text, substitutes caller-supplied
 * placeholders first, then the built-in ones for key hints and the player's name, optionally
 * passing each value through a decorator such as the orange colour tag. The remaining members are
 * small helpers for chat output, enum parsing and string conversion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class StringExtention
{
	public const string USERNAME_KEY = "[username]";
	
	/// <summary>
	/// Each value is produced only when T runs, so key hints follow the bindings at that moment;
	/// [move] joins four direction hints.
	/// </summary>
	private static readonly Dictionary<string, System.Func<string>> defaultReplacers = new Dictionary<string, System.Func<string>>()
	{
		{ "[rotleft]", () => KeyBindManager.Instance.KeyHint(InputAction.RotateLeft) },
		{ "[rotright]", () => KeyBindManager.Instance.KeyHint(InputAction.RotateRight) },
		{ "[map]", () => KeyBindManager.Instance.KeyHint(InputAction.Map) },
		{ "[enter]", () => KeyBindManager.Instance.KeyHint(InputAction.Chat) },
		{ "[build]", () => KeyBindManager.Instance.KeyHint(InputAction.Build) },
		{ "[equip]", () => KeyBindManager.Instance.KeyHint(InputAction.Equipment) },
		{ "[move]", () => KeyBindManager.Instance.KeyHint(InputAction.Up) + KeyBindManager.Instance.KeyHint(InputAction.Down) + KeyBindManager.Instance.KeyHint(InputAction.Left) + KeyBindManager.Instance.KeyHint(InputAction.Right) },
		{ "[use]",      () => KeyBindManager.Instance.KeyHint(InputAction.Use) },
		{ "[username]", () => {
			// Prefers the local player's name from the multiplayer transports, then the local
			// player's id, then the literal "Player".
			if (MultiplayerManager.instance != null &&
			    MultiplayerManager.instance.allTransports != null &&
			    MultiplayerManager.instance.allTransports.Values != null) {
				var playerTransport = MultiplayerManager.instance.allTransports.Values
					.Where(t => t != null)
					.FirstOrDefault(t => t.isLocalPlayer);
				if (playerTransport != null) {
					return playerTransport.thisPlayerName;
				}
			}
				
			return Player.local == null ? "Player" : Player.local.id; 
		}},
	};

	public static string ColorOrangeDecorator(string keyHint) => $"<color=#{ColorUtility.ToHtmlStringRGBA(Singleton<ColorSystem>.GetInstance().GetColor("orange"))}>{keyHint}</color>";

	/// <summary>
	/// A null info gives an empty dictionary; the username entry is added only when a transport is
	/// given.
	/// </summary>
	public static Dictionary<string, string> PlayersCreatureReplacer(this DomesticateCreatureInfo? info, Transport transport) => 
		info is null
			? new Dictionary<string, string>()
			: transport != null 
				? new Dictionary<string, string>()
				{
					{ "[creature_name]", info.Value.Name },
					{ USERNAME_KEY, transport.thisPlayerName },
				}
				: 
				new Dictionary<string, string>()
				{
					{ "[creature_name]", info.Value.Name },
				};

	public static string T(this string key, System.Func<string, string> keyHintDecorator) => T(key, (Dictionary<string, string>)null, keyHintDecorator);

	public static string T(this string key, string replaceKey, string replaceValue) => T(key, new Dictionary<string, string>() { [replaceKey] = replaceValue }, null);
	
	/// <summary>
	/// Wraps each fixed string in a producer returning it, so plain dictionaries share the main
	/// path; a null dictionary stays null.
	/// </summary>
	public static string T(this string key, Dictionary<string, string> stringReplacers, System.Func<string, string> keyHintDecorator = null) => T(key, stringReplacers?.ToDictionary(x => x.Key, x => new System.Func<string>(() => x.Value)), keyHintDecorator);
	
	public static string T(
		this string key,
		Dictionary<string, System.Func<string>> overrideReplacers = null,
		System.Func<string, string> keyHintDecorator = null)
	{
		var sb = new StringBuilder(LocalizationSystem.GetInstance().GetText(key));
		// Overrides run first, so a caller's value for a placeholder such as [username] wins over
		// the default, and the decorator wraps override values too.
		ApplyReplacers(sb, overrideReplacers, keyHintDecorator);
		ApplyReplacers(sb, defaultReplacers, keyHintDecorator);
		return sb.ToString();
	}
	
	private static void ApplyReplacers(StringBuilder sb, Dictionary<string, System.Func<string>> replacers, System.Func<string, string> keyHintDecorator = null)
	{
		if (replacers is null)
			return;
			
		foreach (var rep in replacers)
		{
			// Every producer runs even when its placeholder does not appear in the text.
			var value = rep.Value.Invoke();
			if(keyHintDecorator != null)
				value = keyHintDecorator(value);
			sb.Replace(rep.Key, value);
		}
	}

	public static void ToChat(this string text) {
		if (GUICanvasSoul.Instance != null &&
		    GUICanvasSoul.Instance.GameInterface.GameChat != null) {
			GUICanvasSoul.Instance.GameInterface.GameChat.GameChatSystemMessage(text);
		}	
	}

	/// <summary>
	/// Returns defaultValue when parsing fails; Enum.TryParse is case-sensitive here and also
	/// accepts numeric strings.
	/// </summary>
	public static T TryParseEnum<T>(this string s, T defaultValue) where T : struct => System.Enum.TryParse(s, out T result) ? result : defaultValue;

	public static string S(this string text) => text;
	public static string S(this int text) => text.ToString();
	public static string S(this float text) => text.ToString();
	public static string S(this double text) => text.ToString();
	public static string S(this char text) => text.ToString();
}
