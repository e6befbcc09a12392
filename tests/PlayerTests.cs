using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class PlayerTests : GameTest
    {
        public PlayerTests()
        {
            Player.local = null;
            Player.Players.Clear();
            Save.path = System.IO.Path.Combine(DataPath, "TheWildEight") + System.IO.Path.DirectorySeparatorChar;
            Save.Clear();
            Save.lastSave = false;
            MultiplayerManager.instance = null;
        }

        /// <summary>A new classic game from the main menu (or the loaded save), until the local player stands in the ready world.</summary>
        void StartGame(bool loadSave = false)
        {
            SceneManager.LoadScene(Host.MainMenuScene.Names[0]);
            Frames(2);
            ConfirmNickname();
            if (loadSave)
            {
                // What the load window's line does for a single-player save.
                World.seed = Save.current.seed;
                MainMenuCanvasSoul.Instance.StartSingleGame();
            }
            else
            {
                foreach (string button in new[] { "StartGameButton", "NewGameButton", "ClassicModeButton" })
                {
                    Assert.True(EventSystem.HostClick(button), button);
                    Frames(1);
                }
            }
            for (int i = 0; i < 1200 && !(World.current != null && World.current.state == WorldState.ReadyAndLoaded && Player.local && Player.local.control.standed); i++)
                Frames(1);
            Assert.True(Player.local && Player.local.control.standed);
        }

        /// <summary>Saves, then loads that save into a fresh engine as the load window's line does.</summary>
        void SaveAndLoad()
        {
            bool saved = false;
            Player.local.StartCoroutine(Save.Saving(() => saved = true, null, false));
            Frames(10);
            Assert.True(saved);
            string name = Save.current.name;
            Host.Boot.Init(DataPath);
            Player.local = null;
            MultiplayerManager.instance = null;
            Save.Load(name);
            StartGame(true);
        }

        [Fact]
        public void ColdStacksLowersWarmthOverItsDurationAndEnds()
        {
            StartGame();
            Player player = Player.local;
            float warm = player.warm.value;
            player.AddEffect("Cold");
            Frames(60 * 5);
            float afterCold = player.warm.value;
            Assert.InRange(afterCold, warm - 11, warm - 9);
            player.AddEffect("Cold");
            Assert.Contains(player.effects, e => e.id == "Cold2");
            Assert.DoesNotContain(player.effects, e => e.id == "Cold");
            Frames(60 * 5);
            Assert.InRange(player.warm.value, afterCold - 21, afterCold - 19);
            Frames(60 * 16);
            Assert.DoesNotContain(player.effects, e => e.baseId == "Cold");
            float ended = player.warm.value;
            Frames(60);
            Assert.Equal(ended, player.warm.value);
        }

        // The mode window reads the mode's effects over the table: a Classic game after an Easy one in the same run is Classic again.
        [Fact]
        public void AClassicGameAfterAnEasyOneHasTheClassicColdAndStarvation()
        {
            Profile.SetGameMode(GameMode.EZ);
            StartGame();
            Effect cold = Player.local.AddEffect("Cold");
            Assert.Equal((20f, -1f), (cold.duration, ((StatEffect)cold.behaviours[0]).delta));
            Assert.Equal(-0.01f, ((StatEffect)Player.local.effects.Single(e => e.id == "Starvation").behaviours[0]).delta);
        }

        // Physics finds nothing here: the trigger handlers are called as the sphere's enter and exit events would.
        [Fact]
        public void AWarmingAuraHoldsColdOffWarmsToCozyAndLeavesItsLeaveEffect()
        {
            StartGame();
            Player player = Player.local;
            player.warm.value = 90;
            player.AddEffect("Cold");
            player.AddAura("Warming", 3, AuraTarget.Player);
            EffectAura aura = player.auras.Single();
            var body = player.GetComponent<Collider>();
            aura.OnTriggerEnter(body);
            Frames(30);
            Assert.False(player.effects.Single(e => e.id == "Cold").active);
            float recovery = player.Get(StatType.StaminaRecovery).value;
            Frames(60 * 5);
            Assert.Equal(100, player.warm.value);
            Assert.Contains(player.effects, e => e.id == "Cozy");
            Assert.Equal(recovery + 5, player.Get(StatType.StaminaRecovery).value);
            aura.SendMessage("OnTriggerExit", body);
            Frames(30);
            Assert.DoesNotContain(player.effects, e => e.id == "Warming");
            Assert.Contains(player.effects, e => e.id == "WarmingLeave");
            Assert.True(player.effects.Single(e => e.id == "Cold").active);
        }

        // The camera looks down at the player it follows, so the pointer on each side of the screen turns the player there.
        [Fact]
        public void ThePointerTurnsThePlayerToEachSideOfTheScreen()
        {
            StartGame();
            foreach (var (mouse, angle) in new[] { ("1920 540", 90f), ("960 0", 180f), ("0 540", 270f), ("960 1080", 0f) })
            {
                Host.Program.Hand("mouse " + mouse);
                Frames(60);
                Assert.InRange(Mathf.DeltaAngle(Player.local.transform.eulerAngles.y, angle), -5, 5);
            }
        }

        ItemModel DropInWorld(Player player, string id, int count)
        {
            player.Drop(new Item(id, count));
            Frames(2);
            return UnityEngine.Object.FindObjectsOfType<ItemModel>().Last(m => m.id == id);
        }

        // A click on an item calls its usable as the selection would (that needs a raycast here);
        // the throw is the handler of the "Throw" animation event.
        [Fact]
        public void ItemsArePickedUpStackedEatenAndThrownAndAFullInventoryRefuses()
        {
            StartGame();
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;
            ItemModel berries = DropInWorld(player, "Berries", 3);
            Assert.True(berries.GetComponent<ItemUsable>().Use(player));
            Frames(2);
            Assert.Equal(3, inventory.Count("Berries"));
            Assert.True(berries.inPool);

            Assert.Equal(0, inventory.Add(new Item("Berries", 9)));
            Assert.Equal(new[] { 10, 2 }, inventory.slots.Where(i => i != null && i.id == "Berries").Select(i => (int)i.count));

            inventory.activeSlot = inventory.slots.FindIndex(i => i != null && i.id == "Berries");
            float satiety = player.satiety.value;
            player.Use(player.gameObject);
            Frames(5);
            Assert.Equal(11, inventory.Count("Berries"));
            Assert.InRange(player.satiety.value, satiety + 4.5f, satiety + 5);

            player.ThrowCurrentActiveItem();
            Frames(2);
            Assert.Equal(10, inventory.Count("Berries"));
            Assert.Equal(1, (int)UnityEngine.Object.FindObjectsOfType<ItemModel>().Single(m => m.id == "Berries").item.count);

            inventory.Add(new Item("RoastedMeat"));
            UseFromInventory(player, "RoastedMeat");
            Assert.InRange(player.satiety.value, 99, 100);
            Assert.Contains(player.effects, e => e.id == "TastyFood");

            while (inventory.Add(new Item("Stone", 20)) == 0) { }
            ItemModel meat = DropInWorld(player, "Meat", 1);
            meat.GetComponent<ItemUsable>().Use(player);
            Frames(2);
            Assert.False(meat.inPool);
            Assert.False(inventory.Contains("Meat"));

            // Arrows that only partly fit: the rest goes to the empty arrow slot.
            inventory.Pop(0, 20);
            inventory.Add(new Item("Arrow", 15));
            ItemModel arrows = DropInWorld(player, "Arrow", 10);
            arrows.GetComponent<ItemUsable>().Use(player);
            Frames(2);
            Assert.Equal(20, inventory.Count("Arrow"));
            Assert.Equal(5, (int)player.equipment.GetItem(ItemType.Arrow).count);
        }

        static void UseFromInventory(Player player, string id)
        {
            player.inventory.activeSlot = player.inventory.slots.FindIndex(i => i != null && i.id == id);
            player.Use(player.gameObject);
            Frames(2);
        }

        // The equipment window's drag out of a slot pops the item and puts it in the inventory.
        [Fact]
        public void EquippingArmourAndWeaponsMovesThemOutOfTheInventoryAndTheStatsFollow()
        {
            StartGame();
            Player player = Player.local;
            PlayerInventory inventory = player.inventory;
            foreach (string id in new[] { "LeatherArmor", "StoneAxe", "Spear" })
                inventory.Add(new Item(id));

            UseFromInventory(player, "LeatherArmor");
            Assert.Equal("LeatherArmor", player.equipment.GetItem(ItemType.Armor).id);
            Assert.False(inventory.Contains("LeatherArmor"));
            Assert.Equal(10, player.Get(StatType.Armor).value);
            Assert.Equal(12, inventory.size);

            UseFromInventory(player, "StoneAxe");
            Assert.Equal(5, player.equipment.WeaponData.min);
            UseFromInventory(player, "Spear");
            Assert.Equal("Spear", player.equipment.EquipedWeapon.id);
            Assert.Equal(WeaponHit.Spear, player.equipment.WeaponData.hit);
            Assert.True(inventory.Contains("StoneAxe"));

            inventory.Add(player.equipment.Pop(ItemType.Armor));
            Frames(2);
            Assert.Null(player.equipment.GetItem(ItemType.Armor));
            Assert.Equal(0, player.Get(StatType.Armor).value);
            Assert.Equal(8, inventory.size);
            Assert.True(inventory.Contains("LeatherArmor"));
        }

        // The swing's trigger calls Hit when it touches the rock, the throw's and the arrow's trigger call
        // their handler (Physics finds nothing here); the throw and the shot are the animation events'
        // handlers. No creature prefab exists: the rock, tagged as a creature is, takes the thrown hits.
        [Fact]
        public void MeleeThrowAndShotDealWeaponDamageWithCritsAndAStrongAttackSpendsStamina()
        {
            StartGame();
            Player player = Player.local;
            ObjectModel rock = UnityEngine.Object.FindObjectsOfType<ObjectModel>().First(m => m.id == "Rock");
            rock.tag = "Enemy";
            rock.healthMax.value = 1000;
            rock.health.value = 1000;
            foreach (string id in new[] { "StoneAxe", "Bow", "Arrow" })
                player.inventory.Add(new Item(id, id == "Arrow" ? 5 : 1));
            UseFromInventory(player, "StoneAxe");
            Item axe = player.equipment.EquipedWeapon;
            Stat crit = player.Get(StatType.CritChance);
            crit.value = 0;

            float damage = player.Hit(rock, rock.position);
            Assert.InRange(damage, 1 + 5, 3 + 10);
            Assert.Equal(1000 - damage, rock.health.value, 3);
            Assert.Equal(99, axe.health);
            Assert.Equal(damage, (float)player.experiences[ExperienceType.Attack].value, 3);
            crit.value = 100;
            Assert.InRange(player.Hit(rock, rock.position), 6 * 1.5f, 13 * 1.5f);
            crit.value = 0;

            float stamina = player.stamina.value;
            EngineLoop.HoldKey(KeyCode.Mouse1, true);
            Frames(180);
            EngineLoop.HoldKey(KeyCode.Mouse1, false);
            Frames(2);
            Assert.Equal(stamina - 40, player.stamina.value, 0); // the axe's model sets no cost: the default 40
            Assert.InRange(player.Hit(rock, rock.position, true, true), 6 * 1.5f, 13 * 2.5f);

            float health = rock.health.value;
            player.ThrowCurrentWeapon();
            Frames(2);
            Assert.Null(player.equipment.EquipedWeapon);
            ItemModel thrown = UnityEngine.Object.FindObjectsOfType<ItemModel>().Single(m => m.id == "StoneAxe" && m.GetComponent<ThrowTrigger>());
            thrown.GetComponent<ThrowTrigger>().OnTriggerEnter(rock.GetComponent<Collider>());
            Assert.InRange(health - rock.health.value, 10, 20);

            Frames(60); // the strong hit's attack state ends on its timer
            UseFromInventory(player, "Bow");
            UseFromInventory(player, "Arrow");
            health = rock.health.value;
            player.control.CanShoot();
            player.Shoot();
            Frames(2);
            Assert.Equal(4, (int)player.equipment.GetItem(ItemType.Arrow).count);
            ItemModel arrow = UnityEngine.Object.FindObjectsOfType<ItemModel>().Single(m => m.id == "Arrow" && m.GetComponent<ThrowTrigger>());
            arrow.GetComponent<ThrowTrigger>().OnTriggerEnter(rock.GetComponent<Collider>());
            Assert.InRange(health - rock.health.value, 8, 14);
        }

        // The held right action starts the throw; the throw is the handler of the "ThrowHandStone" animation event.
        [Fact]
        public void AHandStoneStackIsEquippedAndAHeldRightActionThrowsOneOfIt()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("HandStone", 3));
            UseFromInventory(player, "HandStone");
            Assert.Equal(("HandStone", 3), (player.equipment.EquipedWeapon.id, (int)player.equipment.EquipedWeapon.count));
            EngineLoop.HoldKey(KeyCode.Mouse1, true);
            Frames(2);
            EngineLoop.HoldKey(KeyCode.Mouse1, false);
            Assert.True(player.GetComponentInChildren<Animator>().GetBool("ThrowHandStone"));
            player.GetComponentInChildren<AnimationHealper>().ThrowHandStone();
            Frames(2);
            Assert.Equal(2, (int)player.equipment.EquipedWeapon.count);
        }

        // No creature prefab exists: the blow is the GetHit a creature's Hit calls on the player. The skill
        // window's Learn spends the point and calls AddSkill.
        [Fact]
        public void HitsRaiseTheAttackLevelAndTheLearnedRageSkillAngersTheHitPlayer()
        {
            StartGame();
            Player player = Player.local;
            ObjectModel rock = UnityEngine.Object.FindObjectsOfType<ObjectModel>().First(m => m.id == "Rock");
            rock.healthMax.value = 1000;
            rock.health.value = 1000;
            Experience attack = player.experiences[ExperienceType.Attack];
            for (int i = 0; i < 100 && attack.level == 0; i++)
                player.Hit(rock, rock.position);
            Assert.Equal(1, (int)attack.level);
            Assert.Equal(1, (int)attack.points);
            Assert.InRange((float)attack.value, 0, 250);

            player.AddSkill("Rage");
            Assert.Contains("Rage", player.abilities);
            float modifier = player.damageModifer.value;
            player.GetHit(rock, player.position, 5, false);
            Frames(2);
            Assert.DoesNotContain(player.effects, e => e.id == "Rage");
            player.GetHit(rock, player.position, 10, false);
            Frames(2);
            Assert.Contains(player.effects, e => e.id == "Rage");
            Assert.Equal(modifier + 50, player.damageModifer.value);
            Assert.Equal(85, player.health.value);
        }

        [Fact]
        public void ThePlayersStatsInventoryEquipmentAndSkillsSurviveASaveAndLoad()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("Stone", 7));
            player.inventory.Add(new Item("LeatherArmor"));
            UseFromInventory(player, "LeatherArmor");
            player.AddSkill("Sprint");
            player.experiences[ExperienceType.Hunt].value = 120;
            player.health.value = 60;
            SaveAndLoad();
            player = Player.local;
            Assert.Equal(7, player.inventory.Count("Stone"));
            Assert.Equal("LeatherArmor", player.equipment.GetItem(ItemType.Armor).id);
            Assert.Equal(10, player.Get(StatType.Armor).value);
            Assert.Contains("Sprint", player.abilities);
            Assert.Equal(1, (int)player.experiences[ExperienceType.Hunt].level);
            Assert.Equal(60, player.health.value);
        }

        [Fact]
        public void EachEffectTypeKeepsItsStackingRule()
        {
            StartGame();
            Player player = Player.local;
            player.AddEffect("Warming");
            player.AddEffect("Warming");
            Assert.Single(player.effects, e => e.id == "Warming");
            player.AddEffect("Meat");
            player.AddEffect("Meat");
            Assert.Equal(2, player.effects.Count(e => e.id == "Meat"));
            foreach (int i in new[] { 1, 2, 3, 4 })
                player.AddEffect("Cold");
            Assert.Single(player.effects, e => e.baseId == "Cold");
            Assert.Equal("Cold3", player.effects.Single(e => e.baseId == "Cold").id);
            player.AddEffect("Bleeding");
            player.AddEffect("Bandage");
            Frames(2);
            Assert.DoesNotContain(player.effects, e => e.id == "Bleeding");
            Assert.Null(player.AddEffect("NoSuchEffect"));
        }

        // The Hub's workbench opens the window when used; the builder records a finished workshop as below.
        [Fact]
        public void TheWorkbenchCraftsARecipeOfItsLevelFromItsIngredientsAndRefusesWithoutThem()
        {
            StartGame();
            Player player = Player.local;
            player.buildings.Build(new BuildingInfo { uid = 7, id = "Workshop", level = 1 });
            player.inventory.Add(new Item("Stick", 2));
            player.inventory.Add(new Item("Stone", 3));
            GUICanvasSoul.Instance.InstWorkbenchWindow();
            Frames(2);
            Assert.True(EventSystem.HostClick("WeaponsTab"));
            Frames(5);
            WorkbenchWindow window = UnityEngine.Object.FindObjectOfType<WorkbenchWindow>();
            Assert.True(window.GetComponentsInChildren<CraftListLine>().Single(l => l.receipt.id == "Spear").blocked);
            Assert.Equal("StoneAxe", window.currentRecipe.id);

            Assert.True(EventSystem.HostClick("CraftButton"));
            Frames(90);
            Assert.Equal(1, player.inventory.Count("StoneAxe"));
            Assert.False(player.inventory.Contains("Stick"));
            Assert.False(player.inventory.Contains("Stone"));
            Assert.False(window.isEnoughIngredients);
            EventSystem.HostClick("CraftButton");
            Frames(90);
            Assert.Equal(1, player.inventory.Count("StoneAxe"));
        }

        // The kitchen terminal opens the auto-kitchen when used; a click on a recipe line goes to its handler.
        [Fact]
        public void TheAutoKitchenCooksAKitchenRecipeOverItsTimeAndNotWithoutItsIngredients()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("Meat"));
            player.inventory.Add(new Item("Berries"));
            GUICanvasSoul.Instance.InstAutoKitchen();
            Frames(2);
            AutoKitchen kitchen = UnityEngine.Object.FindObjectOfType<AutoKitchen>();
            Assert.Equal("RoastedMeat", kitchen.currentRecipe.id);
            Assert.True(EventSystem.HostClick("CraftButton"));
            Frames(60 * 4);
            Assert.False(player.inventory.Contains("RoastedMeat"));
            Frames(60 * 2);
            Assert.Equal(1, player.inventory.Count("RoastedMeat"));
            Assert.False(player.inventory.Contains("Meat"));

            KitchenListLine salad = kitchen.GetComponentsInChildren<KitchenListLine>().Single(l => l.myRecipe.id == "Salad");
            ExecuteEvents.Execute(salad.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EventSystem.HostClick("CraftButton");
            Frames(60 * 3);
            Assert.Equal("Salad", kitchen.currentRecipe.id);
            Assert.False(player.inventory.Contains("Salad"));
            Assert.Equal(1, player.inventory.Count("Berries"));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }
    

        // The build menu's button calls Builder.Build when CanBuild allows. The builder's Update finds the spot by
        // Physics.Raycast (nothing here): the test does what its hit feeds, puts the preview there and lights the
        // correct indicator; the left click then builds, a right click cancels. The workshop's window upgrades and packs it.
        [Fact]
        public void AWorkshopIsBuiltAndUpgradedForItsCostPackedAndUnpackedFreeAndRefusedWithoutResources()
        {
            StartGame();
            Player player = Player.local;
            Builder builder = player.builder;
            player.inventory.Add(new Item("Wood", 9));
            Assert.False(builder.CanBuild("Workshop"));
            player.inventory.Add(new Item("Wood", 1));
            player.inventory.Add(new Item("Stone", 5));
            Assert.True(builder.CanBuild("Workshop"));
            builder.Build("Workshop");
            Frames(1);
            EngineLoop.HoldKey(KeyCode.Mouse1, true);
            Frames(2);
            EngineLoop.HoldKey(KeyCode.Mouse1, false);
            Frames(2);
            Assert.True(builder.canBuild);
            var workshop = Place(player, "Workshop");
            Assert.False(player.inventory.Contains("Wood"));
            Assert.False(player.inventory.Contains("Stone"));
            Assert.False(builder.CanBuild("Workshop"));
            Assert.Equal(1, player.buildings.GetWorkshop().level);

            Assert.True(workshop.GetComponent<BuildingUsable>().Use(player));
            Frames(2);
            Assert.False(UnityEngine.Object.FindObjectOfType<WorkshopWindow>().upgradeButton.interactable);
            player.inventory.Add(new Item("Wood", 10));
            player.inventory.Add(new Item("Stone", 5));
            Frames(2);
            Assert.True(EventSystem.HostClick("UpgradeButton"));
            Frames(90);
            Assert.Equal(2, workshop.level);
            Assert.Equal(2, player.buildings.GetWorkshop().level);
            Assert.False(player.inventory.Contains("Wood"));
            Assert.False(player.inventory.Contains("Stone"));

            Assert.True(EventSystem.HostClick("PackupButton"));
            Frames(2);
            Assert.True(player.buildings.GetWorkshop().isPacked);
            Assert.True(builder.CanBuild("Workshop"));
            Assert.Equal(2, Place(player, "Workshop").level);
            Assert.False(player.buildings.GetWorkshop().isPacked);
        }

        // The camp's pick-ups are terminals the selector's click reaches by a ray (physics finds nothing here), so their
        // Perform is called. The shelter brings the Build skill, whose menu (BuildButton or B) starts the shelter's build.
        [Fact]
        public void TheCampsPickUpsBringTheBuildSkillWhoseMenuBuildsTheShelterAndTheMapSkill()
        {
            StartGame();
            Player player = Player.local;
            TutorialHintSystem tutorial = TutorialHintSystem.Instance;
            tutorial.HowToMoveStep.Complete();
            tutorial.RotateCameraStep.Complete();
            TerminalMessage PickUp(string name) => UnityEngine.Object.FindObjectsOfType<TerminalMessage>().Single(t => t.name == name);
            Assert.True(PickUp("ShelterPickUp").Perform());
            Assert.True(tutorial.GrabShelterStep.IsComplete);
            Assert.Contains("Build", player.abilities);
            Frames(20);
            Assert.True(EventSystem.HostClick("BuildButton"));
            Frames(1);
            Assert.True(tutorial.OpenBuildMenuStep.IsComplete);
            EngineLoop.PressKey(KeyCode.B);
            Frames(2);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BuildMenu>());
            EngineLoop.PressKey(KeyCode.B);
            Frames(2);
            player.inventory.Add(new Item("Wood", 15));
            player.inventory.Add(new Item("Stone", 5));
            Assert.True(EventSystem.HostClick("Shelter/BuildingButton(Clone)"));
            Frames(1);
            Assert.Null(UnityEngine.Object.FindObjectOfType<BuildMenu>());
            // The click started the build, so Place's own Build call does nothing and it places that preview.
            Place(player, "Shelter");
            Assert.True(tutorial.BuildShelterStep.IsComplete);
            Assert.False(player.inventory.Contains("Wood"));

            Assert.True(PickUp("MapPickUp").Perform());
            Assert.True(player.HasSkill("Map"));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception || l.type == LogType.Error);
        }

        // A trap is placed from its item in the quick bar as a building from the menu (see Place). Physics finds nothing: the wolf's
        // walking into it is the trap's OnTriggerEnter called.
        [Fact]
        public void ATrapPlacedFromItsItemArmsAndStrikesAWolfThatEntersIt()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("SimpleTrap"));
            UseFromInventory(player, "SimpleTrap");
            var trap = (Trap)Place(player, "SimpleTrapActive");
            Assert.False(player.inventory.Contains("SimpleTrap"));
            Assert.False(trap.enabled);
            Frames(180);
            Assert.True(trap.enabled);
            var wolf = new ObjectData("Wolf", trap.position, Vector3.zero);
            wolf.Load();
            var creature = (Creature)wolf.model;
            trap.SendMessage("OnTriggerEnter", creature.GetComponent<Collider>());
            Frames(2);
            Assert.Contains(creature.effects, e => e.id == "SimpleTrapActive");
            Assert.True(creature.health.value < creature.healthMax.value);
            Assert.False(trap.enabled);
            Frames(180);
            Assert.Null(ObjectData.Get(trap.uid));
        }

        // Player.Use puts the item in hand on a Bonfire-tagged fire; the scripts hand it no target but the player himself, so
        // the test hands it the fire. The fire is put out as a frostguy puts it out.
        [Fact]
        public void ACampfireFromTheBuildMenuRoastsMeatAndWoodRelightsItOncePutOut()
        {
            StartGame();
            Player player = Player.local;
            player.abilities.Add("Build");
            player.inventory.Add(new Item("Wood", 6));
            player.inventory.Add(new Item("Meat", 1));
            Frames(20);
            EngineLoop.PressKey(KeyCode.B);
            Frames(2);
            Assert.True(EventSystem.HostClick("Campfire/BuildingButton(Clone)"));
            Frames(1);
            var fire = (Burner)Place(player, "Campfire");
            Assert.True(fire.IsBurning);
            void Put(string id)
            {
                player.inventory.activeSlot = player.inventory.slots.FindIndex(i => i != null && i.id == id);
                player.Use(fire.transform.Find("Fire").gameObject);
            }
            Put("Meat");
            Assert.False(player.inventory.Contains("Meat"));
            Frames(11 * 60);
            Assert.Contains(ObjectData.All, d => d.id == "RoastedMeat" && Vector3.Distance(d.position, fire.position) < 3);

            fire.Extinguish(true);
            Assert.False(fire.IsBurning);
            Put("Wood");
            Assert.True(fire.IsBurning);
            Assert.False(player.inventory.Contains("Wood"));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception || l.type == LogType.Error);

            // It burns on through each save and load.
            uint uid = fire.uid;
            for (int round = 0; round < 2; round++)
            {
                SaveAndLoad();
                Assert.True(((Burner)ObjectData.Get(uid).model).IsBurning);
            }
        }

        // The shelter's window reads as many skills of each branch as the shelter's level.
        [Fact]
        public void AShelterUpgradedToLevelTwoOffersTheSecondSkillOfEachBranch()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("Wood", 20));
            player.inventory.Add(new Item("Wood", 15));
            player.inventory.Add(new Item("Stone", 15));
            var shelter = Place(player, "Shelter");
            Assert.True(shelter.GetComponent<BuildingUsable>().Use(player));
            Frames(2);
            Assert.True(EventSystem.HostClick("UpgradeButton"));
            Frames(90);
            Assert.Equal(2, player.buildings.GetShelter().level);
            EngineLoop.PressKey(KeyCode.Escape);
            Frames(2);
            Assert.True(shelter.GetComponent<BuildingUsable>().Use(player));
            Frames(2);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ShelterWindow>());
            Assert.All(SkillSystem.instance.trees[0].branches, b => Assert.Contains(b.skills[1], player.learned.Keys));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception);
        }

        // A player who dies with items in the shelter leaves them in a bag at the shelter. The bag is used as the selector's click
        // would (physics finds nothing here), and its use drops them.
        [Fact]
        public void ADeadPlayersShelterItemsAreLeftInABagWhoseUseDropsThem()
        {
            StartGame();
            Player player = Player.local;
            player.inventory.Add(new Item("Wood", 15));
            player.inventory.Add(new Item("Stone", 5));
            var shelter = Place(player, "Shelter");
            player.shelterInventory.AddRange(new[] { new Item("Iron", 3), null, new Item("Salad", 2) });
            player.health.value = 0;
            Frames(2);
            Assert.True(player.isDead);
            Assert.All(player.shelterInventory, Assert.Null);
            Bag bag = UnityEngine.Object.FindObjectsOfType<Bag>().Single();
            uint uid = bag.uid;
            Assert.Equal(shelter.position, bag.position);

            player.Resurrect();
            player.position = bag.position + Vector3.back;
            Assert.True(bag.GetComponent<BagTerminal>().Use(player));
            Frames(120);
            var dropped = UnityEngine.Object.FindObjectsOfType<ItemModel>().Where(m => m.id == "Iron" || m.id == "Salad");
            Assert.Equal(new[] { ("Iron", 3), ("Salad", 2) }, dropped.Select(m => (m.id, (int)m.item.count)).OrderBy(d => d.id));
            Assert.Empty(World.current.shelterBags[uid]);
            Assert.Null(ObjectData.Get(uid));
            Assert.DoesNotContain(Log.Lines, l => l.type == LogType.Exception || l.type == LogType.Error);
        }

        static Buildable Place(Player player, string id)
        {
            player.builder.Build(id);
            Frames(1);
            Buildable preview = UnityEngine.Object.FindObjectsOfType<Buildable>().Single(b => b.id == id && b.transform.Find("Correct(Clone)"));
            preview.transform.position = player.position + Vector3.forward * 2;
            preview.transform.Find("Correct(Clone)").gameObject.SetActive(true);
            EngineLoop.HoldKey(KeyCode.Mouse0, true);
            Frames(2);
            EngineLoop.HoldKey(KeyCode.Mouse0, false);
            Frames(60);
            Assert.True(player.builder.canBuild);
            // The placed model is the one its record holds: no second copy is loaded.
            Assert.Same(preview, UnityEngine.Object.FindObjectsOfType<Buildable>().Single(b => b.id == id));
            return preview;
        }
    }
}
