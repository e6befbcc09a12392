/*
 * Copies a wearable's skinned meshes onto a character rig. After construction, AddEquipment makes
 * a container under the player transform. For each SkinnedMeshRenderer in the wearable, it then
 * adds a child with a renderer that shares the mesh but is bound to the player's own bones, found
 * by name. The callback receives the type and the container.
 */
using UnityEngine;

public class SwitchEquipment
{
    public delegate void ReturnObject(ItemType itemType, GameObject obj);

    private GameObject wearableObject;
    private Transform parentTransform;
    private ItemType currentType;
    private GameObject wearsContainer;

    public SwitchEquipment(GameObject wear, Transform player, ItemType type)
    {
        currentType = type;
        wearableObject = wear;
        parentTransform = player;
    }

    public void AddEquipment(ReturnObject rObject)
    {
        // A new container is made on each call.
        wearsContainer = new GameObject(wearableObject.name);
        wearsContainer.transform.parent = parentTransform;

        SkinnedMeshRenderer[] sRenderer = wearableObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer t in sRenderer)
        {
            ProcessBonedObject(t, rObject);
        }
    }

    private void ProcessBonedObject(SkinnedMeshRenderer p_Renderer, ReturnObject rObject)
    {
        GameObject g = new GameObject(p_Renderer.gameObject.name);
        SkinnedMeshRenderer r = (SkinnedMeshRenderer)g.AddComponent(typeof(SkinnedMeshRenderer));

        Transform[] _bones = new Transform[p_Renderer.bones.Length];
        Transform _rootBone = null;
        for (int i = 0; i < p_Renderer.bones.Length; i++)
        {
            // Bones are matched by name in the player hierarchy; a name with no match leaves a
            // null entry, and the root bone is the match for the source root bone's name.
            _bones[i] = FindChildByName(p_Renderer.bones[i].name, parentTransform);
            if (p_Renderer.bones[i].name == p_Renderer.rootBone.name)
            {
                _rootBone = _bones[i];
            }
        }

        r.bones = _bones;
        r.rootBone = _rootBone;

        r.sharedMesh = p_Renderer.sharedMesh;
        // Reading materials hands back instanced copies of the source materials.
        r.materials = p_Renderer.materials;

        g.transform.parent = wearsContainer.transform;
        // The copy takes the player's layer.
        g.layer = parentTransform.gameObject.layer;

        // Called once per renderer with the same container, so three renderers mean three calls
        // and a wearable without renderers means none.
        if (rObject != null)
        {
            rObject(currentType, wearsContainer);
        }
    }

    private Transform FindChildByName(string ThisName, Transform ThisGObj)
    {
        // Depth-first: checks the node itself, then each child in order, and returns the first
        // match or null.
        if (ThisGObj.name == ThisName)
        {
            return ThisGObj;
        }

        foreach (Transform child in ThisGObj)
        {
            Transform foundChild = this.FindChildByName(ThisName, child);
            if (foundChild != null)
            {
                return foundChild;
            }
        }

        return null;
    }
}
