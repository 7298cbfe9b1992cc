/*
 * Starts the WinForms app in one of two modes, chosen from command-line arguments or the packaged
 * activation kind. A tray mode runs TrayContext as a single instance guarded by a named mutex.
 * Otherwise the activation form opens, and unless it was started with the background argument, it
 * first tries to start a hidden copy of itself. Unhandled exceptions on the UI thread and the app
 * domain are shown in an error message box.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Localization;

namespace Activation
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ApplicationConfiguration.Initialize();

            // Null args become an empty array so the local HasArgument can enumerate them without
            // a null check.
            if (args == null)
                args = Array.Empty<string>();

            // Read once, before branching: it goes to ActivationForm and stops this process from
            // spawning another background copy.
            bool arkaplanArgumani = HasArgument(StringTable.GetText216());

            Application.ThreadException += (sender, e) => ShowError(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => ShowError(e.ExceptionObject as Exception);

            // The tray branch is taken on its argument or when Windows activated the app as a
            // startup task.
            if (HasArgument(StringTable.GetText217()) || IsStartupTaskActivation())
            {
                // Tepsi uygulaması tek örnek olarak çalışır
                using (var mutex = new Mutex(true, StringTable.GetText218(), out bool yeniOlusturuldu))
                {
                    // Another process already created the mutex, so this one exits without showing
                    // anything.
                    if (!yeniOlusturuldu)
                        return;

                    Application.Run(new TrayContext());
                }
            }
            else
            {
                if (!arkaplanArgumani)
                    LaunchBackgroundInstance();

                Application.Run(new ActivationForm(arkaplanArgumani));
            }

            // A match needs one of two prefixes joined to the name, compared ignoring case; the
            // bare name alone does not match.
            bool HasArgument(string ad)
            {
                return args.Any(arg =>
                    arg.Equals(StringTable.GetText457() + ad, StringComparison.OrdinalIgnoreCase) ||
                    arg.Equals(StringTable.GetText458() + ad, StringComparison.OrdinalIgnoreCase));
            }
        }

        private static void LaunchBackgroundInstance()
        {
            // Any exception, from the marker setup or the launch, is swallowed so the activation
            // form still opens.
            try
            {
                StartupManager.InitializeAutostartMarker();

                using (var mutex = new Mutex(true, StringTable.GetText218(), out bool yeniOlusturuldu))
                {
                    if (!yeniOlusturuldu)
                        return;

                    // The mutex is taken only to check that no tray instance exists; releasing and
                    // disposing it before Process.Start lets the started copy own it.
                    mutex.ReleaseMutex();

                    string? yol = Process.GetCurrentProcess().MainModule?.FileName;
                    // MainModule can be null, and without a path nothing is launched.
                    if (string.IsNullOrEmpty(yol))
                        return;

                    Process.Start(new ProcessStartInfo(yol, StringTable.GetText219())
                    {
                        UseShellExecute = true,
                        WindowStyle = ProcessWindowStyle.Hidden,
                    });
                }
            }
            catch
            {
            }
        }

        private static bool IsStartupTaskActivation()
        {
            // Any exception from the activation query is treated as not a startup-task launch.
            try
            {
                var etkinlestirme = Windows.ApplicationModel.AppInstance.GetActivatedEventArgs();
                return etkinlestirme != null
                    && etkinlestirme.Kind == Windows.ApplicationModel.Activation.ActivationKind.StartupTask;
            }
            catch
            {
                return false;
            }
        }

        private static void ShowError(Exception? ex)
        {
            string baslangic = StringTable.GetText220();
            // A null exception, for example a non-Exception object thrown, falls back to a generic
            // text.
            string mesaj = ex?.Message ?? StringTable.GetText221();
            MessageBox.Show(
                baslangic + mesaj + StringTable.GetText222(),
                StringTable.GetText2(),
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }
    }
}
