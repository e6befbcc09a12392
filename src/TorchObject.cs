/*
 * A torch item whose health burns down over time, with particle emission and light intensity
 * following the health left. Load and Create point ItemData at the model's item through
 * SetItemData, and Update does nothing before that. Die shows a broken popup and removes the
 * object's data.
 */
using UnityEngine;

public class TorchObject: ItemModel
{
    private Item ItemData;
    public ParticleSystem pSystem;
    public Light m_Light;

    public float maxEmissionRate;
    public float minEmissionRate;

    public float maxIntensity;

    private void SetLightIntensity()
    {
        // Equal to maxIntensity times the square root of health / healthMax: maxIntensity 2 at 25
        // of 100 health gives 1.
        m_Light.intensity = Mathf.Sqrt(ItemData.health / ((ItemData.healthMax / (maxIntensity * maxIntensity))));
    }

    public override void Load(ObjectData data)
    {
        base.Load(data);
        SetItemData(item);
    }

    public override void Create(PlayerCharacter owner = PlayerCharacter.None)
    {
        base.Create(owner);
        SetItemData(item);
    }

    public void SetItemData(Item data)
    {
        ItemData = data;
        health.value = ItemData.health;
        SetLightIntensity();
    }

    protected override void HealtChanged(Stat health)
    {
        base.HealtChanged(health);
        // Changes to the health stat are written back to the item.
        ItemData.health = health.value;
    }

    public override void Die()
    {
        if(data == null)
        {
            return;
        }
        GUICanvasSoul.Instance.InstPopUpWorld(transform.position, ("Item:" + item.id).T() + " " + "Simple:Broken".T(), 0f, -1, 30f, 2f);
        data.Remove();
    }

    void Update()
    {
        if (ItemData == null)
        {
            return;
        }

        var emission = pSystem.emission;
        float rateOverTimeConstant = emission.rateOverTime.constant;
        // Burns one health per second; emission follows the health fraction but not below
        // minEmissionRate, e.g. a max of 50 at 10 of 100 health gives 5, raised to a minimum of 8.
        // At 0 health nothing is updated any more.
        if (ItemData.health > 0)
        {
            ItemData.health -= Time.deltaTime;
            rateOverTimeConstant = ItemData.health / ItemData.healthMax * maxEmissionRate;
            if (rateOverTimeConstant <= minEmissionRate)
            {
                rateOverTimeConstant = minEmissionRate;
            }
            health.value = ItemData.health;
            SetLightIntensity();
            emission.rateOverTime = rateOverTimeConstant;
        }
    }

    private void TorchExtinguished(Item item)
    {
        if (item.health <= 0)
        {
            GUICanvasSoul.Instance.InstPopUpWorld(transform.position, ("Item:" + item.id).T() + " " + "Simple:Broken".T(), 0f, -1, 30f, 2f);
            Pool.Push(this);
        }
    }
}
