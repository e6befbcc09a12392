/// <summary>
/// Returns the destinations available for a save format version. The three listed releases get the
/// first five destinations, and any other version gets those five plus Bridge2, Homing and Vapor3.
/// A new array is built on each call.
/// </summary>
public static class DestinationsExtensions
{
    public static Destinations[] DestinationsInVersion(Save.FormatVersion version)
    {
        switch (version)
        {
            case Save.FormatVersion.Release_0_13_0:
            case Save.FormatVersion.Release_2_0_0:
            case Save.FormatVersion.Release_2_1_1:
                return new[]
                {
                    Destinations.Hub,
                    Destinations.Harrington,
                    Destinations.Hydra1,
                    Destinations.Bridge1,
                    Destinations.Nowhere
                };
            // Every version value not matched above falls here.
            default:
                return new[]
                {
                    Destinations.Hub,
                    Destinations.Harrington,
                    Destinations.Hydra1,
                    Destinations.Bridge1,
                    Destinations.Nowhere,
                    Destinations.Bridge2,
                    Destinations.Homing,
                    Destinations.Vapor3
                };
        }
    }
}
