/*
 * Drives the activation window, the tray and the local HTTP API, using direct UI calls and raw TCP
 * requests. Send connects over loopback to LocalHttpServer.Port, writes the request bytes and
 * returns everything the server sends until it closes the connection. The tray test checks that
 * its server answers while the tray runs and refuses connections after ExitThread.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Localization;

namespace Activation.Tests;

public class WindowTests
{
    internal static string Send(string request)
    {
        using var client = new TcpClient();
        client.Connect(IPAddress.Loopback, LocalHttpServer.Port);
        var stream = client.GetStream();
        var bytes = Encoding.UTF8.GetBytes(request);
        stream.Write(bytes, 0, bytes.Length);
        // ReadToEnd returns only after the server closes the connection, so an empty result means
        // it closed without replying.
        return new StreamReader(stream).ReadToEnd();
    }

    [Fact]
    public void SetupWindow_Opens_AndKeepsInstallationBehindTheLicenceCheck()
    {
        using var form = new ActivationForm(false);
        form.Show();
        Application.DoEvents();
        form.LisansDenetle();
        Assert.False(form.lisansli.Enabled);
        Assert.NotEqual(StringTable.GetText0(), form.mesaj.Text.Trim());
    }

    [Fact]
    public void SetupWindow_ChecksThePinOnTheToken()
    {
        // Sets up a token before the form is built, so PinDenetle has one to check the PIN
        // against.
        StandIns.Token();
        using var form = new ActivationForm(false);
        form.pin.Text = StandIns.Pin;
        form.PinDenetle();
        Assert.Equal(StringTable.GetText203(), form.mesaj.Text);
    }

    [Fact]
    public void Tray_ServesTheLocalApi_AndShowsCertificateNotices()
    {
        StandIns.Token(4500, "/CN=Ayse Test/serialNumber=10000000146");
        var tray = new TrayContext();
        try
        {
            Application.DoEvents();
            var toast = Assert.Single(Application.OpenForms.OfType<ToastForm>());
            Assert.Contains(toast.Controls.OfType<Label>(), label => label.Text == "Ayse Test");
            Assert.Contains("403", Send("GET / HTTP/1.1\r\n\r\n"));
        }
        finally
        {
            tray.ExitThread();
            // Closing leftover toasts keeps Assert.Single in any later tray test from counting
            // them.
            foreach (var toast in Application.OpenForms.OfType<ToastForm>().ToList())
                toast.Close();
        }
        Assert.Throws<SocketException>(() => Send("GET / HTTP/1.1\r\n\r\n"));
    }

    [Fact]
    public void LocalApi_RefusesAPageOutsideTheOriginList_AndAnswersNoShortRequestLine()
    {
        using var server = new LocalHttpServer();
        server.Start();
        string answer = Send("GET / HTTP/1.1\r\nOrigin: http://localhost\r\n\r\n");
        Assert.Contains("403", answer);
        Assert.EndsWith(StringTable.GetText655(), answer);
        // A bare "GET" with no path or version gets no reply at all.
        Assert.Equal(string.Empty, Send("GET"));
    }
}
