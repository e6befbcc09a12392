/*
 * Keeps effect definitions from the Data/Effects XML resource in a static table. A runtime effect
 * copies one definition and builds one behaviour per child element. Perform starts the behaviours
 * on an actor and, when the duration is positive, starts a timer coroutine on the actor that calls
 * Finish(true). Finish stops the behaviours and raises onFinish. Queue, Stack, Recreate and the
 * other combining methods return either a replacement effect or null, adjusting this effect's
 * count or timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;
using System.Text.RegularExpressions;
using System.Globalization;

[Serializable]
public class Effect
{
	public delegate void Delegate(Effect effect);

	public event Delegate onFinish;

	public string id;
	public string baseId;
	public EffectType type;
	public string icon;
	public bool inPanel;
	public bool inPopup;
	public float duration;
	public float criticalPercent;

	public List<EffectBehaviour> behaviours;
	public List<Dictionary<string, string>> parameters;
	private Actor actor;

	private Coroutine finishing;

	private float startTime;

	private static string path = "Data/Effects";

	/// <summary>
	/// The infos getter fills the table through Load on first use. Unload clears it but leaves it
	/// non-null, so lookups then see an empty table until Load runs again.
	/// </summary>
	private static Dictionary<string, Effect> _infos;
	private static Dictionary<string, Effect> infos
	{
		get
		{
			return _infos != null ? _infos : Load();
		}
	}
	/// <summary>
	/// The tick length in seconds used by the timer, the aura and the conditional and block
	/// behaviours. waitUpdate shares a single WaitForSeconds of that length.
	/// </summary>
	public const float deltaTime = 0.5f;

	public static WaitForSeconds waitUpdate = new WaitForSeconds(Effect.deltaTime);

	private Effect()
	{
		behaviours = new List<EffectBehaviour>();
		parameters = new List<Dictionary<string, string>>();
		
		active = false;
		count = 1;
	}

	/// <summary>
	/// Throws for an id missing from the table, and CreateEffect turns that into null.
	/// </summary>
	private Effect(string effectId) : this()
	{
		if (!infos.ContainsKey(effectId))
			throw new ArgumentException("Effect not found: " + effectId);
		
		var effect = infos[effectId];
		id = effect.id;
		baseId = effect.baseId;
		type = effect.type;
		icon = effect.icon;
		inPanel = effect.inPanel;
		inPopup = effect.inPopup;
		duration = effect.duration;
		criticalPercent = effect.criticalPercent;
		foreach (var param in effect.parameters)
		{
			EffectBehaviour behave = null;
			// Behaviour constructors receive the definition's own parameter dictionaries, selected
			// by their "id" entry.
			switch (param["id"])
			{
				case "Stat":
					behave = new StatEffect(param);
					break;
				case "Block":
					behave = new BlockEffect(param);
					break;
				case "Action":
					behave = new ActionEffect(param);
					break;
				case "Conditional":
					behave = new ConditionalEffect(param);
					break;
				case "Additional":
					behave = new AdditionalEffect(param);
					break;
				case "Skill":
					behave = new SkillEffect(param);
					break;
			}
			behaviours.Add(behave);
		}
	}

	public bool flashing
	{
		// criticalPercent is stored as a fraction, so 25 in the XML makes the effect flash once a
		// quarter or less of its time remains.
		get { return percent <= criticalPercent; }
	}

	public bool enable { get; private set; }

	public bool active { get; private set; }

	public int count { get; private set;}

	public virtual float percent
	{
		get
		{
			if (!enable)
				return 0;
			
			if (duration > 0)
			{
				// Example: duration 10, started at time 100 and read at time 107, gives (100 + 10
				// - 107) / 10 = 0.3.
				return (startTime + duration - Time.time) / duration;
			}
			return 1;
		}
	}

	public static Effect CreateEffect(string effectId)
	{
		try
		{
			// DomesticateCreature gets a subclass. Any exception, such as an unknown id, returns
			// null.
			switch(effectId)
			{
				case "DomesticateCreature":
					return new DomesticateCreatureEffect(effectId);
				default:
					return new Effect(effectId);
			}
			
		} catch
		{
			return null;
		}
	}

	public string title
	{
		get
		{
			// For a Stack effect with count 3, " 3" is appended to the upper-cased text.
			return ("Effect:" + baseId)
				.T().ToUpper()
				+ (type == EffectType.Stack && count > 1 ? " " + count.ToString() : string.Empty);
		}
	}

	public static bool Has(string id)
	{
		return infos.ContainsKey(id);
	}

	public void Perform(Actor actor)
	{
		this.actor = actor;
		enable = active = true;
		foreach (var behaviour in behaviours)
		{
			behaviour.Perform(actor, duration);
		}
		if (duration > 0)
		{
			startTime = Time.time;
			finishing = actor.StartCoroutine(Finishing());
		}
		else
		{
			finishing = null;
		}
	}

	public void Active(bool isActive)
	{
		active = isActive;
		foreach (var behaviour in behaviours)
		{
			behaviour.active = isActive;
		}
	}

    protected virtual IEnumerator Finishing()
	{
		while (Time.time < startTime + duration)
		{
			yield return waitUpdate;
		}
		Finish(true);
	}

	/// <summary>
	/// count drops first. A Stack effect with count 3, finished without force, falls to 1 and
	/// re-adds baseId to the actor. A queued non-Stack effect with count 2 falls to 1 and keeps
	/// running. Forcing, or reaching 0, ends it.
	/// </summary>
	public void Finish(bool force = false)
	{
		count--;
        if (!force && count > 0 && type == EffectType.Stack)
		{
			count--;
			actor.AddEffect(baseId);
		}
        else if (count <= 0 || force)
		{
			// Stopping the timer keeps Finishing from calling Finish again later.
			if (finishing != null)
				actor.StopCoroutine(finishing);
			
			enable = active = false;
			foreach (var behaviour in behaviours)
			{
				behaviour.Done();
			}
			if (onFinish != null)
				onFinish(this);
		}
	}

	public Effect Single()
	{
		return null;
	}

	public Effect Queue()
	{
		// Each extra queued use is consumed by one non-forced Finish before the effect ends.
		count++;
		return null;
	}

	public Effect Adding()
	{
		return CreateEffect(id);
	}

	public Effect Stack()
	{
		// Example: baseId "Burn" with count 1 looks up "Burn2". If that exists, this effect is
		// ended and a new one with count 2 is returned. Otherwise, only the timer restarts.
		var stackId = baseId + (count > 0 ? (count + 1).ToString() : string.Empty);
		if (Has(stackId))
		{
			var newEffect = CreateEffect(stackId);
			newEffect.count = count + 1;
			Finish(true);

			return newEffect;
		}

		startTime = Time.time;
		return null;
	}

	public Effect Recreate()
	{
		// Ends this effect and returns a fresh copy of the same definition.
		Finish(true);
		return CreateEffect(id);
	}

	public Effect Increment()
	{
		if (actor == null)
			Debug.LogError("Can't increment skill effect! actor is null");
		else
			Perform(actor);
		return null;
	}

	/// <summary>
	/// percent follows the local player's creature satiety, so satiety 40 gives 0.4. Finishing ends
	/// at once, so only an explicit Finish ends this effect.
	/// </summary>
	private class DomesticateCreatureEffect : Effect
	{
		public DomesticateCreatureEffect(string effectId)
			: base(effectId)
		{}

		public override float percent
		{
			get
			{
				var info = Player.local.creatures.CreatureInfo;
				if (info == null)
					return 0;
				return info.Value.Satiety / 100f;
			}
		}

		protected override IEnumerator Finishing()
		{
			yield break;
		}
	}

	public static void Unload()
	{
		if (_infos != null)
			_infos.Clear();
	}

	/// <summary>
	/// Without modePicked, the table is rebuilt from Data/Effects. With modePicked, it reads
	/// Data/Effects plus the mode name (GameMode.Norm gives "Data/EffectsNorm") after loading the
	/// base file if needed. Matching ids are replaced and new ones added. In a base load, a
	/// duplicate id keeps its first entry.
	/// </summary>
	public static Dictionary<string, Effect> Load(bool modePicked = false, GameMode mode = GameMode.Norm)
	{
		if (!modePicked)
			_infos = new Dictionary<string, Effect>();
		else if (_infos == null)
			Load();

		var asset = UnityEngine.Resources.Load<TextAsset>(path + (modePicked ? mode.ToString() : string.Empty));
		var xml = asset.text;
		var doc = new XmlDocument();
		doc.InnerXml = xml;

		var effects = doc.GetElementsByTagName("Effect");

		foreach (XmlNode effectNode in effects)
		{
			Effect info = new Effect();
			foreach (XmlAttribute attr in effectNode.Attributes)
			{
				switch(attr.Name)
				{
					case "id":
						info.id = attr.Value;
						break;
					case "type":
						info.type = (EffectType)Enum.Parse(typeof(EffectType), attr.Value);
						break;
					case "icon":
						info.icon = attr.Value;
						break;
					case "inPopup":
						info.inPopup = bool.Parse(attr.Value);
						break;
					case "duration":
						info.duration = float.Parse(attr.Value, CultureInfo.InvariantCulture);
						break;
					case "criticalPercent":
						info.criticalPercent = float.Parse(attr.Value, CultureInfo.InvariantCulture) / 100.0f;
						break;
				}
			}
			// Removes every digit, so "Burn2" and "Burn12" share baseId "Burn", which Stack and
			// title build on.
			info.baseId = Regex.Replace(info.id, "[0-9]", string.Empty);
			// Only effects that have an icon are shown in the panel.
			info.inPanel = !string.IsNullOrEmpty(info.icon);
			foreach (XmlNode behaviour in effectNode.ChildNodes)
			{
				var parameters = new Dictionary<string, string>();
				foreach (XmlAttribute attr in behaviour.Attributes)
				{
					parameters.Add(attr.Name, attr.Value);
				}
				info.parameters.Add(parameters);
			}
			if (_infos.ContainsKey(info.id))
			{
				if (modePicked)
					_infos[info.id] = info;			
			}
			else
				_infos.Add(info.id, info);
		}
		return _infos;
	}
}
