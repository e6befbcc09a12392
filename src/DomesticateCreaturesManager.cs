/*
 * Tracks which player owns a tamed creature and which follower object is attached to it. Each
 * change is applied locally and, unless told otherwise, sent through WorldSync. Taming takes two
 * steps: a request is sent, HandleDomesticateRequest checks it, and HandleDomesticateUpdate
 * applies it, releasing any creature the player already held. Ownership is not stored here; it is
 * found by scanning each player's creature holder through AllOwners. A coroutine runs once per
 * second and moves the local player's creature, and its follower, to a spawn near the player when
 * the creature is far away and at a point the world marks as behind the scenes.
 */
using NetStructures;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Record of one tamed creature: its object uid, type id, satiety, attached follower uid (0 for
/// none) and display name.
/// </summary>
public struct DomesticateCreatureInfo
{
    public uint uid;
    public string id;
    public float Satiety;
    public uint followerUid;
    public string Name;

    /// <summary>
    /// Starts with satiety 100 and no follower. It also refills the live creature's satiety when
    /// the model is a Creature.
    /// </summary>
    public DomesticateCreatureInfo(ObjectModel creature)
    {
        uid = creature.uid;
        id = creature.id;
        Name = DefaultName(creature);
        followerUid = 0;
        Satiety = 100;

        var realCreature = creature as Creature;

        if (realCreature != null)
        {
            realCreature.Satiety.value = 100;
        }
    }

    /// <summary>
    /// Builds "&lt;owner&gt;'s &lt;species&gt;". The prefix is the local transport's player name in
    /// multiplayer, otherwise the local player's id, otherwise empty. Deer and Deer2 give "Deer",
    /// Wolf and Wolf2 give "Wolf", and any other id gives "Creature".
    /// </summary>
    static string DefaultName(ObjectModel creature)
    {
        var name = string.Empty;

        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
        {
            name = MultiplayerManager.instance.allTransports.Values.Where(t => t.isLocalPlayer).FirstOrDefault().thisPlayerName + "'s ";
        }
        else if (Player.local != null)
        {
            name = Player.local.id + "'s ";
        }

        switch (creature.id)
        {
            case "Deer":
            case "Deer2":
                name += "Deer";
                break;
            case "Wolf":
            case "Wolf2":
                name += "Wolf";
                break;
            default:
                name += "Creature";
                break;
        }

        return name;
    }

    public override string ToString()
    {
        return string.Format("UID:{0}; ID:{1}; Satiety:{2}; FollowerUID:{3}; Name:{4}", uid, id, Satiety, followerUid, Name);
    }
}

public class DomesticateCreaturesManager : MonoBehaviour
{
    private static DomesticateCreaturesManager _instance;
    private Coroutine _updateCoroutine;
    public float teleportDistanceOut = 40f;

    /// <summary>
    /// Returns the instance set in Awake, or searches the scene when none is set yet.
    /// </summary>
    public static DomesticateCreaturesManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = FindObjectOfType<DomesticateCreaturesManager>();
        }

        return _instance;
    }

    private void OnEnable()
    {
        _updateCoroutine = StartCoroutine(Updating());
    }

    private void OnDisable()
    {
        if (_updateCoroutine != null)
        {
            StopCoroutine(_updateCoroutine);
        }
    }

    /// <summary>
    /// Passes the real time between ticks to TeleportCloser, which uses it only as the lifetime of
    /// its debug marker.
    /// </summary>
    IEnumerator Updating()
    {
        var updateTime = Time.time;
        while (true)
        {
            yield return YieldContainer.Get(1f);
            var deltaTime = Time.time - updateTime;
            TeleportCloser(deltaTime);
            updateTime = Time.time;
        }
    }

    /// <summary>
    /// Attaches a follower to an owned creature. It records the follower on the owner's holder,
    /// points the follower building at the creature, then sends the change unless sync is false.
    /// Zero uids, unowned creatures and holders without info are ignored.
    /// </summary>
    public void SetFollower(uint creatureUid, uint followerUid, bool sync = true)
    {
        if (creatureUid <= 0 || followerUid <= 0)
        {
            return;
        }

        var creatureHolder = GetCreatureHolder(creatureUid);

        if (creatureHolder == null)
        {
            Debug.LogError("Trying to set a follower for an undomesticated creature " + creatureUid);
            return;
        }

        if (!creatureHolder.CreatureInfo.HasValue)
        {
            Debug.LogError("Trying to set a follower for an undomesticated creature " + creatureUid);
            return;
        }

        creatureHolder.SetFollower(followerUid);

        SetFollowTarget(followerUid, creatureUid);

        if (sync)
        {
            WorldSync.SetCreatureFollower(creatureUid, followerUid);
        }
    }

    public void DomesticateRequest(DomesticateCreatureInfo info, bool silent = false)
    {
        WorldSync.DomesticateCreatureRequest(info, silent);
    }

    /// <summary>
    /// Checks a taming request. It rejects a null player, a zero uid or an empty id, and ignores a
    /// creature someone already owns. Otherwise it sends the update through WorldSync.
    /// </summary>
    public void HandleDomesticateRequest(DomesticateCreatureInfo info, Player player, bool silent)
    {
        if (player == null)
        {
            Debug.LogError("Can't domesticate a creature by null player");
            return;
        }

        if (info.uid <= 0)
        {
            Debug.LogError("Can't domesticate a creature with invalid uid " + info.uid);
            return;
        }

        if (string.IsNullOrEmpty(info.id))
        {
            Debug.LogError("Can't domesticate a creature with invalid id " + info.id);
            return;
        }

        var owner = GetCreatureOwner(info.uid);

        if (owner != null)
        {
            Debug.Log(string.Format("Creature (uid:{0}; id:{1}) already domesticated by {2}",info.uid, info.id, owner.id));
            return;
        }

        WorldSync.DomesticateCreatureUpdate(info, player, silent);
    }

    /// <summary>
    /// Any creature the player already holds is released first, with its follower detached, before
    /// the new info is added. Silent updates skip the naming window, the chat message and the tame
    /// sound.
    /// </summary>
    public void HandleDomesticateUpdate(DomesticateCreatureInfo info, Player player, bool silent)
    {
        Debug.Log("Domesticate creature " + info.uid + " by player " + player.DebugId);

        var oldInfo = player.creatures.CreatureInfo;

        if (oldInfo.HasValue)
        {
            if(oldInfo.Value.followerUid != 0)
            {
                SetFollowTarget(oldInfo.Value.followerUid, 0);
            }
            
            player.creatures.RemoveCreature();
        }

        // The second argument tells whether the owner is the local player.
        player.creatures.AddCreature(info, Player.local.Equals(player));

        if (silent)
        {
            return;
        }

        // Only the local owner is asked to name the creature.
        if (Player.local.Equals(player))
        {
            CreatureNameWindow.Create(info);
        }

        DomesticateChatMessage(info.id, player).ToChat();

        var data = ObjectData.Get(info.uid);

        if (data != null)
        {
            var model = data.model;

            if (model != null)
            {
                model.sound.Play(SoundType.Tame, 10f);
            }
        }
    }

    /// <summary>
    /// Detaches the follower, posts the chat message and removes the creature from its owner, then
    /// sends the change unless sync is false. Zero uids and unowned creatures are ignored.
    /// </summary>
    public void Undomesticate(uint creatureUid, bool sync = true)
    {
        if (creatureUid <= 0)
        {
            return;
        }

        var owner = GetCreatureOwner(creatureUid);

        if (owner == null)
        {
            Debug.LogError("No creature holder for creature " + creatureUid);
            return;
        }

        var creatureInfo = owner.creatures.CreatureInfo;

        if (!creatureInfo.HasValue)
        {
            Debug.LogError("No creature info for creature " + creatureUid);
        }
        else
        {
            var followerUid = creatureInfo.Value.followerUid;
            if (followerUid > 0)
            {
                SetFollowTarget(followerUid, 0);
            }
        }

        UndomesticateChatMessage(creatureInfo.Value.id, owner).ToChat();

        owner.creatures.RemoveCreature();

        if (sync) WorldSync.UndomesticateCreature(creatureUid);
    }

    /// <summary>
    /// Returns the first player whose holder owns the uid, or null for uid 0 or when nothing
    /// matches.
    /// </summary>
    public Player GetCreatureOwner(uint uid)
    {
        if (uid <= 0)
        {
            return null;
        }

        return AllOwners().FirstOrDefault(p => p.creatures.OwnsCreature(uid));
    }

    public PlayerCreatures GetCreatureHolder(uint uid)
    {
        var owner = GetCreatureOwner(uid);

        if (owner == null)
        {
            return null;
        }

        return owner.creatures;
    }

    public DomesticateCreatureInfo? GetCreatureInfo(uint uid)
    {
        var holder = GetCreatureHolder(uid);
        if (holder == null) return null;
        return holder.CreatureInfo;
    }

    /// <summary>
    /// Looks up the uid of the creature a follower is attached to, returning 0 when no player's
    /// creature uses it.
    /// </summary>
    public uint GetFollowerTarget(uint followerUid)
    {
        foreach (var player in AllOwners())
        {
            if (player.creatures.GetFollower() == followerUid)
            {
                return player.creatures.GetCreature();
            }
        }

        return 0;
    }

    /// <summary>
    /// In multiplayer, yields the player of each transport that has one. Otherwise yields only the
    /// local player, or nothing when there is none.
    /// </summary>
    private IEnumerable<Player> AllOwners()
    {
        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
        {
            foreach (var p in MultiplayerManager.instance.allTransports.Values.Select(t => t.Player).Where(p => p != null))
            {
                yield return p;
            }
        }
        else if (Player.local != null)
        {
            yield return Player.local;
        }
    }

    /// <summary>
    /// Finds the follower's CreatureDirectFollower and sets its target; a target of 0 detaches it.
    /// A follower whose model is not spawned is skipped without an error, since it reads its target
    /// from GetFollowerTarget when it loads.
    /// </summary>
    private void SetFollowTarget(uint followerUid, uint targetUid)
    {
        var followerData = ObjectData.Get(followerUid);

        if (followerData == null)
        {
            Debug.LogError("Couldn't find follower: " + followerUid);
            return;
        }

        var followerModel = followerData.model;

        if (followerModel == null)
        {
            return;
        }

        var followerComp = followerModel.GetComponent<CreatureDirectFollower>();

        if (followerComp == null)
        {
            Debug.LogError("Follower doesn't have follower component: " + followerData.DebugId);
            return;
        }

        followerComp.SetFollowTarget(targetUid);
    }

    /// <summary>
    /// Returns localized chat text for taming, filled in from the owner's creature info. The
    /// transport is passed only in multiplayer. Ids other than the Deer or Wolf variants log an
    /// error and return an empty string.
    /// </summary>
    private string DomesticateChatMessage(string id, Player player)
    {
        Transport transport = null;

        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
            transport = player.GetComponent<Transport>();
        switch (id)
        {
            case "Deer":
            case "Deer2":
                return "Interface:Chat:PlayerTamedDeer".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
            case "Wolf":
            case "Wolf2":
                return "Interface:Chat:PlayerTamedWolf".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
        }
        
        Debug.LogError(string.Format("Trying to domesticate not Wolf or Deer (id:{0})", id));
        return string.Empty;
    }

    private string UndomesticateChatMessage(string id, Player player)
    {

        Transport transport = null;

        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
            transport = player.GetComponent<Transport>();
        switch (id)
        {
            case "Deer":
            case "Deer2":
                return "Interface:Chat:PlayerUntamedDeer".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
            case "Wolf":
            case "Wolf2":
                return "Interface:Chat:PlayerUntamedWolf".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
        }

        Debug.LogError(string.Format("Trying to undomesticate not Wolf or Deer (id:{0})", id));
        return string.Empty;
    }

    /// <summary>
    /// Renames the owner's creature, posts the chat message and sends the change unless sync is
    /// false. Unowned uids are ignored.
    /// </summary>
    public void Rename(uint uid, string name, bool sync = true)
    {
        var owner = GetCreatureOwner(uid);

        if(owner == null)
        {
            return;
        }

        owner.creatures.RenameCreature(name);

        RenameCreatureChatMessage(ObjectData.Get(uid).id, owner).ToChat();

        if (sync) WorldSync.RenameCreature(uid, name);
    }

    private string RenameCreatureChatMessage(string id, Player player)
    {
        Transport transport = null;

        // Here the transport is found by matching its player, not read from the player object.
        if (MultiplayerManager.instance != null && MultiplayerManager.instance.allTransports != null)
            transport = MultiplayerManager.instance.allTransports.Values.FirstOrDefault(t => t.Player.Equals(player));

        switch (id)
        {
            case "Deer":
            case "Deer2":
                return "Interface:Chat:PlayerRenameDeer".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
            case "Wolf":
            case "Wolf2":
                return "Interface:Chat:PlayerRenameWolf".T(player.creatures.CreatureInfo.PlayersCreatureReplacer(transport));
        }

        Debug.LogError(string.Format("Trying to rename not Wolf or Deer (id:{0};)", id));
        return string.Empty;
    }

    public void ShowCreatureName(uint uid)
    {
        var owner = GetCreatureOwner(uid);

        if(owner == null)
        {
            return;
        }

        owner.creatures.ShowName();
    }

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Only the local player's own creature is checked. Its position comes from the spawned model
    /// when there is one, otherwise from the stored data.
    /// </summary>
    private void TeleportCloser(float deltaTime)
    {
        if (Player.local == null)
        {
            return;
        }

        var myCreature = Player.local.creatures.CreatureInfo;

        if (!myCreature.HasValue)
        {
            return;
        }

        var creature = myCreature.Value;
        var playerPosition = Player.local.position;

        var dataCreature = ObjectData.Get(creature.uid);

        if (dataCreature == null)
        {
            return;
        }

        var creaturePosition = dataCreature.model != null ? dataCreature.model.position : dataCreature.position;

        // Compares squared distances, so the default of 40 means a threshold of 1600. A creature
        // 50 away (2500) qualifies if its point is also behind the scenes.
        if ((playerPosition - creaturePosition).sqrMagnitude > System.Math.Pow(teleportDistanceOut,2) && World.IsPointBehindTheScenes(creaturePosition))
        {
            var pos = World.current.ClosestBehindTheScenesSpawn(playerPosition);

            // The creature is already at the nearest spawn, so nothing needs to move.
            if (pos == creaturePosition)
            {
                return;
            }

            DebugExtension.DebugPoint(pos, Color.green, 5, deltaTime, true);

            Debug.Log(dataCreature.DebugId + " should be teleported, from " + creaturePosition + " to " + pos);

            // The position is set locally through AIGuard and sent through WorldSync. The follower
            // is then moved to the same point.
            AIGuard.SetPosition(dataCreature.uid, pos);
            WorldSync.SetPosition(dataCreature.uid, pos);

            if (creature.followerUid > 0)
            {
                var dataFollower = ObjectData.Get(creature.followerUid);

                if (dataFollower == null)
                {
                    return;
                }

                AIGuard.SetPosition(dataFollower.uid, pos);
                WorldSync.SetPosition(dataFollower.uid, pos);
            }
        }
    }
}
