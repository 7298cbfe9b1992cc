/*
 * Finds an installed product on Windows and checks it before use. FindRegistryInstall scans
 * subkeys of two registry roots under HKLM for a name value that matches, and returns that entry's
 * path and version. IsTargetInstalled compares that version with a stored version text.
 * FindExecutable first tries one fixed path under both Program Files folders, then searches
 * recursively and accepts the first file that runs and exits with code 0. VerifySignature can
 * check a SHA-256 digest first, then builds an Authenticode certificate chain and matches the
 * signer's subject.
 */
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Security.Cryptography.X509Certificates;
using Localization;

namespace Activation;

internal static class InstallLocator
{
    public const string TargetVersion = "6.5.4";

    /// <summary>
    /// Registry key paths, opened under HKEY_LOCAL_MACHINE in array order; a root that does not
    /// exist is skipped.
    /// </summary>
    private static readonly string[] registryRoots = [StringTable.GetText268(), StringTable.GetText269()];

    public static (bool Bulundu, string Yol, string Surum) FindRegistryInstall()
    {
        foreach (var anaYol in registryRoots)
        {
            using var anaAnahtar = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(anaYol);
            if (anaAnahtar is null) continue;
            foreach (var kimlik in anaAnahtar.GetSubKeyNames())
            {
                using var kimlikAnahtari = anaAnahtar.OpenSubKey(kimlik);
                var ad = kimlikAnahtari?.GetValue(StringTable.GetText250()) as string;
                if (ad is null) continue;
                // The first subkey whose name value contains either text, ignoring case, wins; the
                // remaining subkeys and roots are not read.
                if (ad.IndexOf(StringTable.GetText251(), StringComparison.OrdinalIgnoreCase) >= 0 ||
                    ad.IndexOf(StringTable.GetText252(), StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // kimlikAnahtari cannot be null here because ad was read from it; a missing
                    // path or version value falls back to the GetText0 text.
                    return (true, kimlikAnahtari!.GetValue(StringTable.GetText253()) as string ?? StringTable.GetText0(), kimlikAnahtari.GetValue(StringTable.GetText254()) as string ?? StringTable.GetText0());
                }
            }
        }
        return (false, StringTable.GetText0(), StringTable.GetText0());
    }

    /// <summary>
    /// Compares the found version with a fixed string.
    /// </summary>
    public static bool IsTargetInstalled()
    {
        var (bulundu, _, surum) = FindRegistryInstall();
        // A registry entry must have been found, and its version must equal GetText255 after
        // ValuesMatch normalization.
        return bulundu && ValuesMatch(surum, StringTable.GetText255());
    }

    /// <summary>
    /// Strips surrounding whitespace and then trailing dots from both sides, so " 6.5.4. " matches
    /// "6.5.4"; a null on either side is replaced by the GetText0 text before trimming.
    /// </summary>
    private static bool ValuesMatch(string mevcut, string hedef)
    {
        return (mevcut ?? StringTable.GetText0()).Trim().TrimEnd('.') == (hedef ?? StringTable.GetText0()).Trim().TrimEnd('.');
    }

    public static string FindInProgramFiles()
    {
        var programDosyalari = new[]
        {
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
        };
        foreach (var kok in programDosyalari)
        {
            // The same relative path is tried under ProgramFiles first, then under
            // ProgramFilesX86.
            var aday = Path.Combine(kok, StringTable.GetText252(), StringTable.GetText256(), StringTable.GetText257(), StringTable.GetText258());
            if (File.Exists(aday)) return aday;
        }
        return StringTable.GetText0();
    }

    public static string FindExecutable()
    {
        var hizliYol = FindInProgramFiles();
        // Compared with GetText0 because FindInProgramFiles returns that text when no file exists.
        if (hizliYol != StringTable.GetText0()) return hizliYol;
        var kokler = new[]
        {
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), StringTable.GetText259()),
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), StringTable.GetText259())
        };
        foreach (var kok in kokler)
        {
            if (!Directory.Exists(kok)) continue;
            // Every file that matches the pattern in every subdirectory is collected first, and
            // each is launched in turn until one passes CanRun; exceptions from the directory
            // search are not caught here.
            foreach (var dosya in Directory.GetFiles(kok, StringTable.GetText258(), SearchOption.AllDirectories))
            {
                if (CanRun(dosya)) return dosya;
            }
        }
        return StringTable.GetText0();
    }

    private static bool CanRun(string yol)
    {
        try
        {
            using var surec = Process.Start(new ProcessStartInfo
            {
                FileName = yol,
                Arguments = StringTable.GetText260(),
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            });
            if (surec is null) return false;
            // Waits at most 8 seconds. A process that is still running is treated as failed, and
            // it is killed.
            if (!surec.WaitForExit(8000)) surec.Kill();
            // Kill does not wait for the process to end, so HasExited can still be false here and
            // the result is then false; testing HasExited first also keeps ExitCode from being
            // read on a live process.
            return surec.HasExited && surec.ExitCode == 0;
        }
        catch
        {
        }
        // Any failure to start, such as a missing or non-executable file, ends here as false.
        return false;
    }

    public static (bool DogruMu, string Mesaj) VerifySignature(string yol, string beklenenSha256)
    {
        try
        {
            // The digest check runs only when an expected hash is supplied; a blank value goes
            // straight to the signature check.
            if (!string.IsNullOrWhiteSpace(beklenenSha256))
            {
                using var sha256 = System.Security.Cryptography.SHA256.Create();
                using var akis = File.OpenRead(yol);
                // SoapHexBinary prints uppercase hex with no separators, so both sides are
                // lowercased and the expected value is trimmed before the comparison.
                var ozet = new SoapHexBinary(sha256.ComputeHash(akis)).ToString().ToLowerInvariant();
                if (!ozet.Equals(beklenenSha256.Trim().ToLowerInvariant()))
                {
                    return (false, StringTable.GetText261());
                }
            }
            // CreateFromSignedFile throws for a file without an Authenticode signature, and the
            // catch turns that into a failed result with the exception message.
            using var sertifika = new X509Certificate2(X509Certificate.CreateFromSignedFile(yol));
            using var zincir = new X509Chain();
            zincir.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            // Expired certificates and revocation status that cannot be determined do not fail the
            // build; a certificate reported as revoked still does.
            zincir.ChainPolicy.VerificationFlags =
                X509VerificationFlags.IgnoreNotTimeValid |
                X509VerificationFlags.IgnoreEndRevocationUnknown |
                X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown;
            // The chain must allow the code-signing extended key usage.
            zincir.ChainPolicy.ApplicationPolicy.Add(new System.Security.Cryptography.Oid("1.3.6.1.5.5.7.3.3"));
            if (!zincir.Build(sertifika))
            {
                return (false, StringTable.GetText265());
            }
            var imzaci = sertifika.Subject ?? StringTable.GetText0();
            // The signer subject must contain at least one of three texts, ignoring case; a
            // failure here returns the same message as a chain failure.
            if (imzaci.IndexOf(StringTable.GetText262(), StringComparison.OrdinalIgnoreCase) < 0 &&
                imzaci.IndexOf(StringTable.GetText263(), StringComparison.OrdinalIgnoreCase) < 0 &&
                imzaci.IndexOf(StringTable.GetText264(), StringComparison.OrdinalIgnoreCase) < 0)
            {
                return (false, StringTable.GetText265());
            }
            return (true, StringTable.GetText266());
        }
        catch (Exception ex)
        {
            return (false, StringTable.GetText267() + ex.Message);
        }
    }
}
