/*
 * Opens the attached building's window for a living player within usable distance, and returns
 * false otherwise.
 */
using UnityEngine;

public class BuildingUsable : Usable
{
    private Building building;

    private void Awake()
    {
        building = GetComponent<Building>();
    }

    public override bool Use(Player player)
    {
        if (player.isDead || Vector3.Distance(player.position, transform.position) > usableDistance)
        {
            return false;
        }

        player.Open(building);

        return true;
    }
}
