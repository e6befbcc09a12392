/*
 * Holds a static catalog of weapon stats read from the Data/Weapons XML resource, keyed by id. The
 * infos property loads the catalog on first use, and Info and Has read from it. Unload empties the
 * catalog without setting it to null, so lookups then find nothing until Load runs again. Each
 * Load rebuilds the dictionary and sets the shared hand weapon's run to Default.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

public class Weapon
{
    /// <summary>
    /// Used by Load to derive throw damage from min and max.
    /// </summary>
    public const float c_DefaultThrowDamageMultipler = 2.0f;
    public const float c_DefaultDurabilityCost = 1.0f;

    private static string path = "Data/Weapons";

    public string id;
    public float min = 0.0f;
    public float max = 0.0f;

    public float tmin = 0.0f;
    public float tmax = 0.0f;

	public float hitDbCost = c_DefaultDurabilityCost;
	public float throwDbCost = c_DefaultDurabilityCost;
    public float throwDbFailCost = c_DefaultDurabilityCost;

    public WeaponSound sound;

    public WeaponPlace place;

    public WeaponHit hit;
    public WeaponRun run = WeaponRun.Weapon;

    public bool isSplash;
    public bool isRange;

    public string[] ammos;

    private static Dictionary<string, Weapon> _infos;

    /// <summary>
    /// Bare-handed weapon: all damage is zero, and run stays Weapon until Load sets it to Default.
    /// </summary>
    public static Weapon hand = new Weapon();

    private Weapon()
    {
    }

    /// <summary>
    /// Animation
    /// </summary>
    public float hitAnimation { get { return (int)hit; } }
    /// <summary>
    /// Enum number as a float, e.g. an enum value of 2 gives 2.0.
    /// </summary>
    public float runAnimation { get { return (int)run; } }

    public static Weapon Info(string weaponId)
    {
        // Unknown ids log an error and give null, so callers must handle null.
        if (!infos.ContainsKey(weaponId))
        {
            Debug.LogError("Weapon not found: " + weaponId);
            return null;
        }
        return infos[weaponId];
    }

    public static bool Has(string weaponId)
    {
        return infos.ContainsKey(weaponId);
    }

    public static void Unload()
    {
        if (_infos != null)
        {
            _infos.Clear();
        }
    }

    public static Dictionary<string, Weapon> Load()
    {
        // Each call replaces the dictionary with a new one.
        _infos = new Dictionary<string, Weapon>();
        XmlDocument xml = new XmlDocument();
        xml.InnerXml = Resources.Load<TextAsset>(path).text;

        // Weapon elements are found at any depth in the document.
        XmlNodeList list = xml.GetElementsByTagName("Weapon");
        foreach (XmlNode i in list)
        {
            Weapon weapon = new Weapon();
            // Unknown attributes are skipped; floats parse with the invariant culture so "1.5"
            // reads the same in every locale, and enum names must match exactly or Enum.Parse
            // throws.
            foreach (XmlAttribute a in i.Attributes)
            {
                switch (a.Name)
                {
                    case "id": weapon.id = a.Value; break;
                    case "min":
                        weapon.min = float.Parse(a.Value, CultureInfo.InvariantCulture);
                        // A "min" attribute sets tmin and "max" sets tmax via the throw
                        // multiplier; explicit tmin or tmax attributes override this
                        // only when they come later in the element.
                        weapon.tmin = weapon.min * Weapon.c_DefaultThrowDamageMultipler;
                        break;
                    case "max":
                        // For example, max="10" gives max 10 and tmax 20.
                        weapon.max = float.Parse(a.Value, CultureInfo.InvariantCulture);
                        weapon.tmax = weapon.max * Weapon.c_DefaultThrowDamageMultipler;
                        break;
                    case "place": weapon.place = ((WeaponPlace)System.Enum.Parse(typeof(WeaponPlace), a.Value)); break;
                    case "hit": weapon.hit = ((WeaponHit)System.Enum.Parse(typeof(WeaponHit), a.Value)); break;
                    case "run": weapon.run = ((WeaponRun)System.Enum.Parse(typeof(WeaponRun), a.Value)); break;
                    case "sound": weapon.sound = ((WeaponSound)System.Enum.Parse(typeof(WeaponSound), a.Value)); break;
                    case "splash": weapon.isSplash = bool.Parse(a.Value); break;
                    case "range": weapon.isRange = bool.Parse(a.Value); break;
                    // Split on commas without trimming, so "a, b" gives "a" and " b".
                    case "ammos": weapon.ammos = a.Value.Split(','); break;
                    case "tmin": weapon.tmin = float.Parse(a.Value, CultureInfo.InvariantCulture); break;
                    case "tmax": weapon.tmax = float.Parse(a.Value, CultureInfo.InvariantCulture); break;
                    case "hitDbCost": weapon.hitDbCost = float.Parse(a.Value, CultureInfo.InvariantCulture); break;
                    case "throwDbCost": weapon.throwDbCost = float.Parse(a.Value, CultureInfo.InvariantCulture); break;
                    case "throwDbFailCost": weapon.throwDbFailCost = float.Parse(a.Value, CultureInfo.InvariantCulture); break;
                }
            }
            // Add throws on a repeated id, and on an element without an id, whose key would be
            // null.
            _infos.Add(weapon.id, weapon);
        }
        hand.run = WeaponRun.Default;
        return _infos;
    }

    private static Dictionary<string, Weapon> infos
    {
        get
        {
            // Loads the catalog on first access.
            return _infos != null ? _infos : Load();
        }
    }
}
