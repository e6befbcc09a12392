using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Tests
{
    public class CreatureTests : GameTest
    {
        readonly ITestOutputHelper output;

        public CreatureTests(ITestOutputHelper output)
        {
            this.output = output;
            Reset();
            // A fixed seed for the generated world; SaveAndLoad replaces it with the save's seed.
            World.seed = 7;
        }

        /// <summary>The game's statics that outlive a scene, as WorldTests resets them.</summary>
        void Reset(bool keepSave = false)
        {
            // Saves go under this test's data path.
            Save.path = System.IO.Path.Combine(DataPath, "Saves") + System.IO.Path.DirectorySeparatorChar;
            if (!keepSave)
                Save.Clear();
            Save.lastSave = false;
            Singleton<WildMap.MapController>.ShutDown();
            Singleton<QuestSystem>.ShutDown();
            // SentinelHit is static and is cleared so one sentinel test does not carry it into the
            // next.
            typeof(WorldSync).GetProperty("SentinelHit").SetValue(null, false);
            Garden.instance.Unload();
            Player.Players.Clear();
            // StartGame waits for Player.local, and a player left from an earlier game would end
            // that wait early.
            Player.local = null;
            // Prefab's and TileTemplate's static caches are nulled so they load again.
            foreach (string field in new[] { "ids", "prefabs", "models", "groups" })
                typeof(Prefab).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(TileTemplate).GetField("tiles", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>A single-player game started as the menu's new-game path starts it.</summary>
        void StartGame()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            Object.Instantiate(Host.PlayerPrefab.MultiplayerManager).CreateSingleGame();
            // Waits up to 600 frames for a world that is ready and loaded, with a local player.
            for (int i = 0; i < 600 && (World.current == null || World.current.state != WorldState.ReadyAndLoaded || Player.local == null); i++)
                Frames(1);
            Assert.NotNull(Player.local);
            Frames(70);
        }

        /// <summary>A creature put on the player's tile as Tile.AddCreatures puts one, and loaded as the active tile loads its objects.</summary>
        static Creature Spawn(string id, Vector3 offset)
        {
            Vector3 at = Player.local.position + offset;
            World.current.TryGetTile(Tile.GetIndex(at), out Tile tile);
            var data = new ObjectData(id, at, Vector3.zero, tile);
            data.Load();
            // The walker checks once a second whether it is on the player's grid, and is active (runs its AI) from then on.
            Frames(70);
            return (Creature)data.model;
        }

        /// <summary>Physics finds nothing here: what the detection trigger's OnTriggerEnter would do when the player walks in.</summary>
        static void Sees(Creature creature, ObjectModel target) =>
            creature.GetComponentInChildren<AIDetection>().AddAttractorToDetection(target.GetComponent<Attractor>());

        /// <summary>
        /// The first '|' field of DebugDesc is the AI state name.
        /// </summary>
        static string State(Creature creature) => creature.DebugDesc.Split('|')[0];

        [Fact]
        public void ACreatureSeesThePlayerHuntsHimAlongTheSeekersPathAttacksAndFleesWhenWounded()
        {
            StartGame();
            Creature wolf = Spawn("Wolf", new Vector3(8, 0, 0));
            Assert.True(wolf.active);
            Assert.Equal("Idle", State(wolf));
            // Idle turns to Patrol within 900 frames.
            for (int i = 0; i < 900 && State(wolf) != "Patrol"; i++)
                Frames(1);
            Assert.Equal("Patrol", State(wolf));

            // The wolf is moved 6 units from the player before it sees him.
            wolf.transform.position = Player.local.position + new Vector3(6, 0, 0);
            Sees(wolf, Player.local);
            Frames(10);
            Assert.Equal("Hunt", State(wolf));
            // CanAttack turns false when an attack starts; the loop waits at most 300 frames for
            // that.
            for (int i = 0; i < 300 && wolf.control.CanAttack; i++)
                Frames(1);
            Assert.False(wolf.control.CanAttack);
            Assert.True(Vector3.Distance(wolf.position, Player.local.position) < 2, "attacks within its AttackRange");
            // The attack animation's AttackState would end the attack when the clip ends.
            wolf.control.EndOfAttackState();
            Assert.True(wolf.control.CanAttack);

            // Health 1 makes it flee within 10 frames.
            wolf.health.value = 1;
            Frames(10);
            Assert.Equal("RandomEscape", State(wolf));
            Vector3 from = wolf.position;
            float off = 0;
            // i++ and Frames(1) run after each sample, so off ends as the farthest distance over
            // 240 frames.
            for (int i = 0; i < 240; i++, Frames(1))
                off = Mathf.Max(off, Vector3.Distance(wolf.position, from));
            Assert.True(off > 2, "runs off to random points");
        }

        [Fact]
        public void TheCreaturesHitHurtsThePlayerAndThePlayersHitsKillItAndItDropsItsMeat()
        {
            StartGame();
            Creature wolf = Spawn("Wolf", new Vector3(1.5f, 0, 0));
            Player player = Player.local;
            // A new game starts with the player lying; he stands up once the controls tutorial shows.
            for (int i = 0; i < 300 && !player.control.standed; i++)
                Frames(1);
            float health = player.health.value;
            // Physics finds nothing: the wolf's AttackTrigger would make this hit when the player walks into it.
            wolf.Hit(player, player.position);
            // One wolf hit costs 5 health, checked to one decimal place.
            Assert.Equal(health - 5, player.health.value, 1);

            // At most 100 hits. The loop stops at death, so no hit lands on a dead wolf.
            for (int i = 0; i < 100 && !wolf.isDead; i++)
                player.Hit(wolf, wolf.position);
            Assert.True(wolf.isDead);
            Frames(60);
            // The meat drops within 5 units of where the wolf died.
            Assert.Contains(ObjectData.All, d => d.id == "Meat" && Vector3.Distance(d.position, wolf.position) < 5);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void AWolfThatAteMeatIsTamedNamedFollowsItsOwnerAndIsKeptInTheSave()
        {
            StartGame();
            Player player = Player.local;
            Creature wolf = Spawn("Wolf", new Vector3(3, 0, 0));
            var meat = new ObjectData("Meat", wolf.position + new Vector3(1, 0, 0), Vector3.zero);
            meat.Load();
            Sees(wolf, meat.model);
            Frames(10);
            Assert.Equal("Eat", State(wolf));
            Frames(200);
            Assert.Equal("Friendly", State(wolf));
            // The eaten meat is gone from ObjectData.
            Assert.Null(ObjectData.Get(meat.uid));

            // The taming button takes clicks within reach of the creature; the name window's field takes the name when clicked.
            player.transform.position = wolf.position + Vector3.right;
            Frames(1);
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("DomesticateButton(Clone)"));
            Frames(2);
            Assert.Equal(wolf.uid, player.creatures.GetCreature());
            Assert.Same(player, wolf.Owner);
            Assert.Contains(player.effects, e => e.id == "DomesticateCreature");
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("PetNameInput"));
            Assert.True(UnityEngine.EventSystems.EventSystem.HostSubmit("Rex"));
            Frames(1);
            // The counter reads 17 once the three letters of the name are typed.
            Assert.Equal("17", Object.FindObjectOfType<CreatureNameWindow>().transform.Find("Count").GetComponent<Text>().text);
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("PetNameOkButton"));
            Frames(2);
            Assert.Equal("Rex", player.creatures.CreatureInfo.Value.Name);

            // The player moves 25 units away, and the wolf must close at least 5 of them in 180
            // frames.
            player.transform.position += new Vector3(-25, 0, 0);
            Frames(10);
            Assert.Equal("FollowFriends", State(wolf));
            float far = Vector3.Distance(wolf.position, player.position);
            Frames(180);
            Assert.True(Vector3.Distance(wolf.position, player.position) < far - 5, "follows its owner");

            // SaveAndLoad starts a new game from the save. Player.local is read again afterwards,
            // and only the old wolf's uid is compared.
            SaveAndLoad();
            Assert.Equal("Rex", Player.local.creatures.CreatureInfo.Value.Name);
            Assert.Equal(wolf.uid, Player.local.creatures.GetCreature());
            Assert.NotNull(ObjectData.Get(wolf.uid));
        }

        // The player's use of the sleigh maker on the deer comes by the click's ray (physics finds nothing): Player.Use is called.
        [Fact]
        public void ADeerThatAteACarrotIsTamedNamedAndPullsTheSleighBuiltOnIt()
        {
            StartGame();
            Player player = Player.local;
            Creature deer = Spawn("Deer", new Vector3(3, 0, 0));
            var carrot = new ObjectData("Carrot", deer.position + new Vector3(1, 0, 0), Vector3.zero);
            carrot.Load();
            Sees(deer, carrot.model);
            Frames(210);
            Assert.Equal("Friendly", State(deer));
            player.transform.position = deer.position + Vector3.right;
            Frames(1);
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("DomesticateButton(Clone)"));
            Frames(2);
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("PetNameInput"));
            Assert.True(UnityEngine.EventSystems.EventSystem.HostSubmit("Dasher"));
            Frames(1);
            Assert.True(UnityEngine.EventSystems.EventSystem.HostClick("PetNameOkButton"));
            Frames(2);
            Assert.Equal(("Deer", "Dasher"), (player.creatures.CreatureInfo.Value.id, player.creatures.CreatureInfo.Value.Name));

            for (int i = 0; i < 300 && !player.control.standed; i++)
                Frames(1);
            player.inventory.Add(new Item("SleighCreator"));
            // The slot holding the sleigh maker becomes active, so Player.Use applies it.
            player.inventory.activeSlot = player.inventory.slots.FindIndex(i => i != null && i.id == "SleighCreator");
            player.Use(deer.gameObject);
            Frames(2);
            var sleigh = Object.FindObjectOfType<CreatureDirectFollower>();
            // The sleigh becomes the deer's follower, and the item is used up.
            Assert.Equal(sleigh.uid, deer.Follower.uid);
            Assert.False(player.inventory.Contains("SleighCreator"));
            Vector3 from = sleigh.position;
            player.transform.position += new Vector3(-25, 0, 0);
            Frames(240);
            // The sleigh must move more than 5 units and stay within 5 of the deer.
            Assert.True(Vector3.Distance(sleigh.position, from) > 5 && Vector3.Distance(sleigh.position, deer.position) < 5, "pulled after the deer");
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void TheYetiJumpsRoarsDownRocksAndRagesThenDiesOfThePlayersHits()
        {
            StartGame();
            Player player = Player.local;
            var yeti = (YetiCreature)Spawn("Yeti", new Vector3(8, 0, 0));
            Animator animator = yeti.GetComponent<Animator>();
            Sees(yeti, player);
            bool rocks = false;
            // Waits up to 3600 frames until all three animator flags are set and a rock has been
            // seen.
            for (int i = 0; i < 3600 && !(animator.GetBool("YetiJump") && animator.GetBool("YetiRoar") && animator.GetBool("YetiPowerUp") && rocks); i++)
            {
                // The player keeps his distance; the skills are for a target beyond the yeti's claws.
                player.transform.position = yeti.position + (player.position - yeti.position).normalized * 8;
                Frames(1);
                // The |= keeps a rock seen once, even if none is there when the loop ends.
                rocks |= Object.FindObjectOfType<YetiFallingRock>() != null;
                // The skill and attack animations' StateMachineBehaviours would end them a second in.
                if (i % 60 == 59)
                    yeti.control.EndOfAttackState();
            }
            Assert.True(animator.GetBool("YetiJump"), "jumps");
            Assert.True(animator.GetBool("YetiRoar") && rocks, "roars rocks down");
            Assert.True(animator.GetBool("YetiPowerUp"), "rages");

            // At most 1000 hits.
            for (int i = 0; i < 1000 && !yeti.isDead; i++)
                player.Hit(yeti, yeti.position);
            Assert.True(yeti.isDead);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void TheSentinelShrugsOffBlowsThrowsBlobsAndDiesOfTheSecondElectricShock()
        {
            StartGame();
            Player player = Player.local;
            var sentinel = (SentinelCreature)Spawn("Sentinel", new Vector3(8, 0, 0));
            player.Hit(sentinel, sentinel.position);
            // A player hit leaves the sentinel at 500 health.
            Assert.Equal(500, sentinel.health.value);

            Sees(sentinel, player);
            for (int i = 0; i < 900 && Object.FindObjectOfType<SentinelBlobScript>() == null; i++)
            {
                Frames(1);
                // Its attack animation's StateMachineBehaviour would end each attack a second in.
                if (i % 60 == 59)
                    sentinel.control.EndOfAttackState();
            }
            Assert.NotNull(Object.FindObjectOfType<SentinelBlobScript>());

            // What the twilight zone's SentinelTrigger calls when its electricity strikes.
            sentinel.SentinelPain();
            // After the first shock it is in pain but alive. The second kills it within 300 frames
            // and leaves a GhoulmannScript.
            Frames(60);
            Assert.True(sentinel.GetComponent<Animator>().GetBool("Pain"));
            Assert.False(sentinel.isDead);
            sentinel.SentinelPain();
            Frames(300);
            Assert.True(sentinel.isDead);
            Assert.NotNull(Object.FindObjectOfType<GhoulmannScript>());
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void TheShockedSentinelSummonsASmokeguyThatHuntsThePlayer()
        {
            StartGame();
            Player player = Player.local;
            var sentinel = (SentinelCreature)Spawn("Sentinel", new Vector3(8, 0, 0));
            sentinel.SentinelPain();
            Sees(sentinel, player);
            // Waits up to 1800 frames for the shocked sentinel's summon.
            for (int i = 0; i < 1800 && !ObjectData.All.Any(d => d.id == "Smokeguy"); i++)
            {
                Frames(1);
                // Its attack animation's StateMachineBehaviour would end each attack a second in.
                if (i % 60 == 59)
                    sentinel.control.EndOfAttackState();
            }
            var smokeguy = (SmokeguyCreature)ObjectData.All.First(d => d.id == "Smokeguy").model;
            // The player is put 6 units from it, then 70 frames pass for the once-a-second grid
            // check before it sees him.
            player.transform.position = smokeguy.position + new Vector3(6, 0, 0);
            Frames(70);
            Sees(smokeguy, player);
            Frames(10);
            Assert.Equal("Hunt", State(smokeguy));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void ASmokeguyLoadedIntoThePooledModelOfAnExpiredOneHuntsThePlayer()
        {
            StartGame();
            Player player = Player.local;
            var sentinel = (SentinelCreature)Spawn("Sentinel", new Vector3(8, 0, 0));
            sentinel.SentinelPain();
            Sees(sentinel, player);
            SmokeguyCreature first = null;
            uint uid = 0;
            // The first summon expires after 15 s and its model goes back to the pool; a later summon takes it.
            for (int i = 0; i < 3600 && (first == null || first.uid == uid); i++)
            {
                Frames(1);
                if (i % 60 == 59)
                    sentinel.control.EndOfAttackState();
                // first holds the model of the first summon and uid holds that summon's uid, so a
                // new uid on the same model marks its reuse.
                if (first == null && ObjectData.All.Any(d => d.id == "Smokeguy"))
                    uid = (first = (SmokeguyCreature)ObjectData.All.First(d => d.id == "Smokeguy").model).uid;
            }
            Assert.NotEqual(uid, first.uid);
            player.transform.position = first.position + new Vector3(6, 0, 0);
            Frames(70);
            Sees(first, player);
            Frames(10);
            Assert.Equal("Hunt", State(first));
        }

        [Fact]
        public void AFrostguyPutsOutTheBurningCampfireNearerThanThePlayerThenHuntsThePlayer()
        {
            StartGame();
            Player player = Player.local;
            Creature frostguy = Spawn("Frostguy", new Vector3(8, 0, 0));
            World.current.TryGetTile(Tile.GetIndex(player.position), out Tile tile);
            var campfire = new ObjectData("Campfire", player.position + new Vector3(4, 0, 0), Vector3.zero, tile);
            campfire.Load();
            var fire = (Burner)campfire.model;
            // A newly loaded campfire is burning.
            Assert.True(fire.IsBurning);
            Sees(frostguy, player);
            // The fire is 4 units from the frostguy and the player is 8, so the fire is nearer.
            Sees(frostguy, fire);
            for (int i = 0; i < 600 && fire.IsBurning; i++)
                Frames(1);
            Assert.False(fire.IsBurning);
            // The fire is put out, not damaged, so its health stays 100.
            Assert.Equal(100, fire.health.value);

            Frames(10);
            Assert.Equal("Hunt", State(frostguy));
            for (int i = 0; i < 300 && frostguy.control.CanAttack; i++)
                Frames(1);
            Assert.False(frostguy.control.CanAttack);
            Assert.True(Vector3.Distance(frostguy.position, player.position) < 2, "attacks the player within its AttackRange");
        }

        // Physics finds nothing: what the rock's aura trigger does when the rock lands on the player.
        [Fact]
        public void TheYetisFallingRockHurtsAndStunsThePlayerItLandsOn()
        {
            StartGame();
            Player player = Player.local;
            for (int i = 0; i < 300 && !player.control.standed; i++)
                Frames(1);
            GameObject rock = Object.Instantiate(Resources.Load<YetiCreature>("Prefabs/Creatures/Yeti").YetiRock, player.position, Quaternion.identity);
            float health = player.health.value;
            rock.GetComponent<EffectAura>().OnTriggerEnter(player.GetComponent<Collider>());
            Frames(2);
            // Intersect keeps only these two ids: YetiRock is on the player and Warming is not.
            Assert.Equal(new[] { "YetiRock" }, player.effects.Select(e => e.id).Intersect(new[] { "YetiRock", "Warming" }));
            Assert.True(player.health.value < health);
        }

        [Fact]
        public void TheHubMutantThrowsAnAcidBlobThatHatchesCrabsAndDiesOfThePlayersHits()
        {
            StartGame();
            Player player = Player.local;
            var mutant = (HubMutantCreature)Spawn("HubMutant", new Vector3(8, 0, 0));
            Sees(mutant, player);
            for (int i = 0; i < 900 && Object.FindObjectOfType<HubMutantBlobScript>() == null; i++)
            {
                Frames(1);
                // Its attack animation's StateMachineBehaviour would end each attack a second in.
                if (i % 60 == 59)
                    mutant.control.EndOfAttackState();
            }
            Assert.NotNull(Object.FindObjectOfType<HubMutantBlobScript>());
            Frames(300);
            Assert.Equal(2, ObjectData.All.Count(d => d.id == "MutantCrab"));

            float health = mutant.health.value;
            player.Hit(mutant, mutant.position);
            Assert.True(mutant.health.value < health);
            for (int i = 0; i < 1000 && !mutant.isDead; i++)
                player.Hit(mutant, mutant.position);
            Assert.True(mutant.isDead);
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        [Fact]
        public void ANewGameHasItsZonesCreaturesOnEveryTileAndAWolfThereHuntsThePlayer()
        {
            StartGame();
            WorldData data = WorldData.instance;
            // The world's edge has no place for a creature.
            foreach (Tile t in World.current.Where(t => t.template.creaturesPositions.Count > 0))
            {
                // Zones past the end of the list use the last one; with 5 zones, zone 7 reads
                // zones[4].
                ZoneData zone = data.zones[Mathf.Min(t.zone, data.zones.Length - 1)];
                // Single requires exactly one creature on each such tile.
                ObjectData creature = t.objects.Single(o => Prefab.GetIds("Creatures").Contains(o.id));
                Assert.Contains(zone.creatures, c => c.id == creature.id);
            }
            Assert.Contains(World.current.SelectMany(t => t.objects), o => o.id == "Deer");
            // Picks a loaded tile other than the start tile that holds a wolf.
            Tile next = World.current.First(t => t.state == TileState.Loaded && t != World.current[data.firstWorldCenter] && t.objects.Any(o => o.id == "Wolf"));
            var wolf = (Creature)next.objects.Single(o => o.id == "Wolf").model;
            // The player walks up to it.
            Player.local.transform.position = wolf.position + new Vector3(6, 0, 0);
            Frames(70);
            Sees(wolf, Player.local);
            Frames(10);
            Assert.Equal("Hunt", State(wolf));
        }

        [Fact]
        public void ADeadCreatureComesBackOnItsTileEveryRespawnIntervalOfDaysAndTheSaveKeepsTheCount()
        {
            StartGame();
            // A neighbouring tile far enough from the player, with the wolf the world generator put there.
            Tile tile = World.current.First(t => t != null && t.state == TileState.Loaded && Vector3.Distance(t.position, Player.local.position) > 40 && t.objects.Any(o => o.id == "Wolf"));
            ObjectData wolf = tile.objects.Single(o => o.id == "Wolf");
            // Wolves of other tiles may wander onto this one.
            uint[] known = ObjectData.All.Where(o => o.id == "Wolf").Select(o => o.uid).ToArray();
            wolf.model.Die();
            // The wolf must not be back after two days, across a save and load, and must be back
            // after the third.
            NextDay();
            SaveAndLoad();
            // After the load the tile is a new object, so it is found again by index.
            tile = World.current[tile.index];
            NextDay();
            // Only a wolf with an unknown uid counts as respawned.
            Assert.DoesNotContain(tile.objects, o => o.id == "Wolf" && !known.Contains(o.uid));
            NextDay();
            Assert.Contains(tile.objects, o => o.id == "Wolf" && !known.Contains(o.uid));
        }

        static void NextDay()
        {
            // Set to just before midnight; the clock's own Update then starts the next day.
            DayNightControl clock = DayNightControl.Instance;
            // Worked example: with dayCycleLength 120 and time 250, floor(250/120) is 2, so time
            // becomes 3 * 120 - 0.001 = 359.999.
            clock.time = (Mathf.Floor(clock.time / clock.dayCycleLength) + 1) * clock.dayCycleLength - 0.001f;
            Frames(3);
        }

        void SaveAndLoad()
        {
            bool saved = false;
            // Saving runs as a coroutine on the world; errors go to the test output, and success
            // sets saved.
            World.current.StartCoroutine(Save.Saving(() => saved = true, errors => errors.ForEach(e => output.WriteLine("SAVE ERROR " + e))));
            for (int i = 0; i < 600 && !saved; i++)
                Frames(1);
            Assert.True(saved);
            Save.Load(Save.current.name);
            // The saved seed is used so the new world is generated like the saved one.
            World.seed = Save.current.seed;
            Host.Boot.Init(DataPath);
            // Log is set again after Boot.Init so the exception checks keep working.
            Debug.unityLogger.logHandler = Log;
            // keepSave leaves the loaded save in place for StartGame.
            Reset(keepSave: true);
            StartGame();
        }
    }
}
