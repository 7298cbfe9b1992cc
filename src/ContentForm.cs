/*
 * Shows a link beside a report text. Clicking the link opens the url in the browser. The read-only
 * box holds the report text, or GetText0() when none is given. The bottom bar copies the box's
 * current text or closes the window.
 */
using Localization;

namespace Activation;

/// <summary>
/// Modeless dialog for a link found in a reply: the link opens in the browser, and the report text
/// stays beside it to be copied.
/// </summary>
public class ContentForm : Form
{
    public ContentForm(string url, string html, string? raporMetni)
    {
        AutoScaleMode = AutoScaleMode.Dpi;
        Text = StringTable.GetText698();
        Size = new Size(560, 420);
        StartPosition = FormStartPosition.CenterScreen;
        BackColor = UiTheme.BackgroundColor;

        var baglanti = new LinkLabel
        {
            Text = url, Font = UiTheme.CreateFont(10f), LinkColor = UiTheme.LinkColor,
            Dock = DockStyle.Top, Height = 40, Padding = new Padding(16, 12, 16, 0)
        };
        baglanti.LinkClicked += (_, _) => LinkOpener.OpenInBrowser(url);

        var metin = new TextBox
        {
            Text = raporMetni ?? StringTable.GetText0(), Multiline = true, ReadOnly = true,
            ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Font = new Font(StringTable.GetText80(), 9f)
        };

        var alt = new Panel { Dock = DockStyle.Bottom, Height = 56 };
        var kopyala = UiTheme.CreateOutlineButton(StringTable.GetText699());
        kopyala.Location = new Point(16, 8);
        kopyala.Width = 160;
        // The copy result is ignored, so a failed copy shows nothing.
        kopyala.Click += (_, _) => ReportTools.TryCopyToClipboard(metin.Text);
        var kapat = UiTheme.CreateOutlineButton(StringTable.GetText700());
        kapat.Location = new Point(400, 8);
        kapat.Width = 120;
        kapat.Click += (_, _) => Close();
        alt.Controls.AddRange(new Control[] { kopyala, kapat });

        // The Fill text box is added before the two docked bars, so it fills only the space
        // between the link at the top and the button bar at the bottom.
        Controls.Add(metin);
        Controls.Add(alt);
        Controls.Add(baglanti);
    }
}
