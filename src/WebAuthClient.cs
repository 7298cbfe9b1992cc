/*
 * Talks to a web service over HTTP to sign in, check content and download a package. All calls
 * share one static HttpClient whose handler uses one CookieContainer, so cookies set by the server
 * or added by SignInAsync carry over to later requests. Each method takes the server origin from
 * the settings through GetBaseAddress and appends a fixed path. The token that SignInAsync returns
 * is what DownloadPackageAsync sends as a request header. Each public method catches exceptions
 * and reports them in its returned message instead of throwing.
 */
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using Localization;

namespace Activation;

internal static class WebAuthClient
{
    /// <summary>
    /// Shared by every request for the lifetime of the process; SignInAsync adds its own cookie
    /// here.
    /// </summary>
    private static readonly CookieContainer cookies = new();
    /// <summary>
    /// Declared after cookies because static field initializers run in textual order; in the
    /// reverse order CreateClient would hand the handler a null container.
    /// </summary>
    private static readonly HttpClient client = CreateClient();

    private static HttpClient CreateClient()
    {
        var handler = new HttpClientHandler
        {
            CookieContainer = cookies,
            UseCookies = true
        };
        var httpClient = new HttpClient(handler)
        {
            Timeout = TimeSpan.FromSeconds(30)
        };
        // A default header added once and sent with every request; TryAddWithoutValidation skips
        // header-format checks.
        httpClient.DefaultRequestHeaders.TryAddWithoutValidation(StringTable.GetText245(), StringTable.GetText246());
        return httpClient;
    }

    private static string GetBaseAddress(Dictionary<string, string> settings)
    {
        // Takes the address from the settings, or a default text when the key is absent.
        var address = settings.TryGetValue(StringTable.GetText247(), out var value) ? value : StringTable.GetText248();
        try
        {
            var uri = new Uri(address);
            return uri.GetLeftPart(UriPartial.Authority);
        }
        catch
        {
            // An address that does not parse as an absolute URI yields a second fallback instead
            // of throwing.
            return StringTable.GetText249();
        }
    }

    public static async Task<(bool Basarili, string Mesaj)> VerifyContentAsync(Dictionary<string, string> settings, string body)
    {
        try
        {
            var content = new StringContent(body, Encoding.UTF8, StringTable.GetText547());
            var response = await client.PostAsync(GetBaseAddress(settings) + StringTable.GetText560(), content);
            var responseText = await response.Content.ReadAsStringAsync();
            // Success depends only on whether the response text contains a marker; the HTTP status
            // code is not checked.
            return responseText.Contains(StringTable.GetText561())
                ? (true, StringTable.GetText562())
                : (false, StringTable.GetText563());
        }
        catch (Exception ex)
        {
            return (false, StringTable.GetText543() + ex.Message);
        }
    }

    public static async Task<(bool Basarili, string Token, string Mesaj)> SignInAsync(Dictionary<string, string> settings, string username, string password)
    {
        try
        {
            // The JSON body is built by concatenation; the username and password are JSON-escaped,
            // so quotes or backslashes in them stay inside their fields.
            var requestBody = StringTable.GetText544() + JsonEncodedText.Encode(username) + StringTable.GetText545() + JsonEncodedText.Encode(password) + StringTable.GetText546();
            var content = new StringContent(requestBody, Encoding.UTF8, StringTable.GetText547());
            var baseAddress = GetBaseAddress(settings);
            var response = await client.PostAsync(baseAddress + StringTable.GetText548(), content);
            var responseText = await response.Content.ReadAsStringAsync();

            using var document = JsonDocument.Parse(responseText);
            var root = document.RootElement;
            // Succeeds only if the code property is present and equals 0 and a token property
            // exists; a missing code counts as -1. A code that is not a JSON number makes GetInt32
            // throw, which ends in the outer catch.
            if ((root.TryGetProperty(StringTable.GetText533(), out var codeElement) ? codeElement.GetInt32() : -1) != 0 || !root.TryGetProperty(StringTable.GetText549(), out var tokenElement))
            {
                var error = root.TryGetProperty(StringTable.GetText558(), out var errorElement) ? errorElement.GetString() : null;
                // The server's error text is returned when it is present and non-empty, otherwise
                // a generic message.
                return (false, StringTable.GetText0(), string.IsNullOrEmpty(error) ? StringTable.GetText559() : error);
            }

            var token = tokenElement.GetString() ?? StringTable.GetText0();
            // The expiry defaults to 0 when the property is absent.
            var expires = root.TryGetProperty(StringTable.GetText550(), out var expiresElement) ? expiresElement.GetInt64() : 0L;
            // The raw username and token go into the cookie text, and the whole value is
            // percent-escaped in the next step.
            var cookieValue = StringTable.GetText551() + username + StringTable.GetText552() + username + StringTable.GetText553() + token + StringTable.GetText554() + expires + StringTable.GetText555();
            // A failure to store the cookie is ignored; sign-in still reports success and the
            // token is still returned.
            try { cookies.Add(new Uri(baseAddress), new Cookie(StringTable.GetText556(), Uri.EscapeDataString(cookieValue))); } catch { }
            return (true, token, StringTable.GetText557());
        }
        catch (Exception ex)
        {
            return (false, StringTable.GetText0(), StringTable.GetText543() + ex.Message);
        }
    }

