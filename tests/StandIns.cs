using System.Diagnostics;
using Localization;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Activation.Tests;

/// <summary>
/// Gives the stand-ins in stubs/ what they need: the token library where TokenLibrary looks for
/// it, a token folder (PIN, serial, certificates made with openssl) and a reader folder.
/// </summary>
internal static class StandIns
{
    public const string Pin = "1234";
    public const string Serial = "TS0001";

    static StandIns()
    {
        // On Mono a path of blanks alone does not exist, so the first candidate that can is the
        // file GetText271() in the folder GetText252() of the working folder.
        string folder = Path.Combine(Environment.CurrentDirectory, StringTable.GetText252());
        Directory.CreateDirectory(folder);
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libtoken.so"), Path.Combine(folder, StringTable.GetText271()), true);
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>Inserts a new token holding one certificate per subject.</summary>
    public static string Token(params string[] subjects) => Token(0, subjects);

    /// <summary>The padding adds that many bytes to each certificate, and so to used memory.</summary>
    public static string Token(int padding, params string[] subjects)
    {
        string folder = NewFolder();
        File.WriteAllText(Path.Combine(folder, "pin"), Pin);
        File.WriteAllText(Path.Combine(folder, "serial"), Serial);
        for (int i = 0; i < subjects.Length; i++)
            Certificate(subjects[i], Path.Combine(folder, "cert" + i + ".der"), padding);
        Environment.SetEnvironmentVariable("STUB_TOKEN_DIR", folder);
        return folder;
    }

    public static void RemoveToken() => Environment.SetEnvironmentVariable("STUB_TOKEN_DIR", null);

    /// <summary>A reader folder with one reader; an empty ATR is an empty reader.</summary>
    public static void Reader(string name, string atr)
    {
        string folder = NewFolder();
        File.WriteAllText(Path.Combine(folder, name), atr);
        Environment.SetEnvironmentVariable("STUB_READER_DIR", folder);
    }

    private static void Certificate(string subject, string path, int padding)
    {
        string comment = padding > 0 ? " -addext nsComment=" + new string('x', padding) : "";
        var info = new ProcessStartInfo("openssl",
            "req -x509 -newkey rsa:1024 -nodes -keyout /dev/null -days 30 -outform DER -subj \"" + subject + "\" -out " + path + comment)
        { UseShellExecute = false, RedirectStandardError = true };
        using var process = Process.Start(info)!;
        process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
    }
}
