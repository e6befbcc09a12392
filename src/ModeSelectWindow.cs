using UnityEngine;

/// <summary>
/// Main-menu window that starts a new single-player game in the chosen mode. Its mode buttons call
/// SelectMode with the GameMode value (0 Norm, 1 EZ).
/// </summary>
public class ModeSelectWindow : MainMenuWindow
{
    private bool starting;

    /// <summary>
    /// A new game has no current save, so the world picks its start tile; the seed is new each time.
    /// </summary>
    public void SelectMode(int mode)
    {
        if (starting)
        {
            return;
        }
        starting = true;
        BackgroundSound.instance.PlaySound("MouseClick");

        Profile.SetGameMode((GameMode)mode);
        Save.Clear();
        World.seed = Random.Range(0, int.MaxValue);

        MainMenuCanvasSoul.Instance.StopSound();
        MainMenuCanvasSoul.Instance.StartSingleGame();
    }
}
