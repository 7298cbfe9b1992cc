/*
 * Checks reader listing, the platform name read from an ATR, the report and its saved copy, and
 * the autostart marker, each against folders and environment variables that StandIns sets up.
 */
using Localization;

namespace Activation.Tests;

public class ReportTests
{
    // TS, T0 (TA1 and TD1 follow; four historical bytes), TA1, TD1, then "TEST".
    private const string Atr = "3B941101" + "54455354";

    [Fact]
    public void Readers_ListTheCardAndItsAtr_OrNoneWithoutTheService()
    {
        // A reader whose file holds an ATR is listed as holding a card, with that ATR.
        StandIns.Reader("Reader 0", Atr);
        var reader = Assert.Single(SmartCardReader.GetReaderInfos());
        Assert.Equal(new SmartCardReader.ReaderInfo("Reader 0", true, Atr), reader);

        // An empty ATR makes an empty reader, listed with false and GetText0(); with
        // STUB_READER_DIR unset, no reader is listed.
        StandIns.Reader("Reader 1", string.Empty);
        Assert.Equal(new SmartCardReader.ReaderInfo("Reader 1", false, StringTable.GetText0()), SmartCardReader.GetReaderInfos()[0]);

        Environment.SetEnvironmentVariable("STUB_READER_DIR", null);
        Assert.Empty(SmartCardReader.GetReaderInfos());
    }

    [Fact]
    public void PlatformDetector_NamesTheCardFromItsHistoricalBytes()
    {
        Assert.Equal("TEST", PlatformDetector.Detect(Atr).GetName());
        // Here T0 is 84: only TD1 follows, and its high nibble is 0, so the four historical bytes
        // start at the fourth byte.
        Assert.Equal("TEST", PlatformDetector.Detect("3B840154455354").GetName());
        Assert.Equal(StringTable.GetText0(), PlatformDetector.Detect(Atr).GetPath());
        // This ATR has only three bytes after TD1, fewer than the four T0 announces, so the length
        // check refuses it, as it does the next one with two.
        Assert.Equal(StringTable.GetText697(), PlatformDetector.Detect("3B8401000102").GetName());
        Assert.Equal(StringTable.GetText697(), PlatformDetector.Detect("3B84015445").GetName());
        // An empty ATR parses to fewer than two bytes and gives the unknown name.
        Assert.Equal(StringTable.GetText697(), PlatformDetector.Detect(StringTable.GetText0()).GetName());
    }

    [Fact]
    public async Task Report_ShowsReaderTokenAndCertificates_AndIsSavedToTheDesktop()
    {
        StandIns.Reader("Reader 0", Atr);
        StandIns.Token("/CN=Ayse Test/serialNumber=10000000146");
        string report = await ReportTools.BuildReportAsync(new Dictionary<string, string?>(), "owner", "10000000146");
        foreach (var part in new[] { "Reader 0", Atr, "TEST", StandIns.Serial, "Ayse Test", "owner", "0146" })
            Assert.Contains(part, report);

        Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
        string path = ReportTools.SaveReportToDesktop(report);
        Assert.Equal(report, File.ReadAllText(path));
        File.Delete(path);
        // The report holds no link, so ExtractLink gives GetText0().
        Assert.Equal(StringTable.GetText0(), LinkOpener.ExtractLink(report));
    }

    [Fact]
    public void AutostartMarker_IsWrittenOnce_AndTheCardServiceStartFailsQuietly()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", StandIns.NewFolder());
        string marker = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetText682());
        // The second call finds the rewritten marker and leaves "kept" in place.
        StartupManager.InitializeAutostartMarker();
        Assert.Equal(StringTable.GetText219(), File.ReadAllText(marker));
        File.WriteAllText(marker, "kept");
        StartupManager.InitializeAutostartMarker();
        Assert.Equal("kept", File.ReadAllText(marker));

        // There is no assertion: the test passes as long as starting the service does not throw.
        SmartCardReader.StartSmartCardService();
    }
}
