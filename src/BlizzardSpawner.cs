/*
 * Reacts to weather changes and acts only on a change from Blizzard to Clear, running on the
 * server or when there is no MultiplayerManager. On that change it removes every creature with
 * either configured id that is behind the scenes. Only if all of them could be removed does it
 * roll a chance to spawn one creature at the behind-the-scenes spawn closest to a random player.
 * On Halloween the Halloween id and probability are used. previousState carries the last weather
 * seen from one event to the next.
 */
using System.Linq;
using UnityEngine;

public class BlizzardSpawner : MonoBehaviour
{
    [SerializeField]
    [Header("All creatures with this IDs will be removed on next spawn event!")]
    private string creatureIdRegular = "SmokeGuy";
    [SerializeField]
    private string creatureIdHalloween = "SmokeGuy";

    [SerializeField]
    private float probRegular = 0.2f;
    [SerializeField]
    private float probHalloween = 0.6f;

    private WeatherController.WeatherState previousState;

    private void Start()
    {
        WeatherController.instance.WeatherChanged += OnWeatherChanged;
    }

    private bool TryRemoveSpawned()
    {
        // Any matching creature that is not behind the scenes stays and blocks the spawn for this
        // event.
        var allRemoved = true;
        var all = ObjectData.All.ToList();
        foreach (var od in all)
        {
            if (od.id == creatureIdRegular || od.id == creatureIdHalloween)
            {
                var closestBehind = World.IsPointBehindTheScenes(od.position);
                if (closestBehind)
                    od.Remove(true);
                else
                    allRemoved = false;
            }
        }
        return allRemoved;
    }

    private void OnWeatherChanged(WeatherController.WeatherState obj)
    {
        // Multiplayer clients return here, so only the server removes and spawns.
        if (MultiplayerManager.instance && !MultiplayerManager.instance.localTransport.isServer)
            return;

        var allRemoved = false;
        // Every other weather change only records the new state.
        if (obj == WeatherController.WeatherState.Clear && previousState == WeatherController.WeatherState.Blizzard)
        {
            allRemoved = true;
        }
        previousState = obj;

        if (allRemoved)
            allRemoved = TryRemoveSpawned();

        if (!allRemoved)
            return;

        var m_probability = Calendar.Halloween() ? probHalloween : probRegular;
        // With probRegular 0.2, a roll of 0.5 returns and a roll of 0.15 spawns, so about one
        // clear-up in five spawns outside Halloween.
        if (Random.value > m_probability)
            return;

        var id = Calendar.Halloween() ? creatureIdHalloween : creatureIdRegular;

        var players = World.AllPlayers().ToList();
        // Integer Random.Range excludes its upper bound, so the index always falls inside the
        // list.
        var player = players[Random.Range(0, players.Count)];
        var spawnpoint = World.current.ClosestBehindTheScenesSpawn(player.position);
        Debug.Log("Blizzard spawner creating " + id + " at " + spawnpoint);
        // Constructing the ObjectData is the spawn itself, and the instance is not kept here.
        new ObjectData(id, spawnpoint, Vector3.zero);
    }


}
