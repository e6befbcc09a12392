// Builds every prefab group; the engine's Init clears them, so this runs after each Init and before any scene loads.
namespace Host
{
    public static class Prefabs
    {
        public static void Build()
        {
            ItemPrefabs.Build();
            TilePrefabs.Build();
            UiPrefabs.Build();
            PlayerPrefab.Build();
            CreaturePrefabs.Build();
            MenuWindows.Build();
            HudPrefabs.Build();
            CanvasPrefabs.Build();
            CraftWindows.Build();
            BuildingPrefabs.Build();
            TerminalWindows.Build();
            HubWindows.Build();
        }
    }
}
