/*
 * Checks key masking, and that the licence, settings and vendor portal calls return failure
 * results instead of throwing when their requests cannot be sent. It also checks how the
 * installation check finds the program file and verifies its hash before its signature.
 */
using System.Security.Cryptography;
using Localization;

namespace Activation.Tests;

public class ServiceTests
{
    [Fact]
    public void MaskKey_KeepsThreeCharactersOnEachSide()
    {
        // The key is trimmed to eleven characters, three are kept at each end and the five between
        // become stars; seven characters leave one star, while six characters or null give
        // GetText0().
        Assert.Equal("100*****146", ExpiryNotice.MaskKey(" 10000000146 "));
        Assert.Equal("123*567", ExpiryNotice.MaskKey("1234567"));
        Assert.Equal(StringTable.GetText0(), ExpiryNotice.MaskKey("123456"));
        Assert.Equal(StringTable.GetText0(), ExpiryNotice.MaskKey(null!));
    }

    [Fact]
    public async Task Licence_ReturnsFailureWhenTheRequestCannotBeSent()
    {
        // Each call returns false or GetText0() when its request cannot be sent, while Activate's
        // result still carries true as its second value.
        Assert.False(await ExpiryNotice.IsKeyActive("token"));
        Assert.False(await ExpiryNotice.IsTrialAvailable("token"));
        Assert.False(await ExpiryNotice.ReportUsage("token", "client", 1));
        var activation = await ExpiryNotice.Activate("key", "owner", "client", "10000000146", "a", "b", "c", true, true);
        Assert.Equal(new ExpiryNotice.RegistrationResult(StringTable.GetText0(), true), activation);
        Assert.Equal(StringTable.GetText0(), await ExpiryNotice.GetLicenseKey("key", "owner", "client", "10000000146", "a", "b", "c", false));

        var settings = await ExpiryNotice.FetchSettings();
        // Even then FetchSettings returns a dictionary whose GetText66() entry holds GetText495().
        Assert.Equal(StringTable.GetText495(), settings[StringTable.GetText66()]);

        var page = await ExpiryNotice.RequestAsync("n", "p", "k", "10000000146", "f", "t", "i", true, true);
        // The page result has an empty URL as GetText0() and is not marked new, and the subject
        // comes back as GetText0().
        Assert.Equal(StringTable.GetText0(), page.GetUrl());
        Assert.False(page.IsNew());
        Assert.Equal(StringTable.GetText0(), await ExpiryNotice.BuildSubjectAsync("n", "p", "k", "10000000146", "f", "t", "i", true));
    }

    [Fact]
    public async Task VendorPortal_ReturnsFailureWhenTheRequestCannotBeSent()
    {
        var settings = new Dictionary<string, string>();
        // With an empty settings dictionary none of the three calls succeeds, and the sign-in
        // token and download path are GetText0().
        var signIn = await WebAuthClient.SignInAsync(settings, "user", "secret");
        var download = await WebAuthClient.DownloadPackageAsync(settings, "package", "token", StandIns.NewFolder());
        var content = await WebAuthClient.VerifyContentAsync(settings, "body");
        Assert.False(signIn.Basarili);
        Assert.False(download.Basarili);
        Assert.False(content.Basarili);
        Assert.Equal(StringTable.GetText0(), signIn.Token);
        Assert.Equal(StringTable.GetText0(), download.Yol);
        // The content failure message is the GetText543() prefix followed by further text.
        Assert.StartsWith(StringTable.GetText543(), content.Mesaj);
        Assert.True(content.Mesaj.Length > StringTable.GetText543().Length);
    }

    [Fact]
    public void Installation_FindsTheProgramFile_AndVerifySignatureChecksTheHashFirst()
    {
        // The program file where FindInProgramFiles looks, by the getters' values.
        string folder = Path.Combine(Environment.CurrentDirectory, StringTable.GetText252(), StringTable.GetText256(), StringTable.GetText257());
        Directory.CreateDirectory(folder);
        string program = Path.Combine(folder, StringTable.GetText258());
        File.WriteAllBytes(program, new byte[200]);
        // FindExecutable finds the file written under the working folder, and the path ends in the
        // same four parts.
        Assert.EndsWith(Path.Combine(StringTable.GetText252(), StringTable.GetText256(), StringTable.GetText257(), StringTable.GetText258()), InstallLocator.FindExecutable());
        // The program file alone does not count as an installed target.
        Assert.False(InstallLocator.IsTargetInstalled());

        // A hash of 64 zeros does not match the 200 zero bytes, so the check stops with
        // GetText261() before the signature is looked at.
        Assert.Equal((false, StringTable.GetText261()), InstallLocator.VerifySignature(program, new string('0', 64)));
        string hash = BitConverter.ToString(SHA256.Create().ComputeHash(File.ReadAllBytes(program))).Replace("-", "");
        // The right hash in upper-case hex, padded with spaces, passes the hash step, so the
        // failure now comes from the unsigned file, with detail after the GetText267() prefix.
        var unsigned = InstallLocator.VerifySignature(program, " " + hash + " ");
        Assert.False(unsigned.DogruMu);
        Assert.StartsWith(StringTable.GetText267(), unsigned.Mesaj);
        Assert.True(unsigned.Mesaj.Length > StringTable.GetText267().Length);
        File.Delete(program);
    }
}
