/*
 * Sets this object's Renderer sorting order to 1000 on Awake and on each enable.
 */
using UnityEngine;

public class MeshSortingOrder : MonoBehaviour
{
    void Awake()
    {
        GetComponent<Renderer>().sortingOrder = 1000;
    }

    void OnEnable()
    {
        GetComponent<Renderer>().sortingOrder = 1000;
    }
}
