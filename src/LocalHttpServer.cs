/*
 * Runs a loopback-only HTTP endpoint that lets pages from the allowed origins query and drive a
 * token through TokenLibrary, TokenService, TokenReader and ExpiryNotice. Start binds the listener
 * and launches AcceptLoopAsync, which hands each connection to HandleClientAsync on its own task.
 * That method reads one request, checks the Origin header, answers preflights and rejects other
 * origins with 403, then routes by path prefix to one of four handlers. Each handler builds a text
 * reply that WriteResponseAsync sends. The listener and the cancellation source are the shared
 * state, and Dispose cancels the loop and stops the listener.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Localization;

namespace Activation
{
    /// <summary>
    /// localhost:15872 üzerinde basit HTTP sunucusu.
    /// Yalnızca loopback (127.0.0.1) dinleme.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        /// <summary>
        /// Start binds only IPAddress.Loopback on this port, so other hosts cannot reach the
        /// server.
        /// </summary>
        public const int Port = 15872;

        /// <summary>
        /// Set by Start and read by AcceptLoopAsync and Dispose; both stay null until Start assigns
        /// them.
        /// </summary>
        private TcpListener? _listener;
        private CancellationTokenSource? _cts;

        /// <summary>
        /// Start returns at once because the accept loop runs fire-and-forget. An exception while
        /// binding leaves the object with no running loop, and no error reaches the caller.
        /// </summary>
        public void Start()
        {
            try
            {
                _cts = new CancellationTokenSource();
                _listener = new TcpListener(IPAddress.Loopback, Port);
                _listener.Start();
                _ = Task.Run(AcceptLoopAsync);
            }
            catch
            {
                // Port dolu olabilir — sessizce sonlan.
            }
        }

        private async Task AcceptLoopAsync()
        {
            // Cancellation is checked only between accepts. A pending AcceptTcpClientAsync ends
            // when Dispose stops the listener, which makes it throw into the catch below.
            var token = _cts!.Token;
            while (!token.IsCancellationRequested)
            {
                TcpClient? client = null;
                try
                {
                    client = await _listener!.AcceptTcpClientAsync();
                    // Each connection is served on its own task, so a slow client does not hold up
                    // further accepts. The client is disposed in finally whatever the handler
                    // does.
                    _ = Task.Run(async () =>
                    {
                        try { await HandleClientAsync(client); }
                        catch { /* per-connection hataları atılır */ }
                        finally { try { client.Dispose(); } catch { } }
                    }, token);
                }
                catch
                {
                    // Any accept error ends the loop for good, including the one raised when
                    // Dispose stops the listener.
                    break;
                }
            }
        }

        // Origin listesi. Sadece bunlar sayfa-içi fetch edebilir.
        private static readonly string[] AllowedOrigins = { StringTable.GetText12(), StringTable.GetText360() };

        /// <summary>
        /// Serves one request per connection. The headers must come in the first read; the body is
        /// read on until the length they give has arrived. Bytes beyond 8192 are not seen.
        /// </summary>
        private async Task HandleClientAsync(TcpClient client)
        {
            client.ReceiveTimeout = 5000;
            client.SendTimeout = 5000;
            using var stream = client.GetStream();
            byte[] buffer = new byte[8192];
            // A connection that closes before sending anything gets no response at all.
            int read = await stream.ReadAsync(buffer, 0, buffer.Length);
            if (read <= 0) return;
            string req = Encoding.UTF8.GetString(buffer, 0, read);
            // The whole buffer is decoded again after each read so that ExpectedLength sees the
            // full headers. Example: if the header section with its terminator is 120 bytes and
            // the declared length is 30, ExpectedLength returns 150. Reads then go on until 150
            // bytes have arrived, the buffer is full, or the peer closes. When ExpectedLength
            // returns 0, the loop does not run.
            while (read < buffer.Length && read < ExpectedLength(req))
            {
                int more = await stream.ReadAsync(buffer, read, buffer.Length - read);
                if (more <= 0) break;
                read += more;
                req = Encoding.UTF8.GetString(buffer, 0, read);
            }

            // Request line + headers ayrı
            string[] lines = req.Split(new[] { StringTable.GetText652() }, StringSplitOptions.None);
            if (lines.Length == 0) return;
            // The request line needs at least a method and a target separated by spaces; otherwise
            // the connection closes with no reply.
            string[] firstLine = lines[0].Split(' ');
            if (firstLine.Length < 2) return;
            // The method is upper-cased so that the preflight comparison below does not depend on
            // the client's casing.
            string method = firstLine[0].ToUpperInvariant();
            // The path keeps any query string. Routing matches by prefix, so extra trailing
            // characters still reach the same handler.
            string path = firstLine[1];

            // Origin header
            string origin = StringTable.GetText0();
            // The first line whose start matches the header name wins. The text after its first
            // seven characters, trimmed, becomes the origin. If no line matches, origin keeps the
            // GetText0 value.
            foreach (string h in lines)
            {
                if (h.StartsWith(StringTable.GetText653(), StringComparison.OrdinalIgnoreCase))
                {
                    origin = h.Substring(7).Trim();
                    break;
                }
            }
            // Origins must equal an allowed entry as a whole, ignoring case, so a different
            // scheme, port or trailing slash does not match.
            bool originAllowed = Array.Exists(AllowedOrigins, allowed => string.Equals(allowed, origin, StringComparison.OrdinalIgnoreCase));

            // OPTIONS preflight: kaynak izin verilen origin'den geliyorsa
            // izin ver
            if (method == StringTable.GetText654())
            {
                // A preflight gets 204 whatever its origin, but only an allowed origin is echoed.
                // WriteResponseAsync therefore adds CORS headers only for allowed origins, and the
                // browser of any other page blocks the follow-up request.
                await WriteResponseAsync(stream, 204, StringTable.GetText0(), originAllowed ? origin : StringTable.GetText0(), true);
                return;
            }

            // Sayfa origin'i listede değilse tüm yolları reddet.
            if (!originAllowed)
            {
                // The 403 is sent with the GetText0 origin, so it carries no CORS headers and the
                // page cannot read it.
                await WriteResponseAsync(stream, 403, StringTable.GetText655(), StringTable.GetText0());
                return;
            }

            // İlk body kısmı (POST sayfası için)
            int bodyStart = req.IndexOf(StringTable.GetText656(), StringComparison.Ordinal);
            // The body is everything after the first header terminator, taken from the bytes read
            // so far.
            string body = bodyStart >= 0 ? req[(bodyStart + 4)..] : StringTable.GetText0();

            string response;
            // Each handler returns the complete reply body as a string. Only an unmatched path
            // skips the 200 write and gets a 404 instead.
            if (path.StartsWith(StringTable.GetText657())) response = GetVersionInfo();
            else if (path.StartsWith(StringTable.GetText658())) response = await GetCertificateAsync();
            else if (path.StartsWith(StringTable.GetText659())) response = HandleOpen(body);
            else if (path.StartsWith(StringTable.GetText660())) response = HandleChangePin(body);
            else
            {
                await WriteResponseAsync(stream, 404, StringTable.GetText661(), origin);
                return;
            }

            await WriteResponseAsync(stream, 200, response, origin);
        }

        /// <summary>
        /// Bytes of the headers, their terminator and the body length that they give; 0 while the
        /// headers have not ended or give no length.
        /// </summary>
        private static int ExpectedLength(string req)
        {
            // Returning 0 until the terminator is present stops the read loop in HandleClientAsync
            // after one read. A request with no parseable length header is therefore treated as
            // complete after its first read.
            int headerEnd = req.IndexOf(StringTable.GetText656(), StringComparison.Ordinal);
            if (headerEnd < 0) return 0;
            foreach (string h in req.Substring(0, headerEnd).Split(new[] { StringTable.GetText652() }, StringSplitOptions.None))
            {
                // The header name is compared ignoring case, and an unparseable value falls
                // through to the next header. The UTF-8 byte count of the header part is used, not
                // its character count, because the read loop compares against bytes received.
                if (h.StartsWith(StringTable.GetText673(), StringComparison.OrdinalIgnoreCase) && int.TryParse(h.Substring(StringTable.GetText673().Length).Trim(), out int length))
                    return Encoding.UTF8.GetByteCount(req.Substring(0, headerEnd + 4)) + length;
            }
            return 0;
        }

        /// <summary>
        /// The origin's section of headers is added only when the origin is not the default.
        /// </summary>
        private static async Task WriteResponseAsync(NetworkStream stream, int statusCode, string body, string origin, bool preflight = false)
        {
            // Content-Length is the UTF-8 byte count of the body, so non-ASCII text is measured
            // correctly.
            byte[] payload = Encoding.UTF8.GetBytes(body);
            StringBuilder sb = new StringBuilder();
            sb.Append(StringTable.GetText667()).Append(statusCode);
            string reason;
            // Only 200, 204 and 403 get their own reason text; every other code, 404 included,
            // shares the default one.
            switch (statusCode)
            {
                case 200:
                    reason = StringTable.GetText668();
                    break;
                case 204:
                    reason = StringTable.GetText669();
                    break;
                case 403:
                    reason = StringTable.GetText670();
                    break;
                default:
                    reason = StringTable.GetText671();
                    break;
            }
            sb.Append(reason).Append(StringTable.GetText652());
            sb.Append(StringTable.GetText672());
            sb.Append(StringTable.GetText673()).Append(payload.Length).Append(StringTable.GetText652());
            sb.Append(StringTable.GetText674());
            // The 403 reply and preflights from disallowed origins pass the GetText0 value here,
            // so they get no CORS headers.
            if (origin != StringTable.GetText0())
            {
                sb.Append(StringTable.GetText675()).Append(origin).Append(StringTable.GetText652());
                sb.Append(StringTable.GetText676());
                // These headers are added only for preflight replies, after the origin headers.
                if (preflight)
                {
                    sb.Append(StringTable.GetText677());
                    sb.Append(StringTable.GetText678());
                    sb.Append(StringTable.GetText679());
                    sb.Append(StringTable.GetText680());
                }
            }
            // The header block is ended, then the header and body are written separately, and the
            // body write is skipped when the payload has no bytes.
            sb.Append(StringTable.GetText681());
            byte[] header = Encoding.UTF8.GetBytes(sb.ToString());
            await stream.WriteAsync(header, 0, header.Length);
            if (payload.Length > 0)
            {
                await stream.WriteAsync(payload, 0, payload.Length);
            }

            await stream.FlushAsync();
        }

        /// <summary>Sürüm ve token durumu.</summary>
        private static string GetVersionInfo()
        {
            // Token state is read fresh on each request. The version and availability fields are
            // always present in the reply.
            TokenLibrary.TokenInfo st = TokenLibrary.ReadTokenInfo();
            StringBuilder sb = new StringBuilder(StringTable.GetText331() + ExpiryNotice.GetAppVersion() + StringTable.GetText135());
            sb.Append(StringTable.GetText332()).Append(st.IsAvailable() ? StringTable.GetText334() : StringTable.GetText333());
            // Flag and PIN length fields appear only when the token is loaded. The PIN length pair
            // appears only when it is valid.
            if (st.IsAvailable())
            {
                sb.Append(StringTable.GetText335()).Append(st.IsUserPinLocked() ? StringTable.GetText334() : StringTable.GetText333());
                sb.Append(StringTable.GetText336()).Append(st.IsUserPinFinalTry() ? StringTable.GetText334() : StringTable.GetText333());
                sb.Append(StringTable.GetText337()).Append(st.IsUserPinCountLow() ? StringTable.GetText334() : StringTable.GetText333());
                if (st.IsPinLengthRangeValid())
                {
                    sb.Append(StringTable.GetText338()).Append(st.MinPinLength());
                    sb.Append(StringTable.GetText339()).Append(st.MaxPinLength());
                }
            }

            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>Token açma isteği.</summary>
        private static string HandleOpen(string body)
        {
            string value = StringTable.GetText0();
            try
            {
                // A blank body is replaced before parsing so that JsonDocument.Parse is not handed
                // whitespace. Malformed JSON still throws and is swallowed by the catch.
                using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? StringTable.GetText340() : body))
                {
                    JsonElement rootElement = doc.RootElement;
                    // Only a string-valued property counts. A number or null leaves value at its
                    // initial GetText0 value, which the check below rejects.
                    if (rootElement.TryGetProperty(StringTable.GetText341(), out var result) && result.ValueKind == JsonValueKind.String)
                    {
                        value = result.GetString() ?? StringTable.GetText0();
                    }
                }
            }
            catch
            {
                // boş body, eksik alan vb. atla
            }

            // A parse failure or a missing field ends here with the GetText342 reply, before
            // TokenService is called.
            if (value == StringTable.GetText0())
            {
                return StringTable.GetText342();
            }

            TokenService.OpenResult openResult = TokenService.OpenToken(value, false);
            // Each OpenStatus maps to its own text, and any unlisted value falls back to
            // GetText350.
            string statusText = openResult.Status switch
            {
                TokenService.OpenStatus.Success => StringTable.GetText343(),
                TokenService.OpenStatus.EmptyInput => StringTable.GetText344(),
                TokenService.OpenStatus.Locked => StringTable.GetText345(),
                TokenService.OpenStatus.Expired => StringTable.GetText346(),
                TokenService.OpenStatus.Unavailable => StringTable.GetText347(),
                TokenService.OpenStatus.NotInitialized => StringTable.GetText348(),
                TokenService.OpenStatus.Closed => StringTable.GetText349(),
                _ => StringTable.GetText350()
            };
            TokenLibrary.TokenInfo token = openResult.Token;
            StringBuilder sb = new StringBuilder(StringTable.GetText351());
            // The success flag is set only for Success. The message goes through
            // JsonSerializer.Serialize, so quotes and control characters in it are escaped.
            sb.Append(openResult.Status == TokenService.OpenStatus.Success ? StringTable.GetText334() : StringTable.GetText333());
            sb.Append(StringTable.GetText352()).Append(statusText).Append('"');
            sb.Append(StringTable.GetText353()).Append(JsonSerializer.Serialize(openResult.Message));
            // The returned token may be null, so PIN flags are added only when it is non-null and
            // available.
            if (token != null && token.IsAvailable())
            {
                sb.Append(StringTable.GetText335()).Append(token.IsUserPinLocked() ? StringTable.GetText334() : StringTable.GetText333());
                sb.Append(StringTable.GetText336()).Append(token.IsUserPinFinalTry() ? StringTable.GetText334() : StringTable.GetText333());
            }
            sb.Append('}');
            return sb.ToString();
        }

        private static async Task<string> GetCertificateAsync()
        {
            // The slotRead flag set here chooses between the two empty-list replies below.
            var list = TokenReader.ReadCertificates(out var slotRead);
            // With no certificates, the reply depends only on whether a slot could be read.
            if (list.Count == 0)
            {
                return slotRead ? StringTable.GetText663() : StringTable.GetText662();
            }

            // Only the first certificate in the list is described; any others are ignored.
            var info = list[0];
            // The personal number is used unless it equals the GetText0 value, in which case the
            // registration number is used. Both dates use the GetText451 format.
            var subject = await ExpiryNotice.BuildSubjectAsync(
                info.DisplayName, info.Position, info.KindLabel,
                info.PersonalNumber != StringTable.GetText0() ? info.PersonalNumber : info.RegistrationNumber,
                info.ValidFrom.ToString(StringTable.GetText451()),
                info.ValidTo.ToString(StringTable.GetText451()),
                info.IssuerName, info.IsQualified);

            // A subject equal to the GetText0 value gets the GetText664 reply. Otherwise the
            // subject is JSON-serialized, which escapes it, and placed between two fixed
            // fragments.
            if (subject == StringTable.GetText0())
                return StringTable.GetText664();

            return StringTable.GetText665() + JsonSerializer.Serialize(subject) + StringTable.GetText666();
        }

        private static string HandleChangePin(string body)
        {
            string oldPin = StringTable.GetText0();
            string newPin = StringTable.GetText0();
            try
            {
                // This follows the same parsing pattern as HandleOpen, with the two string fields
                // read independently. A missing field leaves the other set, but the check below
                // needs both.
                using (JsonDocument doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? StringTable.GetText340() : body))
                {
                    JsonElement rootElement = doc.RootElement;
                    if (rootElement.TryGetProperty(StringTable.GetText354(), out var result) && result.ValueKind == JsonValueKind.String)
                    {
                        oldPin = result.GetString() ?? StringTable.GetText0();
                    }

                    if (rootElement.TryGetProperty(StringTable.GetText355(), out var result2) && result2.ValueKind == JsonValueKind.String)
                    {
                        newPin = result2.GetString() ?? StringTable.GetText0();
                    }
                }
            }
            catch
            {
                // boş body, eksik alan vb. atla
            }

            if (oldPin == StringTable.GetText0() || newPin == StringTable.GetText0())
            {
                return StringTable.GetText356();
            }

            // The PIN texts reuse HandleOpen's Locked text, and map Unavailable to the
            // NotInitialized text. Anything else gets the GetText350 fallback.
            TokenService.PinResult pinResult = TokenService.ChangePin(oldPin, newPin);
            StringBuilder sb = new StringBuilder(StringTable.GetText351());
            sb.Append(pinResult.Status == TokenService.PinStatus.Success ? StringTable.GetText334() : StringTable.GetText333());
            sb.Append(StringTable.GetText352()).Append(pinResult.Status switch
            {
                TokenService.PinStatus.Success => StringTable.GetText357(),
                TokenService.PinStatus.WrongPin => StringTable.GetText358(),
                TokenService.PinStatus.InvalidPin => StringTable.GetText359(),
                TokenService.PinStatus.Locked => StringTable.GetText345(),
                TokenService.PinStatus.Unavailable => StringTable.GetText348(),
                _ => StringTable.GetText350()
            }).Append('"');
            sb.Append(StringTable.GetText353()).Append(JsonSerializer.Serialize(pinResult.Message));
            sb.Append('}');
            return sb.ToString();
        }

        /// <summary>
        /// Cancelling stops the accept loop at its next check, and stopping the listener ends the
        /// pending accept. Connections already being served run on. Each step is guarded, so
        /// Dispose does not throw even if Start never ran.
        /// </summary>
        public void Dispose()
        {
            try { _cts?.Cancel(); } catch { }
            try { _listener?.Stop(); } catch { }
        }
    }
}
