/*
 * Keeps the one domesticated creature a player owns as an optional DomesticateCreatureInfo value,
 * together with the domestication effect on the local player and a floating name label above the
 * creature. Since the info is a nullable struct, every edit copies Value, changes the copy and
 * assigns it back to CreatureInfo. UpdateSatiety clamps and stores the creature's satiety, may
 * raise a player thought, and undomesticates the creature once satiety reaches zero. Serialize and
 * Deserialize must stay in step: a presence flag, five info fields, the creature's ObjectData,
 * then a follower flag and the follower's ObjectData.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class PlayerCreatures
{
    /// <summary>
    /// Added to the local player when the creature is added locally, or after a load; kept so
    /// RemoveCreature can finish it.
    /// </summary>
    private Effect _domesticatedEffect;
    /// <summary>
    /// Time.time of the last satiety thought; SatietyThoughts stays silent for 2 seconds after it.
    /// </summary>
    private float lastTimeMind = 0;
    private TextMesh _creatureNameTextMesh;
    /// <summary>
    /// Effect name put on the creature when leaving the bunker and finished when entering it.
    /// </summary>
    private const string petStarvationEffect = "StarvationPet";

    public DomesticateCreatureInfo? CreatureInfo { get; private set; }

    /// <summary>
    /// Info whose uid has no ObjectData is ignored, and any earlier CreatureInfo stays as it was;
    /// only a local add puts the effect on the player.
    /// </summary>
    public void AddCreature(DomesticateCreatureInfo info, bool isLocal)
    {
        if (ObjectData.Exists(info.uid) == false)
        {
            return;
        }
        
        CreatureInfo = info;
        
        if (isLocal)
        {
            _domesticatedEffect = Player.local.AddEffect("DomesticateCreature", true);
        }
    }
    
    /// <summary>
    /// Clears the info, finishes the effect if one is held, then hides and destroys the name label.
    /// </summary>
    public void RemoveCreature()
    {
        CreatureInfo = null;
        
        if (_domesticatedEffect != null)
        {
            _domesticatedEffect.Finish(true);
            _domesticatedEffect = null;
        }
        
        SetActiveCreatureNameTextMesh(false);
        DestroyNameTextMesh();
    }

    /// <summary>
    /// Returns 0 when there is no creature, so 0 serves as the "no creature" uid.
    /// </summary>
    public uint GetCreature()
    {
        return CreatureInfo?.uid ?? 0;
    }

    /// <summary>
    /// Resolves the live Creature through ObjectData; yields null when there is no info, no data,
    /// no model, or a model that isn't a Creature.
    /// </summary>
    private Creature GetCreatureModel()
    {
        if (CreatureInfo == null)
        {
            return null;
        }

        DomesticateCreatureInfo info = CreatureInfo.Value;
        {
            ObjectData data = ObjectData.Get(info.uid);
            ObjectModel model = data != null ? data.model : null;
            if (model == null)
            {
                return null;
            }

            return model as Creature;
        }
    }

    public bool OwnsCreature(uint uid)
    {
        // The uid > 0 test rejects 0 even though GetCreature also reports 0 when there is no
        // creature.
        return uid > 0 && (CreatureInfo?.uid == uid);
    }

    public void RenameCreature(string newName)
    {
        if (CreatureInfo == null)
        {
            return;
        }

        // Copy, edit and reassign, because the nullable struct's Value cannot be changed in place.
        DomesticateCreatureInfo info = CreatureInfo.Value;
        info.Name = newName;
        CreatureInfo = info;
    }

    public void SetFollower(uint followerUid)
    {
        if (CreatureInfo == null)
        {
            return;
        }
        
        DomesticateCreatureInfo info = CreatureInfo.Value;
        info.followerUid = followerUid;
        CreatureInfo = info;
    }

    public uint GetFollower()
    {
        return CreatureInfo?.followerUid ?? 0;
    }

    /// <summary>
    /// Clearing the reference lets ShowName build a fresh label the next time it is called.
    /// </summary>
    public void DestroyNameTextMesh()
    {
        if (_creatureNameTextMesh == null)
        {
            return;
        }

        Object.Destroy(_creatureNameTextMesh.gameObject);
        _creatureNameTextMesh = null;
    }

    public void EnterBunker()
    {
        Creature creature = GetCreatureModel();
        if (creature == null)
        {
            return;
        }

        creature.FinishEffect(petStarvationEffect, true);
    }
    
    public void LeaveBunker()
    {
        Creature creature = GetCreatureModel();
        if (creature == null)
        {
            return;
        }

        creature.AddEffect(petStarvationEffect, true);
    }
    
    /// <summary>
    /// Instantiates the label prefab from Resources, parents it to the creature 2 units above its
    /// origin, and leaves it hidden until ShowingCreatureName shows it.
    /// </summary>
    private void CreateNameTextMesh(ObjectModel creature)
    {
        GameObject creatureNameTextMesh = Resources.Load<GameObject>("Prefabs/UI/Pet/CreatureNameTextMesh");
        _creatureNameTextMesh = Object.Instantiate(creatureNameTextMesh).GetComponent<TextMesh>();

        Transform textMeshTransform = _creatureNameTextMesh.gameObject.GetComponent<Transform>();
        
        textMeshTransform.SetParent(creature.transform);
        textMeshTransform.localPosition = new Vector3(0, 2f, 0);
        
        _creatureNameTextMesh.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the label lazily and refreshes its text on every call. When the label is already
    /// showing, only the text changes, so repeated calls don't start more 3-second timers.
    /// </summary>
    public void ShowName()
    {
        Creature creature = GetCreatureModel();
        if (creature == null)
        {
            return;
        }

        if (_creatureNameTextMesh == null)
        {
            CreateNameTextMesh(creature);
        }

        _creatureNameTextMesh.text = CreatureInfo.Value.Name;
        if (_creatureNameTextMesh.gameObject.activeInHierarchy == true)
        {
            return;
        }

        // Runs on Player.local because this class is not a MonoBehaviour and cannot run coroutines
        // itself.
        Player.local.StartCoroutine(ShowingCreatureName());
    }

    private IEnumerator ShowingCreatureName()
    {
        SetActiveCreatureNameTextMesh(true);
        yield return new WaitForSeconds(3f);
        SetActiveCreatureNameTextMesh(false);
    }

    private void SetActiveCreatureNameTextMesh(bool value)
    {
        if (_creatureNameTextMesh != null)
        {
            _creatureNameTextMesh.gameObject.SetActive(value);
        }
    }
    
    /// <summary>
    /// Clamps the stat itself to at most 100 (for example 105 becomes 100), copies it into the
    /// info, then checks for thoughts and undomestication.
    /// </summary>
    public void UpdateSatiety(Stat stat)
    {
        if (CreatureInfo == null)
        {
            return;
        }

        DomesticateCreatureInfo info = CreatureInfo.Value;

        if (stat.value >= 100.0f)
        {
            stat.value = 100;
        }
        
        info.Satiety = stat.value;

        CreatureInfo = info;

        // Thoughts run before undomestication, so the zero-satiety thought can still fire while
        // CreatureInfo is present.
        SatietyThoughts();
		
        if (info.Satiety <= 0.0f)
        {
            DomesticateCreaturesManager.GetInstance().Undomesticate(info.uid, true);
        }		
    }

    private void SatietyThoughts()
    {
        if (CreatureInfo == null)
        {
            return;
        }

        DomesticateCreatureInfo info = CreatureInfo.Value;
        
        // Throttle: at most one thought every 2 seconds of game time.
        if ((lastTimeMind + 2f) > Time.time)
        {
            return;
        }


        // Only values strictly between 29.8 and 30 count, so a step from 30.1 straight to 29.7
        // produces no thought.
        if (info.Satiety < 30 && info.Satiety > 29.8)
        {
            // The int overload of Random.Range excludes its upper bound, so this picks
            // HalfSatiety1 to HalfSatiety4.
            int number = Random.Range(1, 5);
            lastTimeMind = Time.time;
            MindSystem.Think("HalfSatiety" + number, Player.local);
        }
        if (info.Satiety < 10 && info.Satiety > 9.8)
        {
            int number;
            // Wolf ids draw from 1 to 3; every other id draws from 2 to 3.
            if (info.id.Equals("Wolf") || info.id.Equals("Wolf2"))
            {
                number = Random.Range(1, 4);
            }
            else
            {
                number = Random.Range(2, 4);
            }
            lastTimeMind = Time.time;
            MindSystem.Think("LowSatiety" + number, Player.local);
        }
        if (info.Satiety <= 0)
        {
            int number;
            // Deer ids draw from 1 to 6; every other id draws from 4 to 6.
            if (info.id.Equals("Deer") || info.id.Equals("Deer2"))
            {
                number = Random.Range(1, 7);
            }
            else
            {
                number = Random.Range(4, 7);
            }
            lastTimeMind = Time.time;
            MindSystem.Think("ZeroSatiety" + number, Player.local);
        }
    }

    public void Serialize(BinaryWriter writer, bool last = false)
    {
        // Counts as empty when there is no info or the creature's ObjectData is gone; then only a
        // false flag is written.
        bool isEmpty = CreatureInfo == null || ObjectData.Get(CreatureInfo.Value.uid) == null;
        writer.Write(isEmpty == false);

        if (isEmpty)
        {
            return;
        }

        DomesticateCreatureInfo info = CreatureInfo.Value;
        
        writer.Write(info.uid);
        writer.Write(info.id);

        writer.Write(info.Satiety);
        
        writer.Write(info.followerUid);

        writer.Write(info.Name);

        ObjectData data = ObjectData.Get(info.uid);
        data.Serialize(writer);
        // When last is set, the creature's object is hidden after it has been written.
        if (last)
        {
            data.Hide(true);
        }

        ObjectData follower = ObjectData.Get(info.followerUid);
        bool empty = follower == null;
        // Follower flag, then the follower data only if the follower exists; Deserialize reads
        // them in the same order.
        writer.Write(empty == false);
        if (empty == false)
        {
            follower.Serialize(writer);
            if (last)
            {
                follower.Hide(true);
            }
        }
    }
    
    public void Deserialize(BinaryReader reader, Save.FormatVersion version)
    {
        Debug.Log("Deserializing player creatures");
        // Despite its name, this holds the presence flag: true means creature data follows.
        bool empty = reader.ReadBoolean();
        Debug.Log($"Creature is not null: {empty}");
        if (empty == false)
        {
            return;
        }

        CreatureInfo = new DomesticateCreatureInfo
        {
            uid = reader.ReadUInt32(),
            id = reader.ReadString(),
            Satiety = reader.ReadSingle(),
            followerUid = reader.ReadUInt32(),
            Name = reader.ReadString(),
        };

        Debug.Log($"Deseialized creature info: {CreatureInfo}");
        
        // The out flag from ObjectData.Deserialize is reused here; restoring only happens when
        // data came back and is not marked empty.
        ObjectData data = ObjectData.Deserialize(reader, version, out empty);
        if (data != null)
        {
            if (empty == false)
            {
                data.RestoreDeserialized();
            }
        }
        
        Debug.Log($"Deserialized creature data: {data}");
        
        // The effect is added by a delayed coroutine rather than here.
        Player.local.StartCoroutine(AddDomesticateEffect());

        // Follower presence flag, read with the same meaning as the creature flag above.
        empty = reader.ReadBoolean();
        if (empty == true)
        {
            ObjectData follower = ObjectData.Deserialize(reader, version, out empty);
            if (follower != null)
            {
                if (empty == false)
                {
                    follower.RestoreDeserialized();
                }
            }
            Debug.Log($"Deserialized follower data: {follower}");
        }
    }

    /// <summary>
    /// After yielding YieldContainer.Get(1.0f), adds the effect only if the manager names the local
    /// player as the owner, so a loaded creature owned by someone else gives the local player no
    /// effect.
    /// </summary>
    private IEnumerator AddDomesticateEffect()
    {
        yield return YieldContainer.Get(1.0f);
        if (CreatureInfo != null)
        {
            var player = DomesticateCreaturesManager.GetInstance().GetCreatureOwner(CreatureInfo.Value.uid);
            if (Player.local.Equals(player))
            {
                _domesticatedEffect = Player.local.AddEffect("DomesticateCreature", true);
            }
        }
    }
}
