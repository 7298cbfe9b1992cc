namespace Activation;

/// <summary>
/// The start-up settings that the SDK generates for newer targets, written here for .NET
/// Framework 4.8, where DPI awareness is not a call.
/// </summary>
internal static class ApplicationConfiguration
{
    public static void Initialize()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
    }
}
