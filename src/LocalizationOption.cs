/// <summary>
/// A language picker whose index is LocalizationSystem's language number. Apply saves the index and
/// switches language. Any language change raised by the system reloads the selection through Load,
/// so the list follows changes made elsewhere.
/// </summary>
public class LocalizationOption : MultichoiceOption
{
    public LocalizationOption()
    {
        LocalizationSystem.GetInstance().LanguageChangedEvent += Load;
    }

    public override void Load()
    {
        // This ignores the saved value and leaves lastSavedIndex alone, so a later Apply saves
        // only if the language differs from the last save.
        SelectedIndex = LocalizationSystem.GetInstance().langI;
    }

    protected override void DoDispose()
    {
        base.DoDispose();
        LocalizationSystem.GetInstance().LanguageChangedEvent -= Load;
    }

    public override string Name
    {
        get
        {
            return "Simple:Language".T();
        }
    }

    protected override string[] Names
    {
        get
        {
            // Positions must line up with langI values, because the index goes to ChangeLanguage
            // unchanged.
            return new[]
            {
                "ENGLISH",
                "FRENCH",
                "GERMAN",
                "PORTUGUESE-BRAZIL",
                "SIMPLIFIED CHINESE",
                "KOREAN",
                "RUSSIAN",
                "JAPANESE",
                "MEXICAN SPANISH",
                "POLISH",
                "TURKISH"
            };
        }
    }

    protected override bool Localize
    {
        get
        {
            return false;
        }
    }

    protected override string SaveKey
    {
        get
        {
            return "Localization";
        }
    }

    public override int GetNativeValue()
    {
        return LocalizationSystem.GetInstance().langI;
    }

    public override void Apply()
    {
        base.Apply();
        LocalizationSystem.GetInstance().ChangeLanguage(SelectedIndex);
    }
}
