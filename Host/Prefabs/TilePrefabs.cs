// The world's tile templates ("Prefabs/Tiles/<id>", PrefabStorage group "Tiles") and the objects they place ("Prefabs/Objects/<id>", group "Objects").
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    public static class TilePrefabs
    {
        public static void Build()
        {
            ObjectModel rock = Object("Rock", 10);

            StartCamp(Tile("StartCamp", TileType.Custom, 0, new Vector3(5, 0, 5), new Vector3(-5, 0, 5)).gameObject);
            Garden(Tile("Hub-1", TileType.Custom, 0).gameObject);
            Tile("HomeTutorial", TileType.Custom, 0);
            Tile("Radio-1", TileType.Radiostation, 1).mapIcon = Wire.Art<Sprite>("Radio-1");
            Tile("Forest-1", TileType.Simple, 1, new Vector3(0, 0, 10));
            Tile("Field-1", TileType.Simple, 1);
            // WorldData's right column, east of the second world: no ground, so a player on it is out of every tile's bounds,
            // and no creature.
            TileTemplate border = Tile("Border", TileType.Custom, 0);
            UnityEngine.Object.DestroyImmediate(border.GetComponent<BoxCollider>());
            border.creaturesPositions.Clear();
        }

        /// <summary>A tile: its template and a ground box the size of a tile (the tile's bounds hold the player).</summary>
        static TileTemplate Tile(string id, TileType type, int count, params Vector3[] rocks)
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.layer = LayerMask.NameToLayer("Ground");
            var box = root.AddComponent<BoxCollider>();
            box.size = new Vector3(global::Tile.size, 2, global::Tile.size);
            box.center = new Vector3(0, -1, 0);
            var template = root.AddComponent<TileTemplate>();
            template.id = id;
            template.type = type;
            template.count = count;
            template.minZone = 0;
            // Zone 8 lies outside both worlds (WorldData.GetZone): no tile is put there.
            template.maxZone = 7;
            // Where the zone's creatures stand (the zones of WorldData say how many).
            template.creaturesPositions = new List<Vector3> { new Vector3(10, 0, 10) };
            foreach (Vector3 position in rocks)
            {
                template.objects.Add(new ObjectTemplate { id = "Rock", localPosition = position });
            }
            EngineLoop.RegisterResource("Prefabs/Tiles/" + id, template);
            return template;
        }

        /// <summary>The start camp's pick-ups, terminals that complete their tutorial step when used: the packed shelter
        /// (GrabShelterStep, which brings the Build skill) and the map (PickUpMapStep, the Map skill).</summary>
        static void StartCamp(GameObject tile)
        {
            PickUp(tile, "ShelterPickUp", "GrabShelterStep", "Terminal:ShelterKit", new Vector3(2, 0, 3));
            PickUp(tile, "MapPickUp", "PickUpMapStep", "Terminal:OldMap", new Vector3(-2, 0, 3));
        }

        static void PickUp(GameObject tile, string name, string step, string message, Vector3 position)
        {
            GameObject go = tile.Child(name, typeof(BoxCollider));
            go.layer = LayerMask.NameToLayer("Usable");
            go.transform.localPosition = position;
            var complete = go.AddComponent<CompleteTutorialStep>().Set("m_StepId", step);
            var terminal = go.AddComponent<TerminalMessage>().Set("m_State", TerminalState.Active);
            terminal.m_Type = TerminalMessage.MessageType.Bubble;
            terminal.m_Active = new[] { message };
            terminal.behaviours = new UsableBehaviors[] { complete };
        }

        /// <summary>The hub's garden bed (Gardener, "Carrot" seeds) and its plots (Plants): each shows dug earth, a seedling
        /// or the grown plant with one object per vegetable left. The bed's first collider takes seeds, the second a planted bed.</summary>
        static void Garden(GameObject tile)
        {
            GameObject bed = tile.Child("Garden", typeof(BoxCollider), typeof(BoxCollider), typeof(DialogCreator));
            bed.transform.localPosition = new Vector3(10, 0, 10);
            GameObject holder = bed.Child("Plants");
            for (int i = 0; i < 2; i++)
            {
                GameObject plot = holder.Child("Plot" + i);
                var states = new List<GameObject> { plot.Child("PlantedEarth"), plot.Child("Seedling"), plot.Child("Grown") };
                var vegetables = new List<GameObject>();
                for (int j = 0; j < 3; j++)
                {
                    vegetables.Add(states[2].Child("Carrot" + j));
                }
                plot.AddComponent(Wire.GameType("Plants")).Set("vegetableId", "Carrot").Set("plantStates", states).Set("GrowedItems", vegetables);
            }
            BoxCollider[] colliders = bed.GetComponents<BoxCollider>();
            bed.AddComponent(Wire.GameType("Gardener")).Set("VegetableId", "Carrot").Set("plantsHolder", holder)
                .Set("polivalka", bed.Child("Sprinkler")).Set("fCollider", colliders[0]).Set("sCollider", colliders[1]);
        }

        static ObjectModel Object(string id, float health)
        {
            GameObject root = EngineLoop.NewPrefab(id);
            root.layer = LayerMask.NameToLayer("Resource");
            root.AddComponent<BoxCollider>();
            var model = root.AddComponent<ObjectModel>();
            model.id = id;
            model.stats = new List<Stat> { new Stat(StatType.Health) { value = health }, new Stat(StatType.HealthMax) { value = health } };
            EngineLoop.RegisterResource("Prefabs/Objects/" + id, model);
            return model;
        }
    }
}
