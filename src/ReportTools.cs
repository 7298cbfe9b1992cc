/*
 * Builds a plain-text diagnostic report in fixed sections: header, operating system, smart card
 * readers, installation, token, certificates and network reachability. Each section has a title
 * line, and each finding is one appended line. Several probes (admin role, reader list, library
 * load, address parsing, TCP connects) are wrapped so that a failure becomes a fallback line and
 * the rest of the report is still built. Slow probes (reader and certificate reads) run on the
 * thread pool, and the network checks run one after another. The finished string can then be put
 * on the clipboard or written to a file on the desktop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Principal;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Localization;

namespace Activation;

internal static class ReportTools
{
    /// <summary>
    /// Races the connect task against a delay. It reports true only if the connect finished first,
    /// did not fault and left the client connected. A connect that throws synchronously, for
    /// example on a bad host name, is caught and gives false. The client is disposed on return,
    /// even if the connect is still pending after a timeout.
    /// </summary>
    private static async Task<bool> CanConnectAsync(string host, int port, int timeoutMs = 4000)
    {
        try
        {
            using var client = new TcpClient();
            var connect = client.ConnectAsync(host, port);
            // WhenAny does not rethrow a faulted connect, which is why IsFaulted is checked
            // explicitly on the next line.
            var finished = await Task.WhenAny(connect, Task.Delay(timeoutMs));
            return finished == connect && !connect.IsFaulted && client.Connected;
        }
        catch
        {
            return false;
        }
    }

    private static string YesNo(bool value)
    {
        if (!value)
            return StringTable.GetText300();
        return StringTable.GetText301();
    }

    public static async Task<string> BuildReportAsync(
        Dictionary<string, string?> config, string userName, string licenseKey)
    {
        var sb = new StringBuilder();

        // Only the last four characters of the key go into the report; for example "ABCD1234"
        // gives "1234". Null keys and keys shorter than four characters give GetText0, which the
        // header shows as the GetText591 placeholder.
        string keyTail = !string.IsNullOrEmpty(licenseKey) && licenseKey.Length >= 4
            ? licenseKey[^4..]
            : StringTable.GetText0();

        sb.AppendLine(StringTable.GetText587());
        sb.AppendLine(StringTable.GetText588() + DateTime.Now.ToString(StringTable.GetText589()));
        sb.AppendLine(StringTable.GetText590()
            + (userName == StringTable.GetText0() ? StringTable.GetText591() : userName));
        sb.AppendLine(StringTable.GetText592()
            + (keyTail == StringTable.GetText0() ? StringTable.GetText591() : StringTable.GetText593() + keyTail));
        sb.AppendLine();

        sb.AppendLine(StringTable.GetText594());
        sb.AppendLine(StringTable.GetText595() + Environment.OSVersion.VersionString);
        sb.AppendLine(StringTable.GetText596() + YesNo(Environment.Is64BitOperatingSystem));
        sb.AppendLine(StringTable.GetText597() + YesNo(Environment.Is64BitProcess));
        // If the current identity or role cannot be queried, the GetText599 line is written
        // instead of a yes/no answer.
        try
        {
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            sb.AppendLine(StringTable.GetText598()
                + YesNo(principal.IsInRole(WindowsBuiltInRole.Administrator)));
        }
        catch { sb.AppendLine(StringTable.GetText599()); }
        sb.AppendLine();

        sb.AppendLine(StringTable.GetText600());
        List<SmartCardReader.ReaderInfo> readers;
        try
        {
            // An exception while listing readers leaves an empty list, so it is reported exactly
            // like having no readers attached.
            readers = await Task.Run(() => SmartCardReader.GetReaderInfos());
        }
        catch { readers = new List<SmartCardReader.ReaderInfo>(); }

        if (readers.Count == 0)
        {
            sb.AppendLine(StringTable.GetText601());
            sb.AppendLine(StringTable.GetText602());
        }
        else
        {
            foreach (var reader in readers)
            {
                // The platform is detected for every reader, but only used when a card is present.
                // The path line is written only when the detected path differs from GetText0.
                var platform = PlatformDetector.Detect(reader.Atr());
                sb.AppendLine(StringTable.GetText603() + reader.Name());
                sb.AppendLine(StringTable.GetText604() + YesNo(reader.CardPresent()));
                if (reader.CardPresent())
                {
                    sb.AppendLine(StringTable.GetText605()
                        + (reader.Atr() == StringTable.GetText0() ? StringTable.GetText606() : reader.Atr()));
                    sb.AppendLine(StringTable.GetText607() + platform.GetName());
                    if (platform.GetPath() != StringTable.GetText0())
                        sb.AppendLine(StringTable.GetText608() + platform.GetPath());
                }
            }
        }
        sb.AppendLine();

        sb.AppendLine(StringTable.GetText609());
        var install = InstallLocator.FindRegistryInstall();
        sb.AppendLine(StringTable.GetText610() + YesNo(install.Bulundu));
        // The suffix is added only when an install was found and its version differs from
        // GetText255.
        sb.AppendLine(StringTable.GetText611()
            + (install.Yol == StringTable.GetText0() ? StringTable.GetText591() : install.Yol)
            + (install.Bulundu && install.Surum != StringTable.GetText255() ? StringTable.GetText612() : StringTable.GetText0()));
        bool libraryLoaded = false;
        // Any exception from loading the library counts as not loaded. LibraryPath is shown only
        // after a successful load.
        try { libraryLoaded = TokenLibrary.TryLoadLibrary(); } catch { }
        sb.AppendLine(StringTable.GetText613()
            + (libraryLoaded ? TokenLibrary.LibraryPath : StringTable.GetText614()));
        string executable = InstallLocator.FindExecutable();
        sb.AppendLine(StringTable.GetText615()
            + (executable == StringTable.GetText0() ? StringTable.GetText614() : executable));
        sb.AppendLine();

        sb.AppendLine(StringTable.GetText616());
        // When the token is unavailable, the section is a single line. Otherwise it lists the
        // serial, used memory and PIN-lock state, plus up to two extra PIN warning lines.
        var token = TokenLibrary.ReadTokenInfo();
        if (!token.IsAvailable())
        {
            sb.AppendLine(StringTable.GetText617());
        }
        else
        {
            sb.AppendLine(StringTable.GetText618());
            sb.AppendLine(StringTable.GetText619()
                + (token.SerialNumber() == StringTable.GetText0() ? StringTable.GetText591() : token.SerialNumber()));
            sb.AppendLine(StringTable.GetText620() + token.UsedMemory().ToString() + StringTable.GetText621());
            sb.AppendLine(StringTable.GetText622() + YesNo(token.IsUserPinLocked()));
            if (token.IsUserPinFinalTry())
                sb.AppendLine(StringTable.GetText623());
            if (token.IsUserPinCountLow())
                sb.AppendLine(StringTable.GetText624());
        }

        // The out value from ReadCertificates is discarded, and only the returned list is
        // reported. A count line comes first, then one line per certificate with name, validity
        // dates in the GetText173 format, and expired and qualified markers.
        var certificates = await Task.Run(() => TokenReader.ReadCertificates(out _));
        sb.AppendLine(StringTable.GetText625() + certificates.Count.ToString() + StringTable.GetText626());
        foreach (var certificate in certificates)
        {
            sb.AppendLine(string.Concat(
                StringTable.GetText627(),
                certificate.SimpleName == StringTable.GetText0() ? StringTable.GetText628() : certificate.SimpleName,
                StringTable.GetText629(),
                certificate.ValidFrom.ToString(StringTable.GetText173()),
                StringTable.GetText630(),
                certificate.ValidTo.ToString(StringTable.GetText173()),
                certificate.IsExpired ? StringTable.GetText631() : StringTable.GetText0(),
                certificate.IsQualified ? StringTable.GetText632() : StringTable.GetText0()));
            // There are three outcomes: no personal number, a number equal to the full licenseKey,
            // or a different number.
            sb.AppendLine(StringTable.GetText633()
                + (certificate.PersonalNumber == StringTable.GetText0()
                    ? StringTable.GetText606()
                    : certificate.PersonalNumber == licenseKey ? StringTable.GetText635() : StringTable.GetText634()));
        }
        sb.AppendLine();

        sb.AppendLine(StringTable.GetText636());
        // The host defaults to GetText637. The URL is taken from config under GetText247, or
        // GetText248 if the key is absent. If the value is null or does not parse as a Uri, the
        // exception is swallowed and the default host stays.
        string host = StringTable.GetText637();
        try
        {
            host = new Uri(config.TryGetValue(StringTable.GetText247(), out var adres) ? adres : StringTable.GetText248()).Host;
        }
        catch { }
        // There are three probes: the fixed host GetText11 on 443, and the configured host on 443
        // and on 8447.
        var targets = new (string Label, string Host, int Port)[]
        {
            (StringTable.GetText638(), StringTable.GetText11(), 443),
            (host + StringTable.GetText639(), host, 443),
            (host + StringTable.GetText640(), host, 8447)
        };
        foreach (var target in targets)
        {
            // The probes run one after another with a 4000 ms limit each, so if all three time out
            // this section takes about 12 seconds.
            bool reachable = await CanConnectAsync(target.Host, target.Port, 4000);
            // The label is padded with GetText641 and cut to 26 characters, so every status text
            // starts in the same column.
            sb.AppendLine((target.Label + StringTable.GetText641()).Substring(0, 26)
                + StringTable.GetText642()
                + (reachable ? StringTable.GetText644() : StringTable.GetText643()));
        }
        sb.AppendLine();
        sb.AppendLine(StringTable.GetText645());
        sb.AppendLine(StringTable.GetText646());
        sb.AppendLine(StringTable.GetText647());
        return sb.ToString();
    }

    /// <summary>
    /// Any exception from the clipboard is turned into a false return value rather than thrown.
    /// </summary>
    public static bool TryCopyToClipboard(string text)
    {
        try
        {
            Clipboard.SetText(text);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// The file name is GetText302, then the current time in the GetText303 format, then
    /// GetText165, written as UTF-8. The path is returned on success and GetText0 on any failure,
    /// so callers compare against GetText0.
    /// </summary>
    public static string SaveReportToDesktop(string report)
    {
        try
        {
            var path = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                StringTable.GetText302() + DateTime.Now.ToString(StringTable.GetText303()) + StringTable.GetText165());
            File.WriteAllText(path, report, Encoding.UTF8);
            return path;
        }
        catch
        {
            return StringTable.GetText0();
        }
    }
}
