/// <summary>
/// Supplies scene names. MainMenu tests the Calendar flags, checking Christmas before Halloween, so
/// Christmas wins when both are set. It caches the chosen name for later calls, while
/// WorldGeneration and Credits return fixed names.
/// </summary>
public static class Scenes
{
    private static string mainMenu;
    public static string MainMenu
    {
        get
        {
            if (string.IsNullOrEmpty(mainMenu))
            {
                var holiday = Calendar.Current();
                if ((holiday & Holiday.Christmas) != 0)
                {
                    mainMenu = "MainMenuChristmas";
                }
                else if ((holiday & Holiday.Halloween) != 0)
                {
                    mainMenu = "MainMenuHalloween";
                }
                else
                {
                    mainMenu = "MainMenu";
                }
            }

            return mainMenu;
        }
    }
    public static string WorldGeneration
    {
        get
        {
            return "worldGeneration";
        }
    }

    public static string Credits
    {
        get
        {
            return "Credits";
        }
    }
}
