using Localization;

namespace Activation;

internal static class StartupManager
{
    /// <summary>
    /// Writes the autostart marker on the first start: a file in the user's local application
    /// data that holds the tray arguments. An existing marker is left as it is. Failures reach the
    /// caller.
    /// </summary>
    public static void InitializeAutostartMarker()
    {
        string klasor = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        string isaret = Path.Combine(klasor, StringTable.GetText682());
        if (File.Exists(isaret))
            return;
        Directory.CreateDirectory(klasor);
        File.WriteAllText(isaret, StringTable.GetText219());
    }
}
