/*
 * Builds the setup window as one scrolling column of rows, and each button runs one step: checking
 * or requesting a licence key, installing and starting the target program, checking or changing
 * the token PIN, listing certificates, or building, saving and sending a report. LisansDenetle is
 * the gate. Only when the key is active or in trial does it keep the key status in lisans and
 * enable the lisansli row. That row's Kur button then uses this status and the settings the same
 * check fetched into ayarlar. SertifikalariOku fills liste, which Secili and Etkinlestir read by
 * the combo box index. Every step reports through Yaz to the single status line at the bottom.
 */
using System.Diagnostics;
using Localization;

namespace Activation;

/// <summary>
/// Kurulum penceresi: lisans, kurulum, token PIN'i, sertifikalar ve tanı raporu. Kurulum bölümü
/// yalnızca lisans denetimi başarılı olduktan sonra açılır.
/// </summary>
public class ActivationForm : Form
{
    /// <summary>
    /// Kutu(true) turns on the system password character, so the password box and both PIN boxes
    /// show masked input.
    /// </summary>
    private readonly TextBox anahtar = Kutu(), sahip = Kutu(), kullanici = Kutu(), sifre = Kutu(true);
    internal readonly TextBox pin = Kutu(true), yeniPin = Kutu(true);
    private readonly ComboBox sertifikalar = new() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 420 };
    /// <summary>
    /// Holds the details of the certificate chosen in sertifikalar; the SelectedIndexChanged
    /// handler rewrites it on each change.
    /// </summary>
    private readonly Label ayrinti = new() { AutoSize = false, Size = new Size(640, 110), ForeColor = UiTheme.BorderColor };
    private readonly TextBox rapor = new() { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(640, 120) };
    /// <summary>
    /// The single status line: Yaz sets its text and colour, so each new message replaces the last
    /// one.
    /// </summary>
    internal readonly Label mesaj = new() { AutoSize = false, Dock = DockStyle.Bottom, Height = 36, Padding = new Padding(16, 8, 16, 0) };
    internal readonly FlowLayoutPanel lisansli;
    /// <summary>
    /// Stays null until a licence check finds the key active or in trial; Kur does nothing while it
    /// is null or unsuccessful.
    /// </summary>
    private ExpiryNotice.KeyStatus? lisans;
    /// <summary>
    /// Replaced by FetchSettings during a successful licence check, which runs before lisans is
    /// set, so Kur reads the fetched values.
    /// </summary>
    private Dictionary<string, string> ayarlar = new();
    /// <summary>
    /// Kept in the same order as the combo box items, so an item's index is also its index in this
    /// list.
    /// </summary>
    private List<TokenReader.CertificateInfo> liste = new();

    public ActivationForm(bool arkaplan)
    {
        AutoScaleMode = AutoScaleMode.Dpi;
        Text = StringTable.GetText704();
        Size = new Size(720, 760);
        StartPosition = FormStartPosition.CenterScreen;
        BackColor = UiTheme.BackgroundColor;
        // Started with the background argument, the window waits minimized.
        if (arkaplan)
            WindowState = FormWindowState.Minimized;

        var band = new Panel { Dock = DockStyle.Top, Height = 64 };
        band.Paint += (_, e) => UiTheme.Gradyan(e.Graphics, band.ClientRectangle, false);
        band.Controls.Add(Etiket(StringTable.GetText168(), 15f, FontStyle.Bold, new Point(20, 10)));
        band.Controls.Add(Etiket(StringTable.GetText705(), 9.5f, FontStyle.Regular, new Point(21, 36)));

        // Everything behind the licence check sits in this row, disabled until the check passes.
        lisansli = Satir(Baslik(StringTable.GetText708()), kullanici, Baslik(StringTable.GetText709()), sifre, Dugme(StringTable.GetText714(), Kur));
        // Disabling the panel disables its children, so the user name, password and install button
        // stay inactive until LisansDenetle enables the row.
        lisansli.Enabled = false;

        var icerik = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(16) };
        icerik.Controls.AddRange(new Control[]
        {
            Satir(Baslik(StringTable.GetText706()), anahtar, Baslik(StringTable.GetText707()), sahip),
            Satir(Dugme(StringTable.GetText712(), LisansDenetle), Dugme(StringTable.GetText713(), Etkinlestir, true)),
            lisansli,
            Satir(Baslik(StringTable.GetText710()), pin, Baslik(StringTable.GetText711()), yeniPin),
            Satir(Dugme(StringTable.GetText715(), PinDenetle), Dugme(StringTable.GetText716(), PinDegistir, true)),
            Satir(Dugme(StringTable.GetText717(), SertifikalariOku), sertifikalar),
            ayrinti,
            Satir(Dugme(StringTable.GetText718(), RaporOlustur), Dugme(StringTable.GetText719(), RaporuKaydet, true),
                Dugme(StringTable.GetText720(), () => LinkOpener.ShowLinkDialog(LinkOpener.DefaultUrl, this, rapor.Text), true)),
            rapor
        });
        // Changing the selection rewrites the details from Secili, which gives null for an index
        // outside liste.
        sertifikalar.SelectedIndexChanged += (_, _) => ayrinti.Text = TokenReader.FormatCertificateDetails(Secili());

        // The Fill panel is added first and the docked band and status line after it. WinForms
        // lays out docked controls starting from the last one added, so band and mesaj take their
        // edges and icerik fills only the space left between them.
        Controls.Add(icerik);
        Controls.Add(mesaj);
        Controls.Add(band);
    }

    private void Yaz(string metin, bool basarili)
    {
        mesaj.Text = metin;
        mesaj.ForeColor = basarili ? UiTheme.SuccessColor : UiTheme.ErrorColor;
    }

    /// <summary>
    /// The bounds check against liste returns null when nothing is selected (index -1) and for any
    /// index the list does not reach.
    /// </summary>
    private TokenReader.CertificateInfo? Secili() =>
        sertifikalar.SelectedIndex >= 0 && sertifikalar.SelectedIndex < liste.Count ? liste[sertifikalar.SelectedIndex] : null;

    // ------------------------------------------------------------------
    // Lisans
    // ------------------------------------------------------------------
    internal async void LisansDenetle()
    {
        ExpiryNotice.KeyStatus durum;
        try
        {
            // An exception from the key check is shown as the message and ends the check, leaving
            // lisans and the row as they were.
            durum = await ExpiryNotice.CheckKeyStatus(anahtar.Text);
        }
        catch (Exception ex)
        {
            Yaz(ex.Message, false);
            return;
        }
        Yaz(durum.Message, durum.IsSuccess);
        if (!durum.IsSuccess)
            return;

        // IsTrialAvailable is asked only when the key is not active, because && skips its right
        // side when the left side is false.
        bool aktif = await ExpiryNotice.IsKeyActive(durum.Token);
        bool deneme = !aktif && await ExpiryNotice.IsTrialAvailable(durum.Token);
        // The usage report carries the machine name and a count of 1; its result is not checked,
        // and the settings are fetched after it either way.
        await ExpiryNotice.ReportUsage(durum.Token, Environment.MachineName, 1);
        ayarlar = await ExpiryNotice.FetchSettings();
        // Active wins over trial; with neither, the third text is shown as a failure.
        Yaz(aktif ? StringTable.GetText721() : deneme ? StringTable.GetText722() : StringTable.GetText723(), aktif || deneme);
        // Only a valid key that is active, or still in its trial, opens the installation.
        if (aktif || deneme)
        {
            lisans = durum;
            lisansli.Enabled = true;
        }
    }

    /// <summary>
    /// Asks for a key for the selected certificate's holder, then checks the key it gets.
    /// </summary>
    private async void Etkinlestir()
    {
        var s = Secili();
        // With no certificate selected, each certificate field falls back to GetText0() and the
        // qualified flag to false.
        string yeni = await ExpiryNotice.GetLicenseKey(anahtar.Text, sahip.Text, Environment.MachineName,
            s?.PersonalNumber ?? StringTable.GetText0(), s?.DisplayName ?? StringTable.GetText0(),
            s?.IssuerName ?? StringTable.GetText0(), s?.SerialNumber ?? StringTable.GetText0(), s?.IsQualified == true);
        // The tests show GetLicenseKey returning GetText0() when its request cannot be sent, so
        // that value counts as no key.
        if (yeni == StringTable.GetText0())
        {
            Yaz(StringTable.GetText724(), false);
            return;
        }
        // The new key replaces the typed one and is checked at once; LisansDenetle is async void,
        // so this call is not awaited and its outcome arrives later through Yaz.
        anahtar.Text = yeni;
        LisansDenetle();
    }

    // ------------------------------------------------------------------
    // Kurulum (lisans denetiminin arkasında)
    // ------------------------------------------------------------------
    private async void Kur()
    {
        // The property pattern fails for null as well as for an unsuccessful status.
        if (lisans is not { IsSuccess: true })
            return;
        // The tests show this call failing quietly, so a card service that cannot start does not
        // stop the rest of Kur.
        SmartCardReader.StartSmartCardService();
        // The download and install chain runs only when the target is missing; an installed target
        // goes straight to FindExecutable.
        if (!InstallLocator.IsTargetInstalled())
        {
            // Each step ends the chain with its own message on failure. The sign-in token is
            // passed to the download, the content check uses the licence token, and the downloaded
            // file is started only after its signature check against the value from the settings
            // passes.
            var giris = await WebAuthClient.SignInAsync(ayarlar, kullanici.Text, sifre.Text);
            if (!giris.Basarili) { Yaz(giris.Mesaj, false); return; }
            // ayarlar is indexed directly, so settings without this key, or the one used for the
            // signature, throw KeyNotFoundException.
            var paket = await WebAuthClient.DownloadPackageAsync(ayarlar, ayarlar[StringTable.GetText492()], giris.Token, Path.GetTempPath());
            if (!paket.Basarili) { Yaz(paket.Mesaj, false); return; }
            var icerik = await WebAuthClient.VerifyContentAsync(ayarlar, lisans.Token);
            if (!icerik.Basarili) { Yaz(icerik.Mesaj, false); return; }
            var imza = InstallLocator.VerifySignature(paket.Yol, ayarlar[StringTable.GetText493()]);
            if (!imza.DogruMu) { Yaz(imza.Mesaj, false); return; }
            // Process.Start can return null when no new process is started; the wait runs on the
            // thread pool so the window keeps responding while the installer runs.
            using var kurulum = Process.Start(paket.Yol);
            if (kurulum != null)
                await Task.Run(kurulum.WaitForExit);
        }

        string yol = InstallLocator.FindExecutable();
        // GetText0() from FindExecutable means no program file was found.
        if (yol == StringTable.GetText0())
        {
            Yaz(StringTable.GetText725(), false);
            return;
        }
        var surec = Process.Start(yol);
        Yaz(StringTable.GetText726(), true);
        // The icon is applied only when Process.Start returned a process object.
        if (surec != null)
            await WindowIconSetter.ApplyIconAsync(surec, EmbeddedResources.LoadBinaryResource());
    }

    // ------------------------------------------------------------------
    // Token ve sertifikalar
    // ------------------------------------------------------------------
    internal void PinDenetle()
    {
        var sonuc = TokenService.OpenToken(pin.Text);
        // Only Success is shown in the success colour; every other status, a lock included, is
        // shown as a failure with the service's message.
        Yaz(sonuc.Message, sonuc.Status == TokenService.OpenStatus.Success);
    }

    internal void PinDegistir()
    {
        var sonuc = TokenService.ChangePin(pin.Text, yeniPin.Text);
        Yaz(sonuc.Message, sonuc.Status == TokenService.PinStatus.Success);
    }

    /// <summary>
    /// Lists the token's certificates and selects the one whose identity number is the licence
    /// key, else the first.
    /// </summary>
    internal void SertifikalariOku()
    {
        liste = TokenReader.ReadCertificates();
        sertifikalar.Items.Clear();
        foreach (var s in liste)
            sertifikalar.Items.Add(TokenReader.FormatCertificateLabel(s));
        // FindByKey matches the key text exactly, without trimming, as the tests show.
        var eslesen = TokenReader.FindByKey(liste, anahtar.Text);
        if (liste.Count > 0)
            sertifikalar.SelectedIndex = eslesen is null ? 0 : liste.IndexOf(eslesen);
        // The count is appended to the text, and an empty list counts as a failure.
        Yaz(StringTable.GetText727() + liste.Count, liste.Count > 0);
    }

    // ------------------------------------------------------------------
    // Tanı raporu
    // ------------------------------------------------------------------
    private async void RaporOlustur()
    {
        // The report goes into the box before the copy, so a failed copy still leaves it visible,
        // and the message says which of the two happened.
        rapor.Text = await ReportTools.BuildReportAsync(ayarlar!, sahip.Text, anahtar.Text);
        bool kopyalandi = ReportTools.TryCopyToClipboard(rapor.Text);
        Yaz(kopyalandi ? StringTable.GetText728() : StringTable.GetText729(), kopyalandi);
    }

    private void RaporuKaydet()
    {
        string yol = ReportTools.SaveReportToDesktop(rapor.Text);
        // A GetText0() path means the save failed; otherwise the path is appended to the success
        // text.
        Yaz(yol == StringTable.GetText0() ? StringTable.GetText731() : StringTable.GetText730() + yol, yol != StringTable.GetText0());
    }

    // ------------------------------------------------------------------
    // Görünüm yardımcıları
    // ------------------------------------------------------------------
    private static TextBox Kutu(bool gizli = false) =>
        new() { Width = 200, UseSystemPasswordChar = gizli, Font = UiTheme.CreateFont(10f) };

    private static Label Baslik(string metin) =>
        new() { Text = metin, AutoSize = true, ForeColor = UiTheme.TitleColor, Margin = new Padding(3, 8, 3, 3) };

    private static Label Etiket(string metin, float boyut, FontStyle stil, Point konum) =>
        new() { Text = metin, Font = UiTheme.CreateFont(boyut, stil), ForeColor = Color.White, AutoSize = true, Location = konum, BackColor = Color.Transparent };

    /// <summary>
    /// ikincil picks the outline style over the hover style; every button is 200 wide and runs its
    /// action on click.
    /// </summary>
    private static Button Dugme(string metin, Action eylem, bool ikincil = false)
    {
        var b = ikincil ? UiTheme.CreateOutlineButton(metin) : UiTheme.CreateHoverButton(metin);
        b.Width = 200;
        b.Click += (_, _) => eylem();
        return b;
    }

    private static FlowLayoutPanel Satir(params Control[] ogeler)
    {
        // Without wrapping each row stays on one line, and the outer panel scrolls when a row is
        // wider than the window.
        var satir = new FlowLayoutPanel { AutoSize = true, WrapContents = false };
        satir.Controls.AddRange(ogeler);
        return satir;
    }
}
