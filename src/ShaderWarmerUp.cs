/*
 * Warms up every assigned shader variant collection in Awake, before anything uses those shaders.
 */
using UnityEngine;

public class ShaderWarmerUp : MonoBehaviour
{
    [SerializeField]
    private ShaderVariantCollection[] shaderVariantCollections;

    private void Awake()
    {
        foreach (var item in shaderVariantCollections)
        {
            item.WarmUp();
        }
    }
}