    public static async Task<(bool Basarili, string Yol, string Mesaj)> DownloadPackageAsync(Dictionary<string, string> settings, string packageId, string token, string targetDirectory)
    {
        try
        {
            var baseAddress = GetBaseAddress(settings);
            var listRequest = new HttpRequestMessage(HttpMethod.Get, baseAddress + StringTable.GetText530() + packageId);
            // The token from SignInAsync is sent as a header value unchanged; an empty or stale
            // token is not checked here.
            listRequest.Headers.TryAddWithoutValidation(StringTable.GetText531(), token);
            var listResponse = await client.SendAsync(listRequest);
            var listText = await listResponse.Content.ReadAsStringAsync();

            using var document = JsonDocument.Parse(listText);
            var root = document.RootElement;
            // The list response status is not checked; any body that is not a non-empty JSON array
            // yields a failure message.
            if (root.ValueKind != JsonValueKind.Array || root.GetArrayLength() == 0)
            {
                return (false, StringTable.GetText0(), StringTable.GetText532());
            }

            var fileId = StringTable.GetText0();
            // Takes the first array item whose kind property equals the wanted text, ignoring
            // case, and that has an id property; later matches are ignored. A kind that is not a
            // JSON string makes GetString throw, which ends in the catch.
            foreach (var item in root.EnumerateArray())
            {
                var kind = item.TryGetProperty(StringTable.GetText533(), out var kindElement)
                    ? kindElement.GetString() ?? StringTable.GetText0()
                    : StringTable.GetText0();
                if (kind.Equals(StringTable.GetText534(), StringComparison.OrdinalIgnoreCase) && item.TryGetProperty(StringTable.GetText535(), out var idElement))
                {
                    fileId = idElement.GetString() ?? StringTable.GetText0();
                    break;
                }
            }

            // Still the GetText0 text when no item matched.
            if (fileId == StringTable.GetText0())
            {
                return (false, StringTable.GetText0(), StringTable.GetText536());
            }

            // The id is escaped so characters such as '/' or '?' stay within one path segment.
            var fileRequest = new HttpRequestMessage(HttpMethod.Get, baseAddress + StringTable.GetText537() + Uri.EscapeDataString(fileId));
            fileRequest.Headers.TryAddWithoutValidation(StringTable.GetText531(), token);
            var fileResponse = await client.SendAsync(fileRequest);

            if (!fileResponse.IsSuccessStatusCode)
            {
                return (false, StringTable.GetText0(), StringTable.GetText538() + (int)fileResponse.StatusCode + StringTable.GetText539());
            }

            var bytes = await fileResponse.Content.ReadAsByteArrayAsync();
            // A body under 100 bytes is rejected even when the status code was a success.
            if (bytes.Length < 100)
            {
                return (false, StringTable.GetText0(), StringTable.GetText540());
            }

            Directory.CreateDirectory(targetDirectory);
            // The file name is fixed, so each download overwrites the previous file in that
            // directory.
            var filePath = Path.Combine(targetDirectory, StringTable.GetText541());
            File.WriteAllBytes(filePath, bytes);
            return (true, filePath, StringTable.GetText542());
        }
        catch (Exception ex)
        {
            return (false, StringTable.GetText0(), StringTable.GetText543() + ex.Message);
        }
    }
}
