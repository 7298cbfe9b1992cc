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
    internal static class ExpiryNotice
    {
        public record KeyStatus(bool IsSuccess, string Status, string Message, string LicenseKey, string ProductName, string ExpiryDate, string Token);

        public readonly record struct RegistrationResult(string LicenseKey, bool IsActive);

        public static async Task<KeyStatus> CheckKeyStatus(string key)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { StringTable.GetString496(), StringTable.GetString498() },
                { StringTable.GetString499(), clientKey },
                { StringTable.GetString500(), key }
            });
            try
            {
                using var response = await httpClient.PostAsync(serviceUrl, form);
                string body = await response.Content.ReadAsStringAsync();
                using var data = JsonDocument.Parse(body);
                var root = data.RootElement;
                bool valid = root.TryGetProperty(StringTable.GetText44(), out var vEl) && vEl.GetBoolean();
                return new KeyStatus(valid,
                    ReadString(root, StringTable.GetString501()),
                    ReadString(root, StringTable.GetString502()),
                    ReadString(root, StringTable.GetString503()),
                    ReadString(root, StringTable.GetString504()),
                    ReadString(root, StringTable.GetString505()),
                    ReadString(root, StringTable.GetString506()));
            }
            catch (Exception ex)
            {
                return new KeyStatus(false, StringTable.GetString507(), StringTable.GetString508() + ex.Message + StringTable.GetString509(), StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0(), StringTable.GetText0());
            }
        }

        public static async Task<Dictionary<string, string>> FetchSettings()
        {
            var settings = new Dictionary<string, string>
            {
                [StringTable.GetText247()] = StringTable.GetText374(),
                [StringTable.GetString492()] = StringTable.GetText255(),
                [StringTable.GetString493()] = StringTable.GetText0(),
                [StringTable.GetString494()] = StringTable.GetText0(),
                [StringTable.GetText66()] = StringTable.GetString495(),
                [StringTable.GetString390()] = StringTable.GetString391()
            };
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetString496(), StringTable.GetString497() }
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
                    { StringTable.GetString496(), StringTable.GetString512() },
                    { StringTable.GetString499(), clientKey },
                    { StringTable.GetString506(), token },
                    { StringTable.GetString513(), clientName },
                    { StringTable.GetString514(), count.ToString() }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetString515());
            }
            catch
            {
                return false;
            }
        }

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
                    { StringTable.GetString496(), StringTable.GetString510() },
                    { StringTable.GetString499(), clientKey },
                    { StringTable.GetString506(), token }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetString511());
            }
            catch
            {
                return false;
            }
        }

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
                    { StringTable.GetString496(), StringTable.GetString529() },
                    { StringTable.GetString499(), clientKey },
                    { StringTable.GetString506(), token }
                });
                using var r = await httpClient.PostAsync(serviceUrl, d);
                string s = await r.Content.ReadAsStringAsync();
                return s.Contains(StringTable.GetString515());
            }
            catch
            {
                return false;
            }
        }

        public static string GetAppVersion()
        {
            var v = typeof(ExpiryNotice).Assembly.GetName().Version;
            if (v != null)
            {
                return v.Major + StringTable.GetText151() + v.Minor + StringTable.GetText151() + Math.Max(0, v.Build);
            }
            return StringTable.GetText0();
        }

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
                        if (v.Length == 32 && v.All(System.Uri.IsHexDigit))
                        {
                            return cachedMachineId = v.ToLowerInvariant();
                        }
                    }
                    string g = Guid.NewGuid().ToString(StringTable.GetText242());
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
                    return cachedMachineId = StringTable.GetText0();
                }
            }
        }

        public static async Task<RegistrationResult> Activate(string licenseKey, string ownerName, string clientName, string maskedValue, string extra1, string extra2, string extra3, bool flag, bool confirm)
        {
            try
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { StringTable.GetString496(), StringTable.GetString516() },
                    { StringTable.GetString499(), clientKey },
                    { StringTable.GetString503(), licenseKey ?? StringTable.GetText0() },
                    { StringTable.GetString517(), ownerName ?? StringTable.GetText0() },
                    { StringTable.GetString513(), clientName ?? StringTable.GetText0() },
                    { StringTable.GetString518(), MaskKey(maskedValue) },
                    { StringTable.GetString519(), extra1 ?? StringTable.GetText0() },
                    { StringTable.GetString520(), extra2 ?? StringTable.GetText0() },
                    { StringTable.GetString521(), extra3 ?? StringTable.GetText0() },
                    { StringTable.GetString522(), flag ? StringTable.GetText13() : StringTable.GetString523() },
                    { StringTable.GetString524(), GetMachineId() },
                    { StringTable.GetString525(), GetAppVersion() },
                    { StringTable.GetString526(), confirm ? StringTable.GetText13() : StringTable.GetString523() }
                });
                using var r2 = await httpClient.PostAsync(serviceUrl, form);
                string body = await r2.Content.ReadAsStringAsync();
                using var data = JsonDocument.Parse(body);
                var root = data.RootElement;
                if (root.TryGetProperty(StringTable.GetText44(), out var vEl) && vEl.GetBoolean())
                {
                    bool confirmed = !(root.TryGetProperty(StringTable.GetString527(), out var cEl) && cEl.ValueKind == JsonValueKind.False);
                    return new RegistrationResult(ReadString(root, StringTable.GetString528()), confirmed);
                }
            }
            catch
            {
            }
            return new RegistrationResult(StringTable.GetText0(), true);
        }

        public static async Task<string> GetLicenseKey(string licenseKey, string ownerName, string clientName, string maskedValue, string extra1, string extra2, string extra3, bool flag)
        {
            var res = await Activate(licenseKey, ownerName, clientName, maskedValue, extra1, extra2, extra3, flag, true);
            return res.LicenseKey;
        }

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

        private static readonly HttpClient httpClient = new HttpClient
        {
            Timeout = TimeSpan.FromSeconds(20.0)
        };

        private static readonly object machineIdLock = new object();

        private static string cachedMachineId;
    }
}
