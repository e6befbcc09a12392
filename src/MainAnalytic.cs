/*
 * Sends named gameplay analytics events through Unity Analytics, each carrying the caller's values
 * plus defaults read from live game state. Each public event method builds a small dictionary of
 * event-specific values and passes it to SendEvent. SendEvent merges those values with the
 * generators registered in the static constructor, under a cap of ten parameters. Each generator
 * reads a player stat or the day count only while its owning object exists, and yields null
 * otherwise. SetUserID forwards an id to Analytics and keeps a copy in a static field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public static class MainAnalytic
{
    private static Dictionary<string, Func<object>> paramGenerators;
    private static string userId;

    static MainAnalytic()
    {
        // A curried guard: given a check, it returns a wrapper that turns a getter into one that
        // runs only while the check holds and returns null otherwise, so the generators never
        // dereference a missing Player.local or DayNightControl.Instance.
        var AddWithCheck = new Func<Func<bool>, Func<Func<object>, Func<object>>>(checker => getter =>
        {
            return () => checker() ? getter() : null;
        });

        var ifInGame = AddWithCheck(() => Player.local != null);
        var ifDayNightControl = AddWithCheck(() => DayNightControl.Instance != null);
        var ifSteamMatch = AddWithCheck(() => MultiplayerManager.instance != null && MultiplayerManager.instance.playersLobbyList != null);

        // this holds all default parameter generators
        // they will be used if set was not given this param via SetPlayerAnalyticProperty
        paramGenerators = new Dictionary<string, Func<object>>()
        {
            { "satiety", ifInGame(() => Player.local.satiety.value) },
            { "warm", ifInGame(() => Player.local.warm.value) },
            { "stamina", ifInGame(() => Player.local.stamina.value) },
            { "health", ifInGame(() => Player.local.Get(StatType.Health).value) },
            { "days_count", ifDayNightControl(() => DayNightControl.Instance.DayCount) },
        };
    }

    public static void SetUserID(string userId)
    {
        Debug.Log("Got analytics user id: " + userId);
        Analytics.SetUserId(userId);
        MainAnalytic.userId = userId;
    }

    /// <summary>
    /// Custom entries are copied first, up to the limit, and generators fill the remaining slots in
    /// the dictionary's enumeration order. With 8 custom values, only two generators are added;
    /// with 10 or more, none are, and any custom entries past the tenth are dropped.
    /// </summary>
    static void SendEvent(string eventName, IDictionary<string, object> customParams = null)
    {
        if (customParams == null)
        {
            // An empty dictionary lets the loop below run without a null check, so events with no
            // custom values carry only generated ones.
            customParams = new Dictionary<string, object>();
        }

        var parameters = new Dictionary<string, object>();

        // 10 is maximum some custom parameters we can pass
        int paramsLimit = 10, paramsGiven = 0;

        // first pass our custom parameters because they are more important then generated ones
        foreach (var pair in customParams)
        {
            if (paramsGiven == paramsLimit)
                break;

            parameters[pair.Key] = pair.Value;
            ++paramsGiven;
        }

        foreach (var pair in paramGenerators)
        {
            if (paramsGiven == paramsLimit)
                break;

            // A custom value with the same key as a generator wins; the generator is skipped and
            // does not count toward the limit.
            if (parameters.ContainsKey(pair.Key))
            {
                Debug.LogWarning("Analytics param generator overriden by custom parameter: " + pair.Key);
            }
            else
            {
                // The generator is invoked here, so the value reflects game state at send time,
                // and it is null when its guard fails.
                parameters[pair.Key] = pair.Value();
                ++paramsGiven;
            }
        }

        Debug.Log("Sending analytics event " + eventName);
        var info = Analytics.CustomEvent(eventName, parameters);
        // A failure is only logged; the caller gets no result and the event is not retried.
        if (info != AnalyticsResult.Ok)
        {
            Debug.LogWarning("Failure sending anlytics: " + info);
        }
    }

    public static void PlayerDied()
    {
        SendEvent("death");
    }

    public static void DayPassed()
    {
        SendEvent("day_passed");
    }

    public static void KilledMonster(string enemyId)
    {
        SendEvent("killed_monster", new Dictionary<string, object>()
        {
            { "enemy_id", enemyId },
        });
    }

    public static void KilledPlayer()
    {
        SendEvent("killed_player");
    }

    public static void LearnedSkill(Skill skill, int level)
    {
        // skill.id is read before sending, so a null skill throws here.
        SendEvent("learned_skill", new Dictionary<string, object>()
        {
            { "skill_id", skill.id },
            { "level", level },
        });
    }

    public static void RadiostationActivated()
    {
        SendEvent("radiostation_activated");
    }

    public static void TileOpened(Tile tile)
    {
        SendEvent("tile_opened", new Dictionary<string, object>()
        {
            { "index", tile.index },
            { "tile_id", tile.id },
        });
    }

    public static void QuestTaskComplete(Task task)
    {
        // Reads task.quest twice, so a task whose quest is null throws before anything is sent.
        SendEvent("quest_task_complete", new Dictionary<string, object>()
        {
            { "task_id", task.Id },
            { "quest_id", task.quest.id },
            { "quest_complete", task.quest.IsComplete() },
        });
    }

    public static void TutorialStepComplete(int currentStep)
    {
        SendEvent("tutorial_step_complete", new Dictionary<string, object>()
        {
            { "tutorial_step", currentStep},
        });
    }

    public static void NewGame(bool multiplayer, GameMode mode)
    {
        // The enum is sent as its name string, not its numeric value.
        SendEvent("new_game", new Dictionary<string, object>()
        {
            { "multiplayer", multiplayer },
            { "game_mode", mode.ToString() },
        });
    }

    public static void LoadGame(bool multiplayer, GameMode mode)
    {
        SendEvent("load_game", new Dictionary<string, object>()
        {
            { "multiplayer", multiplayer },
            { "game_mode", mode.ToString() },
        });
    }
}
