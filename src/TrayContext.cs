using Localization;

namespace Activation;

/// <summary>
/// Tepsi uygulaması: simge ve menü, yerel HTTP sunucusu ve token izleme. Token takıldığında,
/// çıkarıldığında, yeni sertifika yüklendiğinde ya da PIN kilitlendiğinde bildirim gösterir.
/// </summary>
public class TrayContext : ApplicationContext
{
    private readonly LocalHttpServer sunucu = new();
    private readonly NotifyIcon simge;
    private readonly System.Windows.Forms.Timer zamanlayici = new() { Interval = 5000 };
    private TokenLibrary.TokenInfo onceki = TokenLibrary.UnavailableToken;

    public TrayContext()
    {
        var menu = new ContextMenuStrip();
        menu.Items.Add(StringTable.GetText702(), null, (_, _) => KurulumuAc());
        menu.Items.Add(StringTable.GetText703(), null, (_, _) => ExitThread());
        simge = new NotifyIcon
        {
            Icon = Icon.FromHandle(new Bitmap(EmbeddedResources.LoadIconImage()).GetHicon()),
            Text = StringTable.GetText701(),
            ContextMenuStrip = menu,
            Visible = true
        };
        simge.DoubleClick += (_, _) => KurulumuAc();

        sunucu.Start();
        zamanlayici.Tick += (_, _) => Izle();
        zamanlayici.Start();
        Izle();
    }

    private static void KurulumuAc() => new ActivationForm(false).Show();

    /// <summary>
    /// Reads the token and compares it with the previous reading; each change shows one kind of
    /// notice.
    /// </summary>
    private void Izle()
    {
        var simdiki = TokenLibrary.ReadTokenInfo();
        if (!simdiki.IsAvailable())
        {
            if (onceki.IsAvailable())
                ToastForm.ShowToast(ToastForm.CreateBlank());
        }
        else if (!onceki.IsAvailable())
        {
            // A token with too little used memory holds no usable certificate yet, so the notice
            // offers the setup window.
            if (!TokenLibrary.IsTokenValid(simdiki))
            {
                ToastForm.ShowToast(ToastForm.FromPrimaryAction(KurulumuAc));
            }
            else
            {
                var liste = TokenReader.ReadCertificates();
                if (liste.Count == 0)
                    ToastForm.ShowToast(ToastForm.FromSimpleCertificate(null));
                foreach (var sertifika in liste)
                    ToastForm.ShowToast(ToastForm.FromCertificate(sertifika));
            }
        }
        else if (TokenLibrary.CompareTokens(onceki, simdiki) == TokenLibrary.TokenStatus.Stale)
        {
            // Used memory grew: a certificate was loaded, and the last one read is the new one.
            ToastForm.ShowToast(ToastForm.FromSimpleCertificate(TokenReader.ReadCertificates().LastOrDefault()));
        }

        if (simdiki.IsUserPinLocked() && !onceki.IsUserPinLocked())
            ToastForm.ShowToast(ToastForm.FromSecondaryAction(KurulumuAc));
        onceki = simdiki;
    }

    protected override void ExitThreadCore()
    {
        zamanlayici.Stop();
        simge.Visible = false;
        simge.Dispose();
        sunucu.Dispose();
        base.ExitThreadCore();
    }
}
