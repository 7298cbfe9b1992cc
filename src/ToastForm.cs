/*
 * Shows small always-on-top notification cards stacked upward from the bottom-right of the primary
 * screen's working area, and builds their content from certificate data or caller-supplied
 * actions. ShowToast constructs a card, which sizes itself and sits above the cards already held
 * in the shared static list, then adds it to that list and shows it. On Shown the card fades in
 * and starts a countdown that pauses while the mouse is over it. A close by countdown, the close
 * label or the action button fades the card out, drops it from the list and restacks the rest.
 * Certificate cards hand their action to DetailsDialog, which asks ExpiryNotice for a page
 * address, opens it through the shell, or falls back to a modal local details window.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Localization;

namespace Activation;

/// <summary>
/// Sürekli üstte kalan küçük bildirim kartı. Kendi kendini ~12 sn sonra (ya da kapatılınca)
/// kapatır; fare üzerindeyken sayaç duraksar. Birden fazla bildirim alttan yukarı dizilir.
/// </summary>
public class ToastForm : Form
{
    /// <summary>
    /// Card width in pixels; it also sets the close label's x, the text widths (Genislik - 44) and
    /// the horizontal position, while Bosluk is the gap kept from the working-area edges.
    /// </summary>
    private const int Genislik = 380;
    private const int Bosluk = 16;
    /// <summary>
    /// At the 250 ms tick this is 48 ticks without hover before the card closes itself.
    /// </summary>
    private const int OtomatikKapamaMs = 12000;

    /// <summary>
    /// Showing a card does not take focus from the window the user is working in.
    /// </summary>
    protected override bool ShowWithoutActivation => true;

    protected override CreateParams CreateParams
    {
        get
        {
            // Two extended style bits are ORed onto the base parameters, so the styles the base
            // class already set are kept.
            CreateParams cp = base.CreateParams;
            cp.ExStyle |= 0x08000000;
            cp.ExStyle |= 0x00000080;
            return cp;
        }
    }

    /// <summary>
    /// Holds every open card in creation order; YigiliDuzenle places index 0 lowest on screen and
    /// each later card above it.
    /// </summary>
    private static readonly List<ToastForm> aktifler = new();

    private readonly System.Windows.Forms.Timer tmr = new();
    private readonly ToastContent bildirim;
    private readonly int yukseklik;
    private int kalanMs = OtomatikKapamaMs;
    private bool farede;

    public ToastForm(ToastContent bildirim)
    {
        this.bildirim = bildirim;
        // The action row adds height and the subtitle row adds 22 px: with both present the card
        // is 152 + 22 = 174 px, with neither 108 px.
        yukseklik = (bildirim.ActionText != StringTable.GetText0() ? 152 : 108)
                  + (bildirim.Subtitle != StringTable.GetText0() ? 22 : 0);

        AutoScaleMode = AutoScaleMode.Dpi;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        TopMost = true;
        Size = new Size(Genislik, yukseklik);
        BackColor = Color.White;
        // The card starts invisible; FadeIn raises the opacity once it has been shown.
        Opacity = 0;
        DoubleBuffered = true;

        // OlusturUi reads yukseklik for the button's y, so the height is computed first;
        // KonumlandirAltSag runs before ShowToast adds this card to aktifler, so only earlier
        // cards push it upward.
        OlusturUi();
        KonumlandirAltSag();

        tmr.Interval = 250;
        tmr.Tick += SayacTik;
        // The countdown starts only after the fade-in completes, so fading time is not counted.
        Shown += async (_, _) =>
        {
            await FadeIn();
            tmr.Start();
        };
        FormClosed += (_, _) =>
        {
            // After removal the remaining cards are restacked so the gap left by this one closes.
            aktifler.Remove(this);
            YigiliDuzenle();
        };
    }

    // ------------------------------------------------------------------
    // Statik yardımcılar
    // ------------------------------------------------------------------
    /// <summary>Bir bildirim gösterir ve listede izler.</summary>
    public static void ShowToast(ToastContent? n)
    {
        // Null content shows nothing, and any exception while creating or showing a card is
        // swallowed, so callers never see a failure.
        if (n is null) return;
        try
        {
            var form = new ToastForm(n);
            aktifler.Add(form);
            form.Show();
        }
        catch
        {
        }
    }

    /// <summary>Sertifika bilgisinden geçerlilik bildirimi üretir; düğmesi ayrıntıları açar.</summary>
    public static ToastContent FromCertificate(TokenReader.CertificateInfo s)
    {
        // The subtitle depends on expiry: an expired certificate gets text 177, one with 60 or
        // fewer days left gets the day count between texts 175 and 176 (e.g. 45), and any other
        // gets GetText0, which leaves out the subtitle row.
        return new ToastContent(
            s.DisplayName == StringTable.GetText0() ? StringTable.GetText171() : s.DisplayName,
            s.KindLabel + StringTable.GetText172() + s.ValidTo.ToString(StringTable.GetText173()) + StringTable.GetText174(),
            s.IsExpired
                ? StringTable.GetText177()
                : s.DaysUntilExpiry <= 60
                    ? StringTable.GetText175() + s.DaysUntilExpiry.ToString() + StringTable.GetText176()
                    : StringTable.GetText0(),
            StringTable.GetText178(),
            () => DetailsDialog.OpenCertificate(s, false, StringTable.GetText0()));
    }

    /// <summary>Sertifika bilgisinden düğmesiz, sade bir bildirim üretir.</summary>
    public static ToastContent FromSimpleCertificate(TokenReader.CertificateInfo? s)
    {
        // A null certificate falls back to fixed texts; the action is null and the action text is
        // GetText0, so no button is created.
        return new ToastContent(
            s != null && s.DisplayName != StringTable.GetText0() ? s.DisplayName : StringTable.GetText179(),
            s != null ? s.KindLabel + StringTable.GetText181() : StringTable.GetText180(),
            StringTable.GetText0(), StringTable.GetText0(), null);
    }

    /// <summary>Düğmesiz sabit metinli bildirim.</summary>
    public static ToastContent CreateBlank()
    {
        return new ToastContent(StringTable.GetText182(), StringTable.GetText183(), StringTable.GetText0(),
                                StringTable.GetText0(), null);
    }

    /// <summary>Verilen eylemi düğmesine bağlayan bildirim.</summary>
    public static ToastContent FromPrimaryAction(Action eylem)
    {
        // The given delegate becomes OnAction and runs when the card's button is clicked.
        return new ToastContent(StringTable.GetText184(), StringTable.GetText185(), StringTable.GetText0(),
                                StringTable.GetText186(), eylem);
    }

    /// <summary>Verilen eylemi düğmesine bağlayan ikinci tür bildirim.</summary>
    public static ToastContent FromSecondaryAction(Action eylem)
    {
        return new ToastContent(StringTable.GetText187(), StringTable.GetText188(), StringTable.GetText0(),
                                StringTable.GetText189(), eylem);
    }

    private void OlusturUi()
    {
        // --- Renkli kenar şeridi + çerçeve ---
        Paint += (_, e) =>
        {
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // A 5-pixel brand stripe runs down the left edge; the border is drawn at Width - 1 and
            // Height - 1 so its right and bottom lines stay inside the form.
            using (var sol = new SolidBrush(UiTheme.BrandColor))
                e.Graphics.FillRectangle(sol, 0, 0, 5, Height);
            using var cerceve = new Pen(UiTheme.MutedTextColor);
            e.Graphics.DrawRectangle(cerceve, 0, 0, Width - 1, Height - 1);
        };

        Controls.Add(new Label
        {
            Text = StringTable.GetText168(), Font = UiTheme.CreateFont(11f, FontStyle.Bold), ForeColor = UiTheme.BrandColor,
            AutoSize = true, Location = new Point(20, 16), BackColor = Color.Transparent
        });

        var kapat = new Label
        {
            Text = StringTable.GetText169(), Font = UiTheme.CreateFont(11f, FontStyle.Regular), ForeColor = UiTheme.TitleColor, AutoSize = true,
            Cursor = Cursors.Hand, Location = new Point(Genislik - 32, 14), BackColor = Color.Transparent
        };
        kapat.MouseEnter += (_, _) => kapat.ForeColor = UiTheme.BrandColor;
        kapat.MouseLeave += (_, _) => kapat.ForeColor = UiTheme.TitleColor;
        kapat.Click += (_, _) => FadeOutKapat();
        Controls.Add(kapat);

        Controls.Add(new Label
        {
            Text = bildirim.Title, Font = UiTheme.CreateFont(13f, FontStyle.Bold), ForeColor = UiTheme.BorderColor,
            AutoSize = false, AutoEllipsis = true,
            Location = new Point(20, 46), Width = Genislik - 44, Height = 24, BackColor = Color.Transparent
        });
        Controls.Add(new Label
        {
            Text = bildirim.Message, Font = UiTheme.CreateFont(10f, FontStyle.Regular), ForeColor = UiTheme.TitleColor,
            AutoSize = false, Location = new Point(20, 72), Width = Genislik - 44, Height = 20,
            BackColor = Color.Transparent
        });
        // This row exists only under the same condition that added 22 px to yukseklik.
        if (bildirim.Subtitle != StringTable.GetText0())
        {
            Controls.Add(new Label
            {
                Text = bildirim.Subtitle,
                Font = UiTheme.CreateFont(9.5f, FontStyle.Bold),
                ForeColor = bildirim.Subtitle.Contains(StringTable.GetText170()) ? UiTheme.BrandColor : UiTheme.LinkColor,
                AutoSize = false, AutoEllipsis = true,
                Location = new Point(20, 94), Width = Genislik - 44, Height = 20,
                BackColor = Color.Transparent
            });
        }

        // This matches the test that chose 152 over 108 px; the button sits 44 px above the
        // bottom, e.g. y = 108 on a 152 px card.
        if (bildirim.ActionText != StringTable.GetText0())
        {
            var btn = UiTheme.CreateHoverButton(bildirim.ActionText);
            btn.Location = new Point(20, yukseklik - 44);
            btn.Width = 200;
            btn.Height = 30;
            btn.Font = UiTheme.CreateFont(9.5f, FontStyle.Bold);
            btn.Click += (_, _) =>
            {
                // The action is read before the fade-out starts; FadeOutKapat returns at its first
                // await, so the action runs while the card is still fading, and any exception it
                // throws is discarded.
                var eylem = bildirim.OnAction;
                FadeOutKapat();
                try { eylem?.Invoke(); } catch { }
            };
            Controls.Add(btn);
        }

        // Fare izleme: kartın kendisi ve tüm çocuk kontroller
        foreach (Control c in Controls)
        {
            // Only direct children get handlers; the loop runs after all labels and the button are
            // added, so each of them is covered.
            BaglaFare(c);
        }
        BaglaFare(this);
    }

    private void BaglaFare(Control c)
    {
        c.MouseEnter += (_, _) =>
        {
            farede = true;
            // Hovering guarantees at least 4000 ms (16 ticks) remain after the mouse leaves: 1000
            // ms left becomes 4000, while 9000 stays 9000.
            kalanMs = Math.Max(kalanMs, 4000);
        };
        // Moving from a child onto the card's own surface raises MouseLeave on the child; checking
        // the cursor against the card's bounds keeps the pause in that case.
        c.MouseLeave += (_, _) => { farede = FareFormdaMi(); };
    }

    /// <summary>
    /// Bounds and Cursor.Position are both in screen coordinates, so they can be compared directly.
    /// </summary>
    private bool FareFormdaMi() => Bounds.Contains(Cursor.Position);

    private void KonumlandirAltSag()
    {
        // Without a primary screen a fixed 1280x720 area is assumed.
        var sinir = Screen.PrimaryScreen?.WorkingArea ?? new Rectangle(0, 0, 1280, 720);
        int x = sinir.Right - Genislik - Bosluk;
        int kumulatif = 0;
        foreach (var f in aktifler)
        {
            if (!f.IsDisposed) kumulatif += f.Height + 10;
        }
        // Example: bottom 1040 with earlier cards of 108 and 174 px gives kumulatif 118 + 184 =
        // 302, so a 108 px card gets y = 1040 - 108 - 16 - 302 = 614; the result never goes above
        // Top + 16.
        int y = sinir.Bottom - yukseklik - Bosluk - kumulatif;
        Location = new Point(x, Math.Max(sinir.Top + Bosluk, y));
    }

    private static void YigiliDuzenle()
    {
        var sinir = Screen.PrimaryScreen?.WorkingArea ?? new Rectangle(0, 0, 1280, 720);
        int alttan = 0;
        foreach (var f in aktifler)
        {
            // Disposed cards neither move nor add to the offset.
            if (f.IsDisposed) continue;
            try
            {
                // X is kept and only the height is restacked; the offset grows by height plus 10
                // even when the move throws.
                f.Location = new Point(f.Location.X, Math.Max(sinir.Top + Bosluk, sinir.Bottom - f.Height - Bosluk - alttan));
            }
            catch { }
            alttan += f.Height + 10;
        }
    }

    // ------------------------------------------------------------------
    // Yaşam döngüsü
    // ------------------------------------------------------------------
    private async Task FadeIn()
    {
        // Opacity steps 0, 0.12 … 0.96, nine steps about 12 ms apart, before being set to 1.
        for (double o = 0; o < 1.0; o += 0.12)
        {
            // Stops quietly if the card is disposed during the fade.
            if (IsDisposed) return;
            Opacity = o;
            await Task.Delay(12);
        }
        if (!IsDisposed) Opacity = 1;
    }

    private async void FadeOutKapat()
    {
        // Stopping the timer keeps the countdown from starting a second fade-out after a click has
        // already started one.
        tmr.Stop();
        // From full opacity this takes seven steps (1, 0.85 … 0.1) before closing.
        for (double o = Opacity; o > 0; o -= 0.15)
        {
            if (IsDisposed) return;
            try { Opacity = o; } catch { break; }
            await Task.Delay(12);
        }
        // Close raises FormClosed, which removes the card from aktifler and restacks the others.
        if (!IsDisposed) Close();
    }

    private void SayacTik(object? sender, EventArgs e)
    {
        // While hovered the countdown is frozen, not reset.
        if (farede) return;
        kalanMs -= tmr.Interval;
        if (kalanMs <= 0)
        {
            tmr.Stop();
            FadeOutKapat();
        }
    }

    /// <summary>Bildirim kartının içeriği.</summary>
    public record ToastContent(
        string Title,
        string Message,
        string Subtitle = "",
        string ActionText = "",
        Action? OnAction = null
    );
}

// ----------------------------------------------------------------------
// Sertifika ayrıntıları: önce çevrimiçi sayfa, açılamazsa yerel bilgi ekranı.
// ----------------------------------------------------------------------
internal static class DetailsDialog
{
    /// <summary>Sertifikanın çevrimiçi sayfasını açar; adres yoksa ya da açılamazsa yerel ekranı gösterir.</summary>
    public static async void OpenCertificate(TokenReader.CertificateInfo? certificate, bool silentMode = false, string suffix = "")
    {
        // A null certificate opens nothing at all.
        if (certificate is null) return;
        // The personal number is sent unless it equals GetText0, in which case the registration
        // number is sent; dates use format text 555, and the last argument is true only outside
        // silent mode.
        var sonuc = await ExpiryNotice.RequestAsync(
            certificate.DisplayName,
            certificate.Position,
            certificate.KindLabel,
            certificate.PersonalNumber != StringTable.GetText0() ? certificate.PersonalNumber : certificate.RegistrationNumber,
            certificate.ValidFrom.ToString(StringTable.GetText555()),
            certificate.ValidTo.ToString(StringTable.GetText555()),
            certificate.IssuerName,
            certificate.IsQualified,
            !silentMode);
        string adres = sonuc.GetUrl();
        // The suffix is joined with text 556 only when both the address and the suffix differ from
        // GetText0.
        if (adres != StringTable.GetText0() && suffix != StringTable.GetText0())
        {
            adres = adres + StringTable.GetText556() + suffix;
        }
        // In silent mode a known address whose result is not new opens nothing.
        if (silentMode && adres != StringTable.GetText0() && !sonuc.IsNew())
        {
            return;
        }
        if (adres != StringTable.GetText0())
        {
            try
            {
                // Returns only if the shell launch succeeds; a launch failure falls through to the
                // local window.
                Process.Start(new ProcessStartInfo(adres) { UseShellExecute = true });
                return;
            }
            catch { }
        }
        // Also reached with no address, including in silent mode.
        Goster(certificate);
    }

    /// <summary>Ortadan açılan, gövdesi kopyalanabilir sertifika bilgi ekranı.</summary>
    private static void Goster(TokenReader.CertificateInfo certificate)
    {
        // The using disposes the dialog once ShowDialog returns.
        using var form = new Form
        {
            AutoScaleMode = AutoScaleMode.Dpi,
            Text = StringTable.GetText190(),
            Size = new Size(560, 420),
            StartPosition = FormStartPosition.CenterScreen,
            BackColor = UiTheme.BackgroundColor,
            MaximizeBox = false,
            MinimizeBox = false,
            FormBorderStyle = FormBorderStyle.FixedDialog
        };

        // Üst şerit
        var band = new Panel { Dock = DockStyle.Top, Height = 64 };
        // The gradient is repainted over the band's client area on each Paint.
        band.Paint += (_, e) => UiTheme.Gradyan(e.Graphics, band.ClientRectangle, false);
        band.Controls.Add(new Label
        {
            Text = StringTable.GetText168(), Font = UiTheme.CreateFont(15f, FontStyle.Bold),
            ForeColor = Color.White, AutoSize = true, Location = new Point(20, 10),
            BackColor = Color.Transparent
        });
        band.Controls.Add(new Label
        {
            Text = StringTable.GetText191(), Font = UiTheme.CreateFont(9.5f, FontStyle.Regular),
            ForeColor = Color.White, AutoSize = true, Location = new Point(21, 36),
            BackColor = Color.Transparent
        });

        var icerik = new Panel { Dock = DockStyle.Fill, Padding = new Padding(24, 20, 24, 12) };
        // Shows the same formatted text the copy button puts on the clipboard.
        icerik.Controls.Add(new Label
        {
            Text = TokenReader.FormatCertificateDetails(certificate),
            Font = new Font(StringTable.GetText80(), 10f),
            ForeColor = UiTheme.BorderColor,
            AutoSize = false,
            Dock = DockStyle.Top,
            Height = 190
        });

        // Alt butonlar
        var alt = new Panel { Dock = DockStyle.Bottom, Height = 56, BackColor = UiTheme.BackgroundColor };
        var kopyala = UiTheme.CreateOutlineButton(StringTable.GetText192());
        kopyala.Location = new Point(24, 10);
        kopyala.Width = 160;
        kopyala.Click += (_, _) =>
        {
            // Clipboard failures are ignored and the dialog stays open.
            try { Clipboard.SetText(TokenReader.FormatCertificateDetails(certificate)); } catch { }
        };
        var tek = UiTheme.CreateHoverButton(StringTable.GetText193());
        tek.Location = new Point(196, 8);
        tek.Width = 180;
        tek.Click += (_, _) =>
        {
            try
            {
                // The shell target is text 9 followed by text 554 escaped as URI data; launch
                // errors are ignored.
                Process.Start(new ProcessStartInfo(StringTable.GetText9() + Uri.EscapeDataString(StringTable.GetText554())) { UseShellExecute = true });
            }
            catch { }
        };
        var kapat = UiTheme.CreateOutlineButton(StringTable.GetText85());
        kapat.Location = new Point(390, 10);
        kapat.Width = 120;
        kapat.Click += (_, _) => form.Close();
        alt.Controls.AddRange(new Control[] { kopyala, tek, kapat });

        // The fill panel is added first so docking lays it out after the top band and bottom bar,
        // leaving it only the space between them.
        form.Controls.Add(icerik);
        form.Controls.Add(alt);
        form.Controls.Add(band);
        // This screen is modal and blocks the caller until it is closed, then is disposed.
        form.ShowDialog();
    }
}
