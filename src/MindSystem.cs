/*
 * Loads thought and speech text from the "Data/Minds" JSON resource into two static dictionaries
 * keyed by id on first use, and shows them over a player through GUICanvasSoul. Entries are marked
 * used so a once-only line does not repeat. Speech goes through MultiplayerManager's local
 * transport command when a manager exists, and is shown locally otherwise. The used flags are the
 * only state saved: Seriazize writes count, id and flag for each dictionary, and Deserialize reads
 * them back, including older saves without counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// used is NonSerialized, so JsonUtility leaves it false on load; progress persists only through
/// Seriazize and Deserialize.
/// </summary>
[Serializable]
public class Think {
    public string id;
    public string text;
    [NonSerialized] public bool used;
}

[Serializable]
public class Speech {
    public string id;
    public string text;
    [NonSerialized] public bool used;
}

/// <summary>
/// Root shape of the JSON resource: arrays named think and speech.
/// </summary>
[Serializable]
public class Minds {
    public List<Think> think;
    public List<Speech> speech;
}

public class MindSystem {
    /// <summary>
    /// Entry counts assumed for saves older than the TheBorder format, which did not write counts.
    /// </summary>
    private const int LEGACY_THINK_AMOUNT = 103;
    private const int LEGACY_SPEECH_AMOUNT = 4;
    
    /// <summary>
    /// Makes Load run once, until Unload clears it.
    /// </summary>
    private static bool isLoaded;

    public static Dictionary<string, Think> thinks;
    public static Dictionary<string, Speech> speeches;

    public static void Load() {
        if (isLoaded) {
            return;
        }

        isLoaded = true;
        var file = Resources.Load<TextAsset>("Data/Minds").text;
        thinks = new Dictionary<string, Think>();
        speeches = new Dictionary<string, Speech>();

        var mindFile = JsonUtility.FromJson<Minds>(file);
        
        // When ids repeat, the first entry is kept.
        foreach (var think in mindFile.think) {
            if (!thinks.ContainsKey(think.id)) {
                thinks.Add(think.id, think);
            }
        }

        foreach (var speech in mindFile.speech) {
            if (!thinks.ContainsKey(speech.id)) {
                speeches.Add(speech.id, speech);
            }
        }
    }

    /// <summary>
    /// The next Load rereads the resource, which also resets every used flag to false.
    /// </summary>
    public static void Unload() {
        isLoaded = false;
        if (thinks != null) {
            thinks.Clear();
            thinks = null;
        }

        if (speeches != null) {
            speeches.Clear();
            speeches = null;
        }
    }

    /// <summary>
    /// Does nothing when the player is null or not local, the id is unknown or already used, or the
    /// ending is playing. Text goes through T(), with a creature-based replacer when the player has
    /// creature info. withSubs also shows subtitles under the translated speaker key, and once =
    /// false lets the thought repeat.
    /// </summary>
    public static void Think(string thinkId, Player player, bool once = true, bool withSubs = false, string speakerNameKey = null) {
        if (player == null) {
            Debug.Log($"Mind System: player is null, think id: {thinkId}");
            return;
        }
            
        Load();
        if (!player.isLocal || !thinks.ContainsKey(thinkId) || thinks[thinkId].used)
            return;

        if (GUICanvasSoul.Instance.isEnding)
            return;

        var think = player.creatures.CreatureInfo.HasValue
            ? thinks[thinkId].text.T(
                StringExtention.PlayersCreatureReplacer(player.creatures.CreatureInfo, player.GetComponent<Transport>()))
            : thinks[thinkId].text.T();

        GUICanvasSoul.Instance.InstMindObjectMind(player.gameObject, think);

        if (withSubs)
            GUICanvasSoul.Instance.GameInterface.SubtitlesController.ShowSubtitles(speakerNameKey.T(), think);

        // Marked used only after it is shown, so a blocked call does not use up the thought.
        if (once) {
            thinks[thinkId].used = true;
        }
    }

    /// <summary>
    /// With a MultiplayerManager present, the speech is sent as a command with the local
    /// transport's netId and is not marked used here.
    /// </summary>
    public static void Speech(string speechId, Player player, bool once = true) {
        Load();
        
        if (player == null) {
            Debug.Log($"Mind System: player is null, speech id: {speechId}");
            return;
        }
        
        if (MultiplayerManager.instance) {
            MultiplayerManager.instance.localTransport.CallCmd_Speech(MultiplayerManager.instance.localTransport.netId, speechId);
        } else {
            LocalSpeech(speechId, once);
        }
    }

    /// <summary>
    /// Always shows over Player.local and indexes directly without calling Load, so the
    /// dictionaries must be loaded and the id must exist.
    /// </summary>
    public static void LocalSpeech(string speechID, bool once = true) {
        if (speeches[speechID].used == false) {
            GUICanvasSoul.Instance.InstMindObjectSpeech(Player.local.gameObject, speeches[speechID].text.T());
        }
            
        if (once) {
            speeches[speechID].used = true;
        }
    }

    /// <summary>
    /// Same as LocalSpeech but shown over the given player's object, and it loads the data first.
    /// </summary>
    public static void MultiplayerSpeech(string speechId, Player player, bool once = true) {
        Load();
        if (player == null) {
            Debug.Log($"Mind System: player is null, speech id: {speechId}");
            return;
        }
            
        if (speeches[speechId].used == false) {
            GUICanvasSoul.Instance.InstMindObjectSpeech(player.gameObject, speeches[speechId].text.T());
        }

        if (once) {
            speeches[speechId].used = true;
        }
    }
    
    /// <summary>
    /// Maps creature names to their Meet thought; unknown names do nothing.
    /// </summary>
    public static void Creature(string creature, Player player) {
        switch (creature) {
            case "Wolf":
                Think("MeetWolf", player);
                break;
            case "WolfLeader":
                Think("MeetWolfLeader", player);
                break;
            case "Bear":
                Think("MeetBear", player);
                break;
            case "WhiteBear":
                Think("MeetWhiteBear", player);
                break;
            case "WolfMutant":
                Think("MeetWolfMutant", player);
                break;
            case "Drujok":
                Think("MeetDrujok", player);
                break;
            case "Mutant":
                Think("MeetMutant", player);
                break;
            case "Isaac":
                Think("MeetIsaac", player);
                break;
            case "Yeti":
                Think("MeetYeti", player);
                break;
            case "Smokeguy":
                Think("MeetSmokeguy", player);
                break;
            case "Sentinel":
                Think("MeetSentinel", player);
                break;
        }
    }

    /// <summary>
    /// Format: an int count, then a string id and a bool per thought; then the same for speeches,
    /// in dictionary order.
    /// </summary>
    public static void Seriazize(BinaryWriter writer) {
        Load();

        writer.Write(thinks.Count);
        foreach (var _pair in thinks) {
            writer.Write(_pair.Key);
            writer.Write(_pair.Value.used);
        }

        writer.Write(speeches.Count);
        foreach (var _pair in speeches) {
            writer.Write(_pair.Key);
            writer.Write(_pair.Value.used);
        }
    }

    public static void Deserialize(BinaryReader reader, Save.FormatVersion saveVersion) {
        Load();
        
        // Carry a legacy entry from the think loop into the speech loop.
        string tempStr = null;
        bool tempBool = false;

        try {
            Debug.Log("Deserializing mind system");
            
            int thinkAmount;
            if (saveVersion >= Save.FormatVersion.TheBorder) {
                thinkAmount = reader.ReadInt32();
                Debug.Log($"Got think amount: {thinkAmount}");
            } else {
                // Example: in a legacy save with 103 thought slots, if the 100th id is unknown it
                // is carried over, and the speech loop applies it plus 3 more read entries to fill
                // 4 slots.
                thinkAmount = LEGACY_THINK_AMOUNT;
                Debug.Log($"Using legacy think amount: {thinkAmount}");
            }
            
            for (int i = 0; i < thinkAmount; i++) {
                var id = reader.ReadString();
                var used = reader.ReadBoolean();
                Debug.Log($"Mind think {id} used {used}");
                // Old saves wrote thoughts and speeches without counts, so an unknown id here may
                // be the first speech; it is kept and applied in the speech loop. Counted saves
                // just skip a think that is no longer known.
                if (!thinks.ContainsKey(id)) {
                    if (saveVersion >= Save.FormatVersion.TheBorder) {
                        continue;
                    }
                    tempStr = id;
                    tempBool = used;
                    
                    break;
                }

                // Overwrites the flag of a known thought; thoughts absent from the save keep their
                // current flag.
                thinks[id].used = used;
            }
            
            int speechAmount;
            if (saveVersion >= Save.FormatVersion.TheBorder) {
                speechAmount = reader.ReadInt32();
                Debug.Log($"Got speech amount: {speechAmount}");
            } else {
                speechAmount = LEGACY_SPEECH_AMOUNT;
                Debug.Log($"Using legacy speech amount: {speechAmount}");
            }
            
            for (int i = 0; i < speechAmount; i++) {
                // Applies the carried entry in place of a read, so it counts toward speechAmount.
                if (tempStr != null && speeches.ContainsKey(tempStr)) {
                    speeches[tempStr].used = tempBool;
                    tempStr = null;
                    continue;
                }

                // Also reached when the carried id is not a known speech; that entry is then never
                // applied and each slot reads from the stream.
                var id = reader.ReadString();
                var used = reader.ReadBoolean();
                Debug.Log($"Mind speech {id} used {used}");

                if (speeches.ContainsKey(id)) {
                    speeches[id].used = used;
                }
            }

            Debug.Log("Mind system deserialized");
        } catch (EndOfStreamException exception) {
            Debug.Log("Some mind system data absent from the file.\n" +
            "Exception: " + exception);
        }
    }
}
