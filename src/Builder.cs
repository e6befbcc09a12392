/*
 * Lets the player place a buildable. Build takes a preview from the pool. Update moves it each
 * frame to a ground point near the player and marks it valid or invalid. A left click commits it
 * through StartBuilding, and Cancel returns it to the pool on right release, pause or an open
 * window. BuildingProcess waits for construction and then records the building with the player and
 * with WorldSync, while Paying deducts the first cost and shows popups. The buildable field is the
 * shared state: while it is non-null, placement or construction is under way and no second build
 * can start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Builder : MonoBehaviour
{
    [SerializeField] private RectTransform selectionPrefab;
    [SerializeField] private GameObject correctPrefab;
    [SerializeField] private GameObject incorrectPrefab;

    private Player player;
    private PlayerKeyboardInput controller;

    private LayerMask groundMask;
    private LayerMask overlapMask;
    private LayerMask buildingOverlapMask;
    private Dictionary<string, Buildable> prefabs;
    private Buildable buildable;
    private Item item;

    private RectTransform selection;
    private GameObject correct;
    private GameObject incorrect;
    private bool isBuilding;

    /// <summary>
    /// True only when no preview or construction is active; Build, BuildDirect and Update all check
    /// it first.
    /// </summary>
    public bool canBuild
    {
        get
        {
            return buildable == null;
        }
    }

    /// <summary>
    /// The two markers are always switched together so one shows. HideIndicators turns both off,
    /// and this then reads as invalid.
    /// </summary>
    private bool isCorrect
    {
        get
        {
            return correct.activeSelf;
        }
        set
        {
            correct.SetActive(value);
            incorrect.SetActive(!value);
        }
    }

    private void Awake()
    {
        player = GetComponent<Player>();
        controller = GetComponent<PlayerKeyboardInput>();

        prefabs = new Dictionary<string, Buildable>();

        // Caches every id in the "Buildables" group. CanBuild indexes this dictionary, so an id
        // outside the group throws KeyNotFoundException.
        var ids = Prefab.GetIds("Buildables");

        foreach (var id in ids)
        {
            prefabs.Add(id, Prefab.Get<Buildable>(id));
        }

        groundMask = LayerMask.GetMask("Ground", "Underground", "Terrain", "Obstacle", "Default");
        overlapMask = LayerMask.GetMask("Player", "Enemy", "Usable", "Building", "Trap", "Resource", "Obstacle", "QuestUsable", "Default");
        // Same as overlapMask plus Underground, and used only when the placed object is a
        // Building.
        buildingOverlapMask = LayerMask.GetMask("Player", "Enemy", "Usable", "Building", "Trap", "Resource", "Obstacle", "QuestUsable", "Underground", "Default");

        selection = Instantiate(selectionPrefab);
        correct = Instantiate(correctPrefab);
        incorrect = Instantiate(incorrectPrefab);

        // The markers are created once and reused for every placement; they start hidden and
        // parented to the player.
        HideIndicators();
    }

    public bool CanBuild(string id)
    {
        var pack = player.buildings.CanBuild(id);
        var unpack = player.buildings.CanUnpack(id);
        var cost = prefabs[id].CanPayBulidCost(player.inventory);

        // Needs the player's permission for this id, plus either a packed copy to unpack or enough
        // resources to pay.
        return pack && (unpack || cost);
    }

    public Buildable BuildDirect(string buildableItemId, string consumableItemId, Vector3 position)
    {
        if (!canBuild || !player.control.CanAttack || !player.inventory.Contains(consumableItemId))
        {
             return null;
        }

        // Spends one consumable up front. Unlike Build, there is no placement check, no
        // construction wait and no cost payment.
        player.inventory.Remove(consumableItemId, 1);
        Buildable buildable = Pool.Pop<Buildable>(buildableItemId);
        buildable.transform.position = position;
        buildable.Create(player.Character);

        BuildingInfo info = buildable.GetInfo();
        player.buildings.Build(info);

        // Rotation and position are sent as zero, as in BuildingProcess; only id, level, owner and
        // uid come from the info.
        var buildData = new BuildData { id = info.id, eulerAngles = Vector3.zero, level = info.level, position = Vector3.zero, owner = player.Character, uid = info.uid };
        WorldSync.AddBuilding(buildData);

        return buildable;
    }

    public void Build(string id)
    {
        if (!canBuild || !player.control.CanAttack)
        {
            return;
        }

        // From here until Cancel or the end of construction, canBuild is false.
        buildable = Pool.Pop<Buildable>(id);

        var info = player.buildings.GetById(id);
        // Uses the level already recorded for this id, or 1 when the player has no record of it.
        var level = info == null ? 1 : info.level;
        buildable.Prepare(level);
        // The preview starts facing back toward the player, 180 degrees from the player's heading.
        buildable.transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y + 180f, 0f);

        player.control.canThrow = false;
        player.control.setCanAttack("Build", false);

        // Each handler added here is removed once, by Cancel, StartBuilding or BuildingProcess.
        controller.OnLeftActionDown += StartBuilding;
        controller.OnRightActionUp += Cancel;

        ShowIndicators();
    }

    public void Build(Item item)
    {
        if (!canBuild || !player.control.CanAttack)
        {
            return;
        }

        // Kept so the item is removed from the inventory once construction finishes, and so
        // StartBuilding leaves the cancel handler attached.
        this.item = item;
        // Item placements use the prefab id with "Active" appended: an item id "X" builds
        // "XActive".
        Build(item.id + "Active");
    }

    private void ShowIndicators()
    {
        Transform target = buildable.transform;
        float width = buildable.area.radius;
        // Markers float at 80% of the area height. The ring side is 2.5 times the radius, so a
        // radius 1 area gives a 2.5 by 2.5 square.
        float height = buildable.area.height * 0.8f;

        selection.SetParent(target);
        selection.localPosition = Vector3.zero;
        // Tilting 90 degrees on X lays the rect flat on the ground.
        selection.localEulerAngles = new Vector3(90f, 0f, 0f);
        selection.sizeDelta = Vector2.one * width * 2.5f;
        selection.gameObject.SetActive(true);

        correct.transform.SetParent(target);
        correct.transform.localPosition = new Vector3(0f, height, 0f);

        incorrect.transform.SetParent(target);
        incorrect.transform.localPosition = new Vector3(0f, height, 0f);
    }

    private void HideIndicators()
    {
        // Moved back under the player so the markers are not carried along when the buildable goes
        // back to the pool.
        selection.SetParent(transform);
        selection.gameObject.SetActive(false);

        correct.transform.SetParent(transform);
        correct.SetActive(false);

        incorrect.transform.SetParent(transform);
        incorrect.SetActive(false);
    }

    private void Cancel()
    {
        Debug.Log("Cancelling buildable");

        // Also stops BuildingProcess and Paying, so a construction cancelled partway never reaches
        // the code that records the building.
        StopAllCoroutines();
        player.control.animatorSetTrigger("Cancel", false);
        player.control.setCanMove("Build", true);
        player.control.setCanAttack("Build", true);
        player.control.SetBlockAttackAndRotation(false);
        isBuilding = false;
        player.control.canThrow = true;

        controller.OnLeftActionDown -= StartBuilding;
        controller.OnRightActionUp -= Cancel;

        HideIndicators();

        // Removes the preview, releases its sound and pools it; clearing the field makes canBuild
        // true again.
        if (buildable != null)
        {
            buildable.Remove();
            buildable.sound.Free();
            Pool.Push(buildable);
            buildable = null;
        }

        item = null;
    }

    private void Update()
    {
        // Does nothing when idle. During construction the preview stays where it was committed.
        if (canBuild || isBuilding)
        {
            return;
        }

        // Pausing or opening a window aborts placement rather than freezing it.
        if (GUICanvasSoul.IsPause || !GUICanvasSoul.Instance.IsNoOpenWindows())
        {
            Cancel();
            return;
        }

        RaycastHit hit;

        Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

        // The mouse ray reaches 100 units into the ground layers. On a miss, the preview keeps
        // last frame's position.
        if (!Physics.Raycast(mouseRay, out hit, 100f, groundMask))
        {
            return;
        }

        Vector3 direction = transform.position - hit.point;
        // The distance cap is twice the area radius, but never more than 2.5. A radius 0.8 area
        // allows 1.6, and a radius 2 area allows 2.5.
        float maxDistance = Mathf.Min(buildable.area.radius * 2f, 2.5f);

        if (direction.magnitude > maxDistance)
        {
            // Pulls the point back along the line to the player so it sits exactly maxDistance
            // away.
            hit.point = transform.position - direction.normalized * maxDistance;
        }

        // Casts straight down from 10 units above the clamped point, up to 20 units, so the
        // preview sits on the ground surface there.
        Ray heightRay = new Ray(hit.point + 10f * Vector3.up, Vector3.down);

        if (!Physics.Raycast(heightRay, out hit, 20f, groundMask))
        {
            return;
        }
            
        Vector3 hitPoint = hit.point;
        // A ground point more than one unit above or below the player is invalid and is drawn at
        // the player's height instead.
        if (Mathf.Abs(hitPoint.y - transform.position.y) > 1f)
        {
            hit.point = new Vector3(hit.point.x, transform.position.y, hit.point.z);

            isCorrect = false;
        }
        else
        {
            // Valid only when nothing on the chosen overlap layers lies within the area radius of
            // the point.
            isCorrect = !Physics.CheckSphere(hit.point, buildable.area.radius, buildable is Building ? buildingOverlapMask : overlapMask);
        }

        buildable.transform.position = hit.point;

        // direction runs from the unclamped mouse hit to the player, so the preview turns to face
        // the player.
        Rotate(direction);
    }

    private void StartBuilding()
    {
        // Runs before the validity test, so it happens on every click while placing.
        controller.EatLeftAction();

        if (!isCorrect)
        {
            return;
        }

        HideIndicators();

        controller.OnLeftActionDown -= StartBuilding;

        // For item placements the cancel handler stays attached during construction, so a right
        // release can still abort it.
        if (item == null)
        {
            controller.OnRightActionUp -= Cancel;
        }

        StartCoroutine(BuildingProcess());

        // When a packed copy exists it is unpacked instead, and no cost is paid.
        if (!player.buildings.CanUnpack(buildable.id))
        {
            StartCoroutine(Paying());
        }
    }

    private IEnumerator BuildingProcess()
    {
        buildable.Create(player.Character);
        isBuilding = true;
        player.control.SetBlockAttackAndRotation(true);
        player.control.setCanMove("Build", false);

        if (buildable.animateBuild)
        {
            player.control.animatorResetTrigger("Cancel");
            player.control.animatorSetTrigger("BuildAction", false);
        }

        // Waits for the buildable's own construction routine. If Cancel stops coroutines during
        // this wait, nothing below runs.
        yield return buildable.Construction();

        player.control.setCanMove("Build", true);
        player.control.setCanAttack("Build", true);
        player.control.SetBlockAttackAndRotation(false);

        player.control.canThrow = true;
        isBuilding = false;
        controller.OnRightActionUp -= Cancel;

        if (item != null)
        {
            // The item is consumed only after construction completes, so a cancelled item
            // placement keeps it.
            player.inventory.Remove(item.id, 1);
        }

        item = null;

        var data = buildable.GetInfo();
        player.buildings.Build(data);

        var buildData = new BuildData { id = data.id, eulerAngles = Vector3.zero, level = data.level, position = Vector3.zero, owner = player.Character, uid = data.uid };
        WorldSync.AddBuilding(buildData);

        Singleton<QuestSystem>.GetInstance().NotifyEvent(TaskDependency.DependencyType.Build, buildable.id);

        // Only Shelter and Workshop advance tutorial steps; other ids skip the switch.
        switch (buildable.id)
        {
            case "Shelter":
                TutorialHintSystem.Instance.BuildShelterStep.Complete();
                break;
            case "Workshop":
                TutorialHintSystem.Instance.BuildWorkshopStep.Complete();
                break;
        }

        MindSystem.Think("Build" + buildable.id, player);

        buildable = null;
    }

    private IEnumerator Paying()
    {
        // Only the first cost entry is paid; with no entries nothing is charged.
        if (buildable.costs.Length == 0)
        {
            yield break;
        }

        Cost cost = buildable.costs[0];

        cost.Pay(player.inventory);

        Vector3 pos = buildable.transform.position + (Vector3.up * buildable.area.height / 1.8f);

        var resources = new Dictionary<ResourceType, int>();
        // Gathers each resource type with a positive amount, in enum order. Then one popup per
        // type appears, half a second apart: amounts 3 and 2 show "-3" then "-2".
        foreach (ResourceType type in System.Enum.GetValues(typeof(ResourceType)))
        {
            if (cost[type] > 0)
            {
                resources.Add(type, cost[type]);
            }
        }

        foreach (var res in resources)
        {
            GUICanvasSoul.Instance.InstPopUpWorld(pos, "-" + res.Value.ToString(), 0f, (int)res.Key);

            yield return YieldContainer.Get(0.5f);
        }
    }

    private void Rotate(Vector3 direction)
    {
        // Below one unit the direction is too short to turn toward, so the rotation is held.
        if (direction.magnitude < 1f)
        {
            return;
        }

        Quaternion look = buildable.transform.rotation;
        Quaternion target = Quaternion.LookRotation(direction);

        // Slerps at 10 per second; at 60 fps each frame covers about a sixth of the remaining
        // angle.
        look = Quaternion.Slerp(look, target, 10f * Time.deltaTime);

        // Keeps only yaw, so the preview never tilts.
        buildable.transform.eulerAngles = new Vector3(0f, look.eulerAngles.y, 0f);
    }
}
