/*
 * Lists the X.509 certificates on smart-card tokens through a PKCS#11 module and turns each into a
 * CertificateInfo record. ReadCertificates holds TokenLibrary.SyncRoot, loads and initializes the
 * module, and collects the IDs of slots that have a token. It passes each slot to ReadOneSlot,
 * which opens a session, finds certificate objects in batches and hands each handle to TryReadOne.
 * TryReadOne reads the DER and label bytes through GetBytes, parses them with X509Certificate2,
 * and extracts the two checksum-validated numbers from the subject with ParseSubject, Split and
 * FindNum. Failures are absorbed at each level, and the list gathered so far is still returned.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Localization;

namespace Activation
{
    /// <summary>
    /// Gerçek zamanlı P11 sertifika listeleme.
    ///
    /// Yöntem:
    ///   1. akisp11.dll → C_Initialize
    ///   2. C_GetSlotList → bağlı kartlı slotlar
    ///   3. C_OpenSession (CKF_SERIAL_SESSION)
    ///   4. C_FindObjectsInit(CKA_CLASS = CKO_CERTIFICATE)
    ///   5. C_FindObjects → handle dizisi
    ///   6. C_GetAttributeValue(CKA_VALUE)  + CKA_LABEL
    ///   7. .NET X509Certificate2 ile parse: NotBefore/NotAfter/Subject/SN
    ///   8. C_CloseSession + C_Finalize
    /// </summary>
    public static class TokenReader
    {
        /// <summary>
        /// Name of the native module every DllImport below binds to; both the P/Invoke declarations
        /// and TokenLibrary.TryLoadLibrary must resolve the same library.
        /// </summary>
        private const string Dll = "akisp11";

        /// <summary>
        /// Evaluates to 4, the serial-session flag passed to C_OpenSession; no read-write flag is
        /// set, so sessions only read.
        /// </summary>
        private const uint CKF_SERIAL_SESSION     = 1u << 2;

        private const uint CKO_CERTIFICATE        = 0x00000001u;

        private const uint CKC_X_509              = 0x00000000u;

        /// <summary>
        /// Attribute type codes written into the 32-bit type slot of each CK_ATTRIBUTE built by
        /// SetAttr.
        /// </summary>
        private const uint CKA_CLASS              = 0x00000000u;
        private const uint CKA_LABEL              = 0x00000003u;
        private const uint CKA_VALUE              = 0x00000011u;
        private const uint CKA_CERTIFICATE_TYPE   = 0x00000080u;

        private const uint CKR_OK                 = 0x00000000u;
        private const uint CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x00000191u;

        /// <summary>
        /// Maximum number of object handles requested per C_FindObjects call; a full batch means
        /// more may remain.
        /// </summary>
        private const int BatchSize               = 64;
        /// <summary>
        /// Byte stride of one CK_ATTRIBUTE entry as laid out by SetAttr: a 4-byte type at offset 0,
        /// an 8-byte pointer at 4 and a 4-byte length at 12, so entry i starts at i * 16.
        /// </summary>
        private const int AttributeSize           = 16;

        // ------------------------------------------------------------------
        // P11 fonksiyon bildirimleri
        // ------------------------------------------------------------------
        [DllImport(Dll)] private static extern uint C_Initialize(IntPtr pInitArgs);
        [DllImport(Dll)] private static extern uint C_Finalize(IntPtr pReserved);
        /// <summary>
        /// Two overloads of C_GetSlotList: the IntPtr form lets the caller pass a null list to ask
        /// only for the count, and the array form receives the slot IDs.
        /// </summary>
        [DllImport(Dll)] private static extern uint C_GetSlotList(bool tokenPresent, [Out] uint[] pSlotList, ref uint pulCount);
        [DllImport(Dll)] private static extern uint C_GetSlotList(bool tokenPresent, IntPtr pSlotList, ref uint pulCount);
        [DllImport(Dll)] private static extern uint C_OpenSession(uint slotID, uint flags, IntPtr pApp, IntPtr onNotify, out uint session);
        [DllImport(Dll)] private static extern uint C_CloseSession(uint session);
        [DllImport(Dll)] private static extern uint C_FindObjectsInit(uint session, IntPtr pTemplate, uint ulCount);
        [DllImport(Dll)] private static extern uint C_FindObjects(uint session, [Out] uint[] phObject, uint ulMaxObjectCount, out uint pulObjectCount);
        [DllImport(Dll)] private static extern uint C_FindObjectsFinal(uint session);
        [DllImport(Dll)] private static extern uint C_GetAttributeValue(uint session, uint hObject, IntPtr pTemplate, uint ulCount);

        // CK_ATTRIBUTE (pack 1): type @0, pValue @4, ulValueLen @12
        private static void SetAttr(IntPtr arr, int i, uint type, IntPtr val, uint len)
        {
            // Entry i of a template allocated with at least (i + 1) * AttributeSize bytes; the
            // caller owns both the template memory and the value buffer val points to.
            IntPtr p = arr + i * AttributeSize;
            Marshal.WriteInt32(p, 0,  (int)type);
            Marshal.WriteIntPtr(p, 4, val);
            Marshal.WriteInt32(p, 12, (int)len);
        }
        /// <summary>
        /// Reads back the 32-bit length field at offset 12, which C_GetAttributeValue fills with
        /// the attribute's size or the number of bytes written.
        /// </summary>
        private static uint GetLength(IntPtr arr, int i) => (uint)Marshal.ReadInt32(arr + i * AttributeSize, 12);

        // ==================================================================
        // Public API
        // ==================================================================
        public static List<CertificateInfo> ReadCertificates()
            => ReadCertificates(out _);

        /// <summary>
        /// Kartlı sertifikaları listeler.
        /// En az bir slot okunabildiyse <paramref name="slotRead"/> true döner.
        /// </summary>
        public static List<CertificateInfo> ReadCertificates(out bool slotRead)
        {
            // All module access goes through this lock, so one thread's C_Finalize cannot tear
            // down the module while another thread is mid-read.
            lock (TokenLibrary.SyncRoot)
            {
                slotRead = false;
                var result = new List<CertificateInfo>();
                // If the native library cannot be loaded, the result is an empty list and slotRead
                // is false, with no native call made.
                if (!TokenLibrary.TryLoadLibrary()) return result;

                bool initialized = false;
                try
                {
                    uint rv = C_Initialize(IntPtr.Zero);
                    // CKR_CRYPTOKI_ALREADY_INITIALIZED is accepted so that reading still works
                    // when the module is already initialized. In that case C_Finalize is left to
                    // whoever initialized it.
                    if (rv != CKR_OK && rv != CKR_CRYPTOKI_ALREADY_INITIALIZED) return result;
                    initialized = rv == CKR_OK;

                    // --- Slot sayısı
                    uint slotCount = 0;
                    // The first call passes a null list to get only the count. Zero slots with a
                    // token means an empty result and slotRead stays false.
                    if (C_GetSlotList(true, IntPtr.Zero, ref slotCount) != CKR_OK || slotCount == 0) return result;

                    // --- Slot ID'leri
                    uint[] slots = new uint[slotCount];
                    // The second call can lower slotCount, so only that many entries are walked.
                    if (C_GetSlotList(true, slots, ref slotCount) != CKR_OK) return result;

                    // slotRead turns true once any slot's session opens, and certificates from all
                    // readable slots accumulate in the same list.
                    foreach (uint slotId in slots.Take((int)slotCount))
                        if (ReadOneSlot(slotId, result)) slotRead = true;
                }
                catch { }
                finally
                {
                    // Finalize runs only after this call's own Initialize. Exceptions from it are
                    // swallowed so that the certificates already collected are still returned.
                    if (initialized) { try { C_Finalize(IntPtr.Zero); } catch { } }
                }
                // Returned after finalization, so callers get whatever was collected even when a
                // later slot or step threw.
                return result;
            }
        }

        /// <summary>Tek slot'taki tüm sertifikalar. Slot okunabildiyse true döner.</summary>
        private static bool ReadOneSlot(uint slotId, List<CertificateInfo> result)
        {
            // session and opened live outside the try so the finally can close only a session that
            // was actually opened.
            uint session = 0;
            bool opened = false;
            try
            {
                if (C_OpenSession(slotId, CKF_SERIAL_SESSION, IntPtr.Zero, IntPtr.Zero, out session) != CKR_OK) return false;
                opened = true;

                // FindObjectsInit template: [CLASS=CERT, CERTIFICATE_TYPE=X.509]
                IntPtr tmpl = Marshal.AllocHGlobal(2 * AttributeSize);
                // The class and certificate-type values are written as 4-byte integers and
                // referenced by pointer from the template; all three blocks stay allocated until
                // the search is finished.
                IntPtr valClass = Marshal.AllocHGlobal(4), valCat = Marshal.AllocHGlobal(4);
                var handles = new List<uint>();
                try
                {
                    Marshal.WriteInt32(valClass, (int)CKO_CERTIFICATE);
                    Marshal.WriteInt32(valCat,   (int)CKC_X_509);
                    SetAttr(tmpl, 0, CKA_CLASS, valClass, 4);
                    SetAttr(tmpl, 1, CKA_CERTIFICATE_TYPE, valCat, 4);
                    // The template has 2 entries, so only objects that match both the certificate
                    // class and the X.509 certificate type are returned.
                    if (C_FindObjectsInit(session, tmpl, 2) != CKR_OK) return false;
                    try
                    {
                        // One buffer is reused for every batch; handles are copied out into the
                        // list before the next call overwrites it.
                        var handleArr = new uint[BatchSize];
                        uint found;
                        // Tüm sertifikaları topla (kart kaç tane olursa olsun)
                        do
                        {
                            // Example: 150 certificates give batches of 64, 64 and 22, and the
                            // loop stops after 22 < 64. With exactly 64, a second call returns 0
                            // and the found == 0 check ends it.
                            if (C_FindObjects(session, handleArr, (uint)handleArr.Length, out found) != CKR_OK) break;
                            if (found == 0) break;
                            // The i < handleArr.Length bound keeps a module-reported count larger
                            // than the buffer from indexing past the array.
                            for (int i = 0; i < found && i < handleArr.Length; i++)
                                handles.Add(handleArr[i]);
                        } while (found >= handleArr.Length);   // batch doluysa devam
                    }
                    finally { try { C_FindObjectsFinal(session); } catch { } }
                }
                finally { Marshal.FreeHGlobal(tmpl); Marshal.FreeHGlobal(valClass); Marshal.FreeHGlobal(valCat); }

                // Her handle → parse
                foreach (var h in handles)
                {
                    // Attributes are read only after the search has been finalized and the
                    // template memory freed; a handle that fails to read or parse is skipped
                    // rather than ending the slot.
                    var cert = TryReadOne(session, h);
                    if (cert != null) result.Add(cert);
                }

                // Any slot whose session opens reports true, even if it yields no certificates or
                // the search fails partway.
                return true;
            }
            catch { return false; }
            finally
            {
                // Closing is wrapped so that an exception here cannot replace the slot's result or
                // escape to ReadCertificates.
                if (opened) { try { C_CloseSession(session); } catch { } }
            }
        }

        /// <summary>Tek bir handle'a metadata query → CK_ATTRIBUTE → X509Certificate2 parse.</summary>
        private static CertificateInfo? TryReadOne(uint session, uint handle)
        {
            // CKA_VALUE holds the DER-encoded certificate; anything shorter than 100 bytes is
            // discarded before parsing.
            byte[]? der = GetBytes(session, handle, CKA_VALUE);
            if (der == null || der.Length < 100) return null;

            // CKA_LABEL
            var labelBytes = GetBytes(session, handle, CKA_LABEL);
            // The label is optional; when it cannot be read, GetText0 is used, and NUL and space
            // padding is trimmed from a label that was read.
            string label = labelBytes is null ? StringTable.GetText0() : System.Text.Encoding.UTF8.GetString(labelBytes).Trim('\0', ' ');

            try
            {
                // Any parse or field-read exception below makes this handle yield null, so one
                // malformed object does not drop the others.
                var x = new X509Certificate2(der);
                string subjectSimpleName = x.GetNameInfo(X509NameType.SimpleName, false);
                string issuerSimpleName  = x.GetNameInfo(X509NameType.SimpleName, true);

                // The certificate is marked qualified if any extension's OID equals the value from
                // GetText223.
                bool isQualified = false;
                foreach (X509Extension ext in x.Extensions)
                    if (ext.Oid?.Value == StringTable.GetText223()) { isQualified = true; break; }

                // tckn and vkn come from the whole subject string; a valid 11-digit match
                // suppresses the 10-digit one.
                ParseSubject(x.Subject, out var tckn, out var vkn);

                // Empty or whitespace-only simple names are replaced by GetText0, and Position is
                // the subject field whose key is GetText224.
                return new CertificateInfo(
                    subjectSimpleName?.Trim() is { Length: > 0 } ? subjectSimpleName.Trim() : StringTable.GetText0(),
                    tckn, vkn,
                    ParseSubject(x.Subject, StringTable.GetText224()),
                    x.NotBefore, x.NotAfter,
                    issuerSimpleName?.Trim() is { Length: > 0 } ? issuerSimpleName.Trim() : StringTable.GetText0(),
                    x.SerialNumber ?? StringTable.GetText0(),
                    isQualified,
                    label);
            }
            catch { return null; }
        }

        /// <summary>CK_ATTRIBUTE okuma (get length → buffer → get value), hata durumunda null.</summary>
        private static byte[]? GetBytes(uint session, uint handle, uint attrType)
        {
            // One CK_ATTRIBUTE is reused for both calls of the standard two-step read: size query
            // first, then the read into a buffer.
            IntPtr a = Marshal.AllocHGlobal(AttributeSize);
            try
            {
                // A null value pointer with length 0 asks the module only for the attribute size,
                // returned in the length field.
                SetAttr(a, 0, attrType, IntPtr.Zero, 0);
                if (C_GetAttributeValue(session, handle, a, 1) != CKR_OK) return null;
                uint len = GetLength(a, 0);
                // Sizes of 0 or above 65536 bytes yield null, which keeps the later int cast and
                // allocation bounded.
                if (len == 0 || len > 65536) return null;
                IntPtr buf = Marshal.AllocHGlobal((int)len);
                try
                {
                    // The second call reuses the same attribute entry, now pointing at a buffer of
                    // exactly the reported size.
                    SetAttr(a, 0, attrType, buf, len);
                    if (C_GetAttributeValue(session, handle, a, 1) != CKR_OK) return null;
                    uint rl = GetLength(a, 0);
                    // If the module reports 0 or more than the buffer holds, the whole buffer
                    // length is used, so Marshal.Copy never reads past buf.
                    if (rl == 0 || rl > len) rl = len;
                    var d = new byte[rl];
                    Marshal.Copy(buf, d, 0, (int)rl);
                    return d;
                }
                finally { Marshal.FreeHGlobal(buf); }
            }
            catch { return null; }
            finally { Marshal.FreeHGlobal(a); }
        }

        /// <summary>Konu alanlarında geçerli TCKN (11 hane) ve VKN (10 hane) arar; TCKN bulunursa VKN boş kalır.</summary>
        private static void ParseSubject(string subject, out string tckn, out string vkn)
        {
            // GetText0 acts as the not-found value for both outputs, and every comparison below
            // tests against it.
            tckn = StringTable.GetText0();
            vkn  = StringTable.GetText0();
            if (string.IsNullOrWhiteSpace(subject)) return;

            // Each number keeps its first validated match. Split yields the preferred segments
            // before the full subject, so a match inside those segments wins over one elsewhere.
            foreach (var part in Split(subject))
            {
                if (tckn == StringTable.GetText0()) tckn = FindNum(part, 11, static v => IsValidElevenDigitNumber(v));
                if (vkn  == StringTable.GetText0()) vkn  = FindNum(part, 10, static v => IsValidTenDigitNumber(v));
                if (tckn != StringTable.GetText0() && vkn != StringTable.GetText0()) break;
            }
            // If an 11-digit number was found, the 10-digit result is cleared, so a
            // CertificateInfo built here never carries both.
            if (tckn != StringTable.GetText0()) vkn = StringTable.GetText0();
        }

        /// <summary>X.500 alanı oku (anahtara göre).</summary>
        private static string ParseSubject(string subject, string key)
        {
            if (string.IsNullOrWhiteSpace(subject)) return StringTable.GetText0();
            // The prefix is the key followed by the GetText225 text. Slicing key.Length + 1
            // characters returns the rest of the segment, trimmed and with surrounding double
            // quotes removed.
            var prefix = key + StringTable.GetText225();
            foreach (var part in subject.Split(','))
            {
                var t = part.Trim();
                // Key matching ignores case, and the first comma-separated segment that matches
                // wins.
                if (t.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    return t[(key.Length + 1)..].Trim().Trim('"');
            }
            return StringTable.GetText0();
        }

        /// <summary>
        /// Yields each trimmed comma segment that starts with one of three GetText479–481 prefixes,
        /// then the full DN last as a fallback search space.
        /// </summary>
        private static IEnumerable<string> Split(string dn)
        {
            var subp = dn.Split(',');
            foreach (var seg in subp)
            {
                var t = seg.Trim();
                if (t.StartsWith(StringTable.GetText479(), StringComparison.OrdinalIgnoreCase) || t.StartsWith(StringTable.GetText480(), StringComparison.OrdinalIgnoreCase) || t.StartsWith(StringTable.GetText481(), StringComparison.OrdinalIgnoreCase))
                    yield return t;
            }
            // The whole DN is always yielded, so a number outside the preferred segments can still
            // be found.
            yield return dn;
        }

        /// <summary>
        /// Returns the first run of exactly len digits, with no digit on either side, that passes
        /// v; otherwise GetText0. Example: in "X12345678901Y" with len 11 the candidate at index 1
        /// is tested, while a 12-digit run yields no 11-digit candidate at all.
        /// </summary>
        private static string FindNum(string s, int len, Func<string, bool> v)
        {
            for (int i = 0; i + len <= s.Length; i++)
            {
                // A window that begins right after a digit sits inside a longer run, so it is
                // skipped.
                if (i > 0 && char.IsDigit(s[i - 1])) continue;
                bool allDigit = true;
                for (int j = 0; j < len; j++) if (!char.IsDigit(s[i + j])) { allDigit = false; break; }
                if (!allDigit) continue;
                // Likewise, a window followed by a digit is part of a longer run and is not a
                // candidate.
                if (i + len < s.Length && char.IsDigit(s[i + len])) continue;
                var candidate = s.Substring(i, len);
                if (v(candidate)) return candidate;
            }
            return StringTable.GetText0();
        }

        /// <summary>
        /// Checks a 10-digit string by its last digit: the first nine digits give sn, and the check
        /// digit must equal (10 - sn % 10) % 10.
        /// </summary>
        public static bool IsValidTenDigitNumber(string val)
        {
            if (val is null || val.Length != 10) return false;
            var d = new int[10];
            for (int i = 0; i < 10; i++) { if (val[i] < '0' || val[i] > '9') return false; d[i] = val[i] - '0'; }
            long sn = 0;
            for (int i = 0; i < 9; i++)
            {
                int t = (d[i] + (9 - i)) % 10;
                // For digit d at position i, t = (d + 9 - i) % 10. A t of 9 is added as 9;
                // otherwise (t * 2^(9-i)) % 9 is added, since * and % group left to right.
                // Example: d[0] = 0 gives t = 9, which adds 9.
                sn += t == 9 ? t : (t * (1L << (9 - i)) % 9);
            }
            // Example: sn = 23 gives (10 - 3) % 10 = 7, and sn = 30 gives (10 - 0) % 10 = 0.
            int expected = (int)((10 - sn % 10) % 10);
            return expected == d[9];
        }

        /// <summary>
        /// Checks an 11-digit string with a nonzero first digit against two check digits, d[9] and
        /// d[10].
        /// </summary>
        public static bool IsValidElevenDigitNumber(string val)
        {
            if (val is null || val.Length != 11 || val[0] == '0') return false;
            var d = new int[11];
            for (int i = 0; i < 11; i++) { if (val[i] < '0' || val[i] > '9') return false; d[i] = val[i] - '0'; }
            int sumOdd = d[0] + d[2] + d[4] + d[6] + d[8];
            int sumEven = d[1] + d[3] + d[5] + d[7];
            // The adjustment maps a negative remainder into 0–9. Example: sumOdd 1 and sumEven 9
            // give -2 % 10 = -2, then 8. For "10000000078", sumOdd is 1 and sumEven is 0, so d10 =
            // 7, which matches d[9].
            int d10 = (sumOdd * 7 - sumEven) % 10; if (d10 < 0) d10 += 10;
            if (d10 != d[9]) return false;
            int total = 0; for (int i = 0; i < 10; i++) total += d[i];
            // The sum of the first ten digits modulo 10 must equal the last digit; for
            // "10000000078" that sum is 8, which matches.
            return total % 10 == d[10];
        }

        // ==================================================================
        // Yardımcı metodlar
        // ==================================================================

        /// <summary>TCKN'ye göre sertifikayı bulur.</summary>
        public static CertificateInfo? FindByKey(List<CertificateInfo>? certs, string? tckn)
        {
            // A null list or a blank key gives null; otherwise the first record whose
            // PersonalNumber equals the key exactly is returned.
            if (certs is null || string.IsNullOrWhiteSpace(tckn)) return null;
            foreach (var c in certs)
                if (c.PersonalNumber == tckn) return c;
            return null;
        }

        /// <summary>Görünen ad ve bitiş tarihinden tek satır label.</summary>
        public static string FormatCertificateLabel(CertificateInfo? cert)
            => cert != null
                ? (cert.DisplayName == StringTable.GetText0() ? StringTable.GetText171() : cert.DisplayName) + StringTable.GetText226() + cert.ValidTo.ToString(StringTable.GetText173())
                : StringTable.GetText0();

        /// <summary>Ham sertifika alanları (UI'da detay panelinde gösterilir).</summary>
        public static string FormatCertificateDetails(CertificateInfo? cert)
        {
            // Each optional line is added only when its field differs from GetText0, so missing
            // fields leave no blank rows.
            if (cert == null) return StringTable.GetText0();
            var lines = new List<string>();
            if (cert.SimpleName != StringTable.GetText0())         lines.Add(StringTable.GetText227() + cert.SimpleName);
            // Position is shown only when it adds something beyond the simple name.
            if (cert.Position != StringTable.GetText0() && cert.Position != cert.SimpleName) lines.Add(StringTable.GetText228() + cert.Position);
            if (cert.PersonalNumber != StringTable.GetText0())     lines.Add(StringTable.GetText229() + cert.PersonalNumber);
            if (cert.RegistrationNumber != StringTable.GetText0()) lines.Add(StringTable.GetText230() + cert.RegistrationNumber);
            // The kind line always appears: the GetText232 label is replaced by GetText171, and a
            // qualified certificate gets the GetText233 suffix.
            lines.Add(StringTable.GetText231() + (cert.KindLabel == StringTable.GetText232() ? StringTable.GetText171() : cert.KindLabel) + (cert.IsQualified ? StringTable.GetText233() : StringTable.GetText0()));
            // An expired certificate gets the GetText238 text; otherwise the remaining days from
            // DaysUntilExpiry are shown between GetText236 and GetText237.
            lines.Add(StringTable.GetText234() + cert.ValidFrom.ToString(StringTable.GetText173()) + StringTable.GetText235() + cert.ValidTo.ToString(StringTable.GetText173()) + (cert.IsExpired ? StringTable.GetText238() : StringTable.GetText236() + cert.DaysUntilExpiry.ToString() + StringTable.GetText237()));
            if (cert.IssuerName != StringTable.GetText0())         lines.Add(StringTable.GetText239() + cert.IssuerName);
            // Lines are joined with the GetText240 separator, and no separator follows the last
            // line.
            return string.Join(StringTable.GetText240(), lines);
        }

        /// <summary>Sertifika immutable record (UI çağrılarında kullanılır).</summary>
        public record CertificateInfo(
            string SimpleName,             // CN
            string PersonalNumber,         // TCKN (11 hane)
            string RegistrationNumber,     // VKN (10 hane)
            string Position,               // konu alanından okunan değer
            DateTime ValidFrom, DateTime ValidTo,
            string IssuerName,             // SimpleName — issuer
            string SerialNumber,           // X509v3 Serial Number
            bool IsQualified,
            string TokenLabel              // CKA_LABEL
        )
        {
            /// <summary>
            /// These checks compare against local DateTime.Now, matching the local times
            /// X509Certificate2 returns for NotBefore and NotAfter, and they are recomputed on
            /// every access.
            /// </summary>
            public bool IsExpired => DateTime.Now > ValidTo;
            public bool IsNotYetValid => DateTime.Now < ValidFrom;
            public bool IsValid => !IsExpired && !IsNotYetValid;
            /// <summary>
            /// Rounded up, so 1.2 days left gives 2 and half a day past expiry gives 0; it turns
            /// negative only after more than a full day has passed.
            /// </summary>
            public int DaysUntilExpiry => (int)Math.Ceiling((ValidTo - DateTime.Now).TotalDays);

            public CertificateStatus Status
            {
                get
                {
                    // Order decides the result: a RegistrationNumber makes the status Incomplete
                    // before PersonalNumber is checked; with neither set, a Position still gives
                    // Incomplete, and only with all three at GetText0 is it Complete.
                    if (RegistrationNumber != StringTable.GetText0()) return CertificateStatus.Incomplete;
                    if (PersonalNumber != StringTable.GetText0()) return CertificateStatus.Partial;
                    if (Position != StringTable.GetText0()) return CertificateStatus.Incomplete;
                    return CertificateStatus.Complete;
                }
            }

            /// <summary>
            /// Statuses without their own case, which is Complete here, map to GetText232, the text
            /// that FormatCertificateDetails replaces for display.
            /// </summary>
            public string KindLabel => Status switch
            {
                CertificateStatus.Partial => StringTable.GetText460(),
                CertificateStatus.Incomplete => StringTable.GetText459(),
                _ => StringTable.GetText232()
            };

            public string DisplayName
            {
                get
                {
                    // An Incomplete record with a Position shows the Position; otherwise
                    // SimpleName is used, falling back to Position when SimpleName is GetText0.
                    if (Status == CertificateStatus.Incomplete && Position != StringTable.GetText0()) return Position;
                    return SimpleName != StringTable.GetText0() ? SimpleName : Position;
                }
            }
        }

        /// <summary>
        /// The values 0, 1 and 2 are set explicitly, so the numbers stay fixed if members are
        /// reordered.
        /// </summary>
        public enum CertificateStatus
        {
            Complete = 0,
            Partial = 1,
            Incomplete = 2,
        }
    }
}
