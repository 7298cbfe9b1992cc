using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Localization;

namespace Activation
{
    /// <summary>
    /// Client for the licensing service. Every call posts a form to the same service address, with
    /// an action field first and, except for the settings fetch, the client key.
    /// </summary>
    internal static class ExpiryNotice
    {
        /// <summary>
        /// Outcome of a key check. On any failure IsSuccess is false and the text fields other than
        /// Status and Message are empty.
        /// </summary>
        public record KeyStatus(bool IsSuccess, string Status, string Message, string LicenseKey, string ProductName, string ExpiryDate, string Token);

        public readonly record struct RegistrationResult(string LicenseKey, bool IsActive);

        /// <summary>
        /// The reply is read as JSON whatever the HTTP status. A body that is not JSON, or a
        /// validity field that is not a boolean, throws and is turned into a failed status.
        /// </summary>
        public static async Task<KeyStatus> CheckKeyStatus(string key)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { StringTable.GetText496(), StringTable.GetText498() },
                { StringTable.GetText499(), clientKey },
                { StringTable.GetText500(), key }
            });
            try
            {
                using var response = await httpClient.PostAsync(serviceUrl, form);
                string body = await response.Content.ReadAsStringAsync();
                using var data = JsonDocument.Parse(body);
                var root = data.RootElement;
                bool valid = root.TryGetProperty(StringTable.GetText44(), out var vEl) && vEl.GetBoolean();
                return new KeyStatus(valid,
                    ReadString(root, StringTable.GetText501()),
                    ReadString(root, StringTable.GetText502()),
                    ReadString(root, StringTable.GetText503()),
                    ReadString(root, StringTable.GetText504()),
                    ReadString(root, StringTable.GetText505()),
                    ReadString(root, StringTable.GetText506()));
            }
            catch (Exception ex)
            {
                return new KeyStatus(false, StringTable.GetText507(), StringTable.GetText508() + ex.Message + StringTable.GetText509(), StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0());
            }
        }

        /// <summary>
        /// Starts from built-in defaults and overwrites or adds only string-valued properties of
        /// the reply. If the request or parsing fails, the defaults are returned unchanged.
        /// </summary>
        public static async Task<Dictionary<string, string>> FetchSettings()
        {
            var settings = new Dictionary<string, string>
            {
                [StringTable.GetText247()] = StringTable.GetText374(),
                [StringTable.GetText492()] = StringTable.GetText255(),
                [StringTable.GetText493()] = StringTable.GetText0(),
                [StringTable.GetText494()] = StringTable.GetText0(),
                [StringTable.GetText66()] = StringTable.GetText495(),
                [StringTable.GetText390()] = StringTable.GetText391()
            };
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetText496(), StringTable.GetText497() }
                });
                using var response = await httpClient.PostAsync(serviceUrl, form);
                string body = await response.Content.ReadAsStringAsync();
                using var data = JsonDocument.Parse(body);
                foreach (var property in data.RootElement.EnumerateObject())
                {
                    if (property.Value.ValueKind == JsonValueKind.String)
                    {
                        settings[property.Name] = property.Value.GetString() ?? StringTable.GetText0();
                    }
                }
            }
            catch
            {
            }
            return settings;
        }

        /// <summary>
        /// A blank token returns false without any request. Success is a substring match on the raw
        /// body, not a JSON read.
        /// </summary>
        public static async Task<bool> ReportUsage(string token, string clientName, int count)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }
            try
            {
                var d = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetText496(), StringTable.GetText512() },
                    { StringTable.GetText499(), clientKey },
                    { StringTable.GetText506(), token },
                    { StringTable.GetText513(), clientName },
                    { StringTable.GetText514(), count.ToString() }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetText515());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same contract as ReportUsage: a blank token or any failure gives false.
        /// </summary>
        public static async Task<bool> IsKeyActive(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }
            try
            {
                var d = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetText496(), StringTable.GetText510() },
                    { StringTable.GetText499(), clientKey },
                    { StringTable.GetText506(), token }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetText511());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// This checks for the same reply marker as ReportUsage.
        /// </summary>
        public static async Task<bool> IsTrialAvailable(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return false;
            }
            try
            {
                var d = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetText496(), StringTable.GetText529() },
                    { StringTable.GetText499(), clientKey },
                    { StringTable.GetText506(), token }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetText515());
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Build is -1 when the assembly version has only two parts, so it is clamped to 0.
        /// Revision is never included.
        /// </summary>
        public static string GetAppVersion()
        {
            var v = typeof(ExpiryNotice).Assembly.GetName().Version;
            if (v != null)
            {
                return v.Major + StringTable.GetText151() + v.Minor + StringTable.GetText151() + Math.Max(0, v.Build);
            }
            return StringTable.GetText0();
        }

        /// <summary>
        /// The id is cached for the process lifetime under a lock, so all callers see one value
        /// even if the file cannot be written.
        /// </summary>
        public static string GetMachineId()
        {
            lock (machineIdLock)
            {
                if (cachedMachineId != null)
                {
                    return cachedMachineId;
                }
                try
                {
                    string p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetText241());
                    if (File.Exists(p))
                    {
                        string v = File.ReadAllText(p).Trim();
                        // A stored id is reused only if it is exactly 32 hex digits. It is
                        // lowercased so the same file always yields the same id.
                        if (v.Length == 32 && v.All(System.Uri.IsHexDigit))
                        {
                            return cachedMachineId = v.ToLowerInvariant();
                        }
                    }
                    string g = Guid.NewGuid().ToString(StringTable.GetText242());
                    // A write failure is ignored. This process keeps the new id, but a later run
                    // will generate a different one.
                    try
                    {
                        File.WriteAllText(p, g);
                    }
                    catch
                    {
                    }
                    return cachedMachineId = g;
                }
                catch
                {
                    // The empty result is cached too, so a failing lookup is not retried in this
                    // process.
                    return cachedMachineId = StringTable.GetText0();
                }
            }
        }

        /// <summary>
        /// On a request failure, or a reply whose validity flag is not true, the result is an empty
        /// key with IsActive set to true.
        /// </summary>
        public static async Task<RegistrationResult> Activate(string licenseKey, string ownerName, string clientName, string maskedValue, string extra1, string extra2, string extra3, bool flag, bool confirm)
        {
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetText496(), StringTable.GetText516() },
                    { StringTable.GetText499(), clientKey },
                    { StringTable.GetText503(), licenseKey ?? StringTable.GetText0() },
                    { StringTable.GetText517(), ownerName ?? StringTable.GetText0() },
                    { StringTable.GetText513(), clientName ?? StringTable.GetText0() },
                    { StringTable.GetText518(), MaskKey(maskedValue) },
                    { StringTable.GetText519(), extra1 ?? StringTable.GetText0() },
                    { StringTable.GetText520(), extra2 ?? StringTable.GetText0() },
                    { StringTable.GetText521(), extra3 ?? StringTable.GetText0() },
                    { StringTable.GetText522(), flag ? StringTable.GetText13() : StringTable.GetText523() },
                    { StringTable.GetText524(), GetMachineId() },
                    { StringTable.GetText525(), GetAppVersion() },
                    { StringTable.GetText526(), confirm ? StringTable.GetText13() : StringTable.GetText523() }
                });
                using var r2 = await httpClient.PostAsync(serviceUrl, form);
                string body = await r2.Content.ReadAsStringAsync();
                using var data = JsonDocument.Parse(body);
                var root = data.RootElement;
                if (root.TryGetProperty(StringTable.GetText44(), out var vEl) && vEl.GetBoolean())
                {
                    // Only an explicit JSON false marks the key unconfirmed. A missing or
                    // non-boolean field counts as confirmed.
                    bool confirmed = !(root.TryGetProperty(StringTable.GetText527(), out var cEl) && cEl.ValueKind == JsonValueKind.False);
                    return new RegistrationResult(ReadString(root, StringTable.GetText528()), confirmed);
                }
            }
            catch
            {
            }
            return new RegistrationResult(StringTable.GetText0(), true);
        }

        /// <summary>
        /// Always sends the confirm flag as true and returns only the key, which is empty on
        /// failure.
        /// </summary>
        public static async Task<string> GetLicenseKey(string licenseKey, string ownerName, string clientName, string maskedValue, string extra1, string extra2, string extra3, bool flag)
        {
            var res = await Activate(licenseKey, ownerName, clientName, maskedValue, extra1, extra2, extra3, flag, true);
            return res.LicenseKey;
        }

        public record PageResult(string Url, bool New)
        {
            public string GetUrl() => Url;

            public bool IsNew() => New;
        }

        /// <summary>
        /// Asks the service for the certificate's page. A failed request, or a reply that is not
        /// valid, gives an empty address.
        /// </summary>
        public static async Task<PageResult> RequestAsync(string name, string position, string kind, string number, string validFrom, string validTo, string issuer, bool qualified, bool notify)
        {
            try
            {
                using var data = await PostCertificateAsync(StringTable.GetText683(), name, position, kind, number, validFrom, validTo, issuer, qualified, notify);
                var root = data.RootElement;
                if (root.TryGetProperty(StringTable.GetText44(), out var vEl) && vEl.GetBoolean())
                {
                    // Unlike the confirmed flag in Activate, this is true only when the field is
                    // an explicit JSON true.
                    bool isNew = root.TryGetProperty(StringTable.GetText694(), out var nEl) && nEl.ValueKind == JsonValueKind.True;
                    return new PageResult(ReadString(root, StringTable.GetText693()), isNew);
                }
            }
            catch
            {
            }
            return new PageResult(StringTable.GetText0(), false);
        }

        /// <summary>
        /// Asks the service for the subject text of the certificate; empty on any failure.
        /// </summary>
        public static async Task<string> BuildSubjectAsync(string name, string position, string kind, string number, string validFrom, string validTo, string issuer, bool qualified)
        {
            try
            {
                using var data = await PostCertificateAsync(StringTable.GetText695(), name, position, kind, number, validFrom, validTo, issuer, qualified, false);
                return ReadString(data.RootElement, StringTable.GetText696());
            }
            catch
            {
                return StringTable.GetText0();
            }
        }

        /// <summary>
        /// The caller owns the returned document and must dispose it. Null strings are sent as
        /// empty values, and request or parse errors propagate to the caller.
        /// </summary>
        private static async Task<JsonDocument> PostCertificateAsync(string action, string name, string position, string kind, string number, string validFrom, string validTo, string issuer, bool qualified, bool notify)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { StringTable.GetText496(), action },
                { StringTable.GetText499(), clientKey },
                { StringTable.GetText684(), name ?? StringTable.GetText0() },
                { StringTable.GetText685(), position ?? StringTable.GetText0() },
                { StringTable.GetText686(), kind ?? StringTable.GetText0() },
                { StringTable.GetText687(), number ?? StringTable.GetText0() },
                { StringTable.GetText688(), validFrom ?? StringTable.GetText0() },
                { StringTable.GetText689(), validTo ?? StringTable.GetText0() },
                { StringTable.GetText690(), issuer ?? StringTable.GetText0() },
                { StringTable.GetText691(), qualified ? StringTable.GetText13() : StringTable.GetText523() },
                { StringTable.GetText692(), notify ? StringTable.GetText13() : StringTable.GetText523() },
                { StringTable.GetText524(), GetMachineId() }
            });
            using var response = await httpClient.PostAsync(serviceUrl, form);
            return JsonDocument.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Keeps the first and last three characters and stars the rest, after trimming. For
        /// example, "ABCDEFGHI" (9 characters) becomes "ABC***GHI". Input shorter than 7
        /// characters, or null, gives an empty result, so at least one character is always hidden.
        /// </summary>
        public static string MaskKey(string value)
        {
            string p = (value ?? StringTable.GetText0()).Trim();
            if (p.Length < 7)
            {
                return StringTable.GetText0();
            }
            string u = p.Substring(0, 3);
            string v = new string('*', p.Length - 6);
            string w = p;
            int q = w.Length;
            int r = q - 3;
            string t = w.Substring(r, q - r);
            return u + v + t;
        }

        /// <summary>
        /// Returns empty when the property is missing or not a JSON string, so numbers or nulls
        /// never throw here.
        /// </summary>
        private static string ReadString(JsonElement element, string name)
        {
            if (!element.TryGetProperty(name, out var q) || q.ValueKind != JsonValueKind.String)
            {
                return StringTable.GetText0();
            }
            return q.GetString() ?? StringTable.GetText0();
        }

        private static readonly string serviceUrl = StringTable.GetText243();

        private static readonly string clientKey = StringTable.GetText244();

        /// <summary>
        /// One shared client serves all calls. A request that exceeds 20 seconds throws, and each
        /// public method catches that as a failure.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(20.0)
        };

        private static readonly object machineIdLock = new object();

        private static string cachedMachineId;
    }
}
