/*
 * Picks a web address out of an HTML fragment with a regular expression and shows it in a
 * ContentForm. If no address is found, or the form cannot be created or shown, the fragment string
 * itself is handed to the operating system's shell to open instead.
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Localization;

namespace Activation;

internal static class LinkOpener
{
    public static readonly string DefaultUrl = StringTable.GetText325();

    /// <summary>
    /// When ExtractLink finds no match, the whole html string is passed to OpenInBrowser. Any
    /// exception while building or showing the form falls back the same way. Show is modeless and
    /// takes sahip as its owner.
    /// </summary>
    public static void ShowLinkDialog(string html, IWin32Window? sahip, string? raporMetni)
    {
        string url = ExtractLink(html);
        if (url == StringTable.GetText0())
        {
            OpenInBrowser(html);
            return;
        }

        try
        {
            new ContentForm(url, html, raporMetni).Show(sahip);
        }
        catch
        {
            OpenInBrowser(html);
        }
    }

    public static string ExtractLink(string? html)
    {
        if (string.IsNullOrWhiteSpace(html))
            return StringTable.GetText0();

        // Only the first match counts, and its first capture group is the result. A null, empty or
        // whitespace input skips the regex and returns GetText0, just as a failed match does.
        var match = Regex.Match(html, StringTable.GetText324());

        if (!match.Success)
            return StringTable.GetText0();
        return match.Groups[1].Value;
    }

    public static void OpenInBrowser(string html)
    {
        try
        {
            // UseShellExecute lets the shell pick the handler for the string. Failures are
            // swallowed, so callers get no signal.
            Process.Start(new ProcessStartInfo(html) { UseShellExecute = true });
        }
        catch
        {
        }
    }
}
