using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

public class AudioSystem : Singleton<AudioSystem>
{
	public enum BackgroundSoundType
	{
		Night,
        Day,
        Battle,
		Weather
	}

    private const string pathFile = "Data/AudioList";

	private Dictionary<string, AudioClip>	clips = new Dictionary<string, AudioClip>();

	private Dictionary<string, Dictionary<string, string>>	actorsClips = new Dictionary<string, Dictionary<string, string>>();
	private Dictionary<string, string>	defaultClips = new Dictionary<string, string>();

    /// <summary>
    /// Runs on the first GetInstance call, so both the Data/Audios asset and the Data/AudioList
    /// text must exist in Resources by then.
    /// </summary>
    public AudioSystem()
	{
        LoadAllClips();
        ParseActorList();
	}

	private void	ParseActorList()
	{
        TextAsset text = Resources.Load<TextAsset>(pathFile);
        var xmlDoc = new XmlDocument();
        // With no resolver, external DTDs and entities in the list are not fetched.
        xmlDoc.XmlResolver = null;
        xmlDoc.InnerXml = text.text;
        XmlNodeList list = xmlDoc.GetElementsByTagName("SoundList");
        foreach (XmlNode sound in list)
		{
			foreach (XmlNode node in sound.ChildNodes)
			{
                // Any child of SoundList that is not named actor, whatever its name, is read as a
                // default sound.
                switch (node.Name.ToLower())
                {
                    case "actor":
                        ParseActorSounds(node);
                        break;
                    default:
                        ParseDefaulSounds(node);
                        break;
                }
            }
        }
	}
    private void LoadAllClips()
    {
        clips = new Dictionary<string, AudioClip>();
        foreach (var sound in AudioAssets.instance.clips)
        {
            // Dictionary.Add throws on a repeated id, which stops the singleton from being built.
            clips.Add(sound.id, sound.clip) ;
        }
    }

    private void	ParseDefaulSounds(XmlNode sound)
	{
        string id = string.Empty;
        string file = string.Empty;
        foreach (XmlAttribute attr in sound.Attributes)
        {
            switch (attr.Name)
            {
                case "id":
                    id = attr.Value;
                    break;
                case "file":
                    file = attr.Value;
                    break;
            }
        }

        // A missing attribute leaves an empty key or value. A repeated id throws.
        defaultClips.Add(id, file);
	}

    private void ParseActorSounds(XmlNode actor)
    {
        string id = string.Empty;
        foreach (XmlAttribute attr in actor.Attributes)
        {
            // Actor attribute names are matched case-insensitively, but the child attributes type
            // and file must match exactly.
            switch (attr.Name.ToLower())
            {
                case "id":
                    id = attr.Value;
                    break;
            }
        }
        actorsClips.Add(id, new Dictionary<string, string>());

        // Each child of an actor maps a sound type to a clip id. A repeated type within one actor
        // throws.
        foreach (XmlNode attr in actor)
        {
            string type = string.Empty;
            string file = string.Empty;
            foreach (XmlAttribute param in attr.Attributes)
            {
                switch (param.Name)
                {
                    case "type":
                        type = param.Value;
                        break;
                    case "file":
                        file = param.Value;
                        break;
                }
            }
            actorsClips[id].Add(type, file);
        }

    }

    private AudioClip[] LoadAllAudio(string directoryPath)
    {
        return Resources.LoadAll<AudioClip>(directoryPath);
    }

    /// <summary>
    /// An unknown sound id returns null, but a listed id whose clip is not in clips throws
    /// KeyNotFoundException.
    /// </summary>
    public AudioClip Clip(string sound)
    {
        if (!defaultClips.ContainsKey(sound))
            return null;
        return clips[defaultClips[sound]];
    }

    /// <summary>
    /// Unlike the one-key overload, a missing clip here logs an error and returns null.
    /// </summary>
    public AudioClip Clip(string id, string sound)
	{
		if (!actorsClips.ContainsKey(id))
			return null;
		if (!actorsClips[id].ContainsKey(sound))
			return null;

        string clipID = actorsClips[id][sound];
        if(!clips.ContainsKey(clipID))
        {
            Debug.LogError("Can't find audio clip " + clipID);
            return null;
        }
        return clips[actorsClips[id][sound]];
	}
}
