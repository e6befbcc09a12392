/*
 * Keeps the object active only if one of its selected holiday flags is set in Calendar.Current()
 * at Start. In the editor, it removes itself when a parent-priority search finds an ObjectModel.
 */
using UnityEngine;

/// <summary>
/// Simple class for enable/disable object w/o scripts depends on current holidays.
/// </summary>
public class CalendarSwitcher : MonoBehaviour
{
    [SerializeField]
    [EnumFlag("Selected holidays")]
    private Holiday selectedHolidays;

    private void Start()
    {
        gameObject.SetActive((selectedHolidays & Calendar.Current()) != 0);
    }

    private void OnValidate()
    {
        ObjectModel obj = ComponentHelper.FindComponentInGameObject<ObjectModel>(gameObject, ComponentHelper.SeekPriority.Parent);
        if (obj != null)
        {
            Debug.LogError("Can't add a calendar switcher to an object model!");
            DestroyImmediate(this);
        }
    }
}
