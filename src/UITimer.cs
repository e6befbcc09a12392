using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD clock with the hour of the day from DayNightControl; hidden in summer.
/// </summary>
public class UITimer : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup myCanvasGroup;
    [SerializeField]
    private Text timeText;

    private void Update()
    {
        DayNightControl dayNight = DayNightControl.Instance;
        if (dayNight == null)
        {
            return;
        }

        // The day's elapsed share in game hours, e.g. half of a 24-hour day reads 12:00.
        float hours = dayNight.currentCycleTime / dayNight.dayCycleLength * dayNight.hoursPerDay;
        int minutes = Mathf.FloorToInt(hours * 60f);
        timeText.text = string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
    }

    public void SetInvisible(bool _isInvisible)
    {
        myCanvasGroup.alpha = _isInvisible ? 0 : 1;
    }
}
