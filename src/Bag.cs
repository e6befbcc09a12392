/*
 * A lootable bag model that holds a pool of items and throws loot out when opened. Start turns the
 * rim lights on while health is above 1 and builds the pool from the serialized drop list, and
 * AddToDropList extends it. Each CalculateLoot call spends one health point. It either throws this
 * uid's stored shelter list one item at a time or throws one random pool item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Bag : ItemModel
{
    [Header("Bag Loot Settings")]
    [SerializeField]
    private bool m_isShelterResidues;
    [SerializeField]
    private List<string> m_dropList;

    private List<Item> m_itemList;

    protected override void Awake()
    {
        base.Awake();

        m_itemList = new List<Item>();
    }

    protected override void Start()
    {
        base.Start();

        if (health.value > 1)
        {
            foreach (var rimLight in rimLights)
            {
                rimLight.Play();
            }
        }

            if (m_dropList != null)
            {
                foreach (var drop in m_dropList)
                {
                    var item = new Item(drop);
                    m_itemList.Add(item);
                }
            }
    }

    public void CalculateLoot()
    {
        if (data.health > 1)
        {
            if (m_isShelterResidues)
            {
                // Shelter residues take their items from the world's shelterBags entry for this
                // uid, and health is spent only when that entry exists.
                if (World.current.shelterBags.ContainsKey(uid))
                {
                    StartCoroutine(Dropping(World.current.shelterBags[uid]));
                    data.health -= 1;
                }
            }
            else
            {
                // Random.Range with int bounds excludes the maximum, so every pool index can be
                // picked.
                var item = m_itemList[Random.Range(0, m_itemList.Count)];
                DropItem(item);
                data.health -= 1;
            }
        }
        else {
            Debug.LogWarning("Drop list count = 0");
        }
    }

    public void StopRimLightning() {
        foreach (var rimLight in rimLights)
        {
            rimLight.Stop();
        }
    }

    private void DropItem(Item itemClass)
    {
        var throwVector = new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(0, 0.3f));
        var throwUpVector = Vector3.up;

        Throw(itemClass, throwUpVector, throwVector, this);
    }

    public void AddToDropList(List<Item> items)
    {
        // Null entries are skipped before they join the pool.
        m_itemList.AddRange(from i in items where i != null select i);
    }

    IEnumerator Dropping(List<Item> items)
    {
        // Consumes the passed list in place, removing the head after each throw, so the shared
        // shelter list ends empty.
        while (items.Count > 0)
        {
            var throwVector = new Vector3(Random.Range(-0.25f, 0.25f), 0, Random.Range(-0.25f, 0.25f));
            var throwUpVector = 2 * Vector3.up;

            if (items[0] != null)
            {
                // Each item is thrown straight up with y = 2 + 0.5 = 2.5 plus a random horizontal
                // vector, 0.2 s apart.
                Throw(items[0], new Vector3(0, (throwUpVector.y + 0.5f), 0), throwVector, this);
            }

            items.RemoveAt(0);

            yield return new WaitForSeconds(0.2f);
        }

        yield break;
    }

    public void Dissapear()
    {
        StartCoroutine(Disappearing(1f));
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);

        if (data.health > 1)
        {
            foreach (var rimLight in rimLights)
            {
                rimLight.Play();
            }
        }
    }
}
