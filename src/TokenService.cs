/*
 * Checks a token PIN and changes it by calling a native PKCS#11 library through P/Invoke. Both
 * public methods follow one path: confirm the library loads, read token info, reject a locked user
 * PIN or empty input, encode the PIN as UTF-8, then under TokenLibrary.SyncRoot initialize the
 * library, list slots with a token, open a session on the first slot, log in, log out, close the
 * session and finalize. The native return code is then mapped to a status enum with a localized
 * message. PIN bytes are zeroed in a finally block on every path once they exist.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Localization;

namespace Activation
{
    /// <summary>
    /// PKCS#11 kütüphanesi üzerinden token PIN doğrulaması ve PIN değişikliği.
    /// </summary>
    public static class TokenService
    {
        /// <summary>
        /// Token is always filled, with the info read before the login or, after a failed login,
        /// with freshly read info.
        /// </summary>
        public record OpenResult(OpenStatus Status, string Message, TokenLibrary.TokenInfo Token);

        public enum OpenStatus
        {
            Success = 0,
            EmptyInput = 1,
            Locked = 2,
            Expired = 3,
            Unavailable = 4,
            NotInitialized = 5,
            Closed = 6,
            Failure = 7,
        }

        public record PinResult(PinStatus Status, string Message);

        public enum PinStatus
        {
            Success = 0,
            WrongPin = 1,
            InvalidPin = 2,
            Locked = 3,
            Unavailable = 4,
            Failure = 5,
        }

        /// <summary>
        /// Library name shared by every DllImport below; it is resolved at the first native call.
        /// </summary>
        private const string PKCS11_DLIB = "akisp11";

        // ─────────────────────────────────────────────────────────────
        // PKCS#11 sabitleri
        // ─────────────────────────────────────────────────────────────

        private const uint CKF_RW_SESSION = 2u;
        /// <summary>
        /// Bit 2 gives 4; combined with CKF_RW_SESSION (2) the read-write serial flags are 2 | 4 =
        /// 6.
        /// </summary>
        private const uint CKF_SERIAL_SESSION = 1u << 2;
        private const uint CKF_RW_SERIAL_SESSION = CKF_RW_SESSION | CKF_SERIAL_SESSION;
        private const uint CKU_USER = 1u;
        private const uint CKR_OK = 0u;
        /// <summary>
        /// An already-initialized library counts as success, so the shared library state can be
        /// reused instead of failing; it is then left initialized for whoever set it up.
        /// </summary>
        private const uint CKR_CRYPTOKI_ALREADY_INITIALIZED = 0x191u;
        /// <summary>
        /// Treated like CKR_OK after login, since the session then already has user rights.
        /// </summary>
        private const uint CKR_USER_ALREADY_LOGGED_IN = 0x100u;

        /// <summary>
        /// These PIN codes decide the Locked, Expired, WrongPin and InvalidPin results below.
        /// </summary>
        private const uint CKR_PIN_LOCKED = 0xA4u;
        private const uint CKR_PIN_INCORRECT = 0xA0u;
        private const uint CKR_PIN_INVALID = 0xA1u;
        private const uint CKR_PIN_LEN_RANGE = 0xA2u;
        private const uint CKR_PIN_EXPIRED = 0xA3u;

        // PKCS#11 sabitleri (akisp11.dll'in kullandığı genel kurallar)

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_Initialize(IntPtr pInitArgs);

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_Finalize(IntPtr pReserved);

        /// <summary>
        /// Second call of the two-step slot query: fills a caller-sized array and updates the
        /// count.
        /// </summary>
        [DllImport(PKCS11_DLIB)]
        private static extern uint C_GetSlotList(
            bool tokenPresent,
            [Out] uint[] pSlotList,
            ref uint pulCount);

        /// <summary>
        /// First call of the two-step query: a null pointer only returns how many slots hold a
        /// token.
        /// </summary>
        [DllImport(PKCS11_DLIB)]
        private static extern uint C_GetSlotList(
            bool tokenPresent,
            IntPtr pSlotList,
            ref uint pulCount);

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_OpenSession(
            uint slotID,
            uint flags,
            IntPtr pApplication,
            IntPtr notify,
            out uint phSession);

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_CloseSession(uint hSession);

        /// <summary>
        /// The PIN is passed as bytes with an explicit length, so no terminator is appended.
        /// </summary>
        [DllImport(PKCS11_DLIB)]
        private static extern uint C_Login(
            uint hSession,
            uint userType,
            byte[] pPin,
            uint ulPinLen);

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_Logout(uint hSession);

        [DllImport(PKCS11_DLIB)]
        private static extern uint C_SetPIN(
            uint hSession,
            byte[] pOldPin,
            uint ulOldLen,
            byte[] pNewPin,
            uint ulNewLen);

        // ─────────────────────────────────────────────────────────────
        // Token PIN'i doğrulama
        // ─────────────────────────────────────────────────────────────

        public static OpenResult OpenToken(string? pin, bool gizliOtomatik = false)
        {
            // Each failure before the native session returns early, so no native call is made for
            // a missing library, absent token, locked PIN or empty input.
            if (!TokenLibrary.TryLoadLibrary())
            {
                return new OpenResult(
                    OpenStatus.NotInitialized,
                    StringTable.GetText194(),
                    TokenLibrary.UnavailableToken);
            }

            var durum = TokenLibrary.ReadTokenInfo();
            if (!durum.IsAvailable())
            {
                return new OpenResult(
                    OpenStatus.NotInitialized,
                    StringTable.GetText195(),
                    durum);
            }

            // A PIN already known to be locked is refused without a login attempt that would reach
            // the token.
            if (durum.IsUserPinLocked())
            {
                return new OpenResult(
                    OpenStatus.Locked,
                    StringTable.GetText196(),
                    durum);
            }

            // Trimming means a whitespace-only PIN reaches the length check as zero and returns
            // EmptyInput.
            string pinVal = (pin ?? StringTable.GetText0()).Trim();
            if (pinVal.Length == 0)
            {
                return new OpenResult(
                    OpenStatus.EmptyInput,
                    StringTable.GetText197(),
                    durum);
            }

            // For example "1234" becomes 4 bytes and the length passed to C_Login is 4.
            byte[] pinBayt = Encoding.UTF8.GetBytes(pinVal);

            // MaxValue matches none of the codes tested after the lock, so an unassigned rv cannot
            // read as success.
            uint rv = uint.MaxValue;
            Exception? pkcs11Hata = null;

            // Serializes every initialize/finalize pair taken on TokenLibrary.SyncRoot so one
            // caller cannot finalize the library while another is mid-session.
            lock (TokenLibrary.SyncRoot)
            {
                bool libInitialized = false;
                bool sessionOpened = false;
                uint hSession = 0;

                try
                {
                    // Returns inside try still run the finally block, which finalizes the library
                    // once libInitialized is set, that is when this call initialized it.
                    uint initRv = C_Initialize(IntPtr.Zero);
                    if (initRv != CKR_OK && initRv != CKR_CRYPTOKI_ALREADY_INITIALIZED)
                    {
                        return new OpenResult(
                            OpenStatus.NotInitialized,
                            StringTable.GetText198(),
                            durum);
                    }
                    // Only a call that did the initialization finalizes; an already-initialized
                    // library is left as found.
                    libInitialized = initRv == CKR_OK;

                    // Token takılı slotları al
                    uint slotSayisi = 0;
                    // With two tokens present the first call sets slotSayisi to 2, the array gets
                    // 2 entries, and only slotlar[0] is ever used.
                    rv = C_GetSlotList(tokenPresent: true, pSlotList: IntPtr.Zero, ref slotSayisi);
                    if (rv != CKR_OK || slotSayisi == 0)
                    {
                        return new OpenResult(
                            OpenStatus.NotInitialized,
                            StringTable.GetText199(),
                            durum);
                    }

                    var slotlar = new uint[slotSayisi];
                    rv = C_GetSlotList(tokenPresent: true, slotlar, ref slotSayisi);
                    if (rv != CKR_OK)
                    {
                        return new OpenResult(
                            OpenStatus.NotInitialized,
                            StringTable.GetText200(),
                            durum);
                    }

                    // A read-only serial session (flags 4) is enough to log in; ChangePin asks for
                    // read-write.
                    rv = C_OpenSession(
                        slotlar[0],
                        CKF_SERIAL_SESSION,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        out hSession);
                    if (rv != CKR_OK)
                    {
                        return new OpenResult(
                            OpenStatus.Failure,
                            StringTable.GetText201(),
                            durum);
                    }
                    sessionOpened = true;

                    rv = C_Login(hSession, CKU_USER, pinBayt, (uint)pinBayt.Length);
                    // Login was only the check, so a successful session is logged out at once; rv
                    // keeps the login code for mapping after the lock.
                    if (rv == CKR_OK || rv == CKR_USER_ALREADY_LOGGED_IN)
                    {
                        try { C_Logout(hSession); } catch { }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from the native calls are held and reported after cleanup, so the
                    // lock and the native state are released first.
                    pkcs11Hata = ex;
                }
                finally
                {
                    // Runs on every return inside try as well; the session is closed before
                    // finalize because finalize ends the library state it belongs to.
                    Array.Clear(pinBayt, 0, pinBayt.Length);
                    if (sessionOpened)
                    {
                        try { C_CloseSession(hSession); } catch { }
                    }
                    if (libInitialized)
                    {
                        try { C_Finalize(IntPtr.Zero); } catch { }
                    }
                }
            }

            // The exception message is appended to a fixed localized prefix.
            if (pkcs11Hata != null)
            {
                return new OpenResult(
                    OpenStatus.Failure,
                    StringTable.GetText202() + pkcs11Hata.Message,
                    durum);
            }

            if (rv == CKR_OK || rv == CKR_USER_ALREADY_LOGGED_IN)
            {
                return new OpenResult(
                    OpenStatus.Success,
                    StringTable.GetText203(),
                    durum);
            }

            // Hatalı girişten sonra token durumunu yeniden oku
            var durumSonra = TokenLibrary.ReadTokenInfo();

            // The results below carry durumSonra, so the caller sees any change a failed attempt
            // made to the token's PIN state.
            if (rv == CKR_PIN_EXPIRED)
            {
                return new OpenResult(
                    OpenStatus.Expired,
                    StringTable.GetText205(),
                    durumSonra);
            }

            if (rv == CKR_PIN_LOCKED)
            {
                return new OpenResult(
                    OpenStatus.Locked,
                    StringTable.GetText204(),
                    durumSonra);
            }

            // All remaining codes, a wrong PIN included, end here; the message depends on whether
            // the re-read state now shows the user PIN locked.
            return new OpenResult(
                OpenStatus.EmptyInput,
                _yanlisPinMesaji(durumSonra),
                durumSonra);
        }

        // ─────────────────────────────────────────────────────────────
        // Token PIN'ini değiştirme
        // ─────────────────────────────────────────────────────────────

        public static PinResult ChangePin(
            string? eskiPin,
            string? yeniPin)
        {
            // The same prechecks as OpenToken, reported as PinStatus values.
            if (!TokenLibrary.TryLoadLibrary())
            {
                return new PinResult(
                    PinStatus.Unavailable,
                    StringTable.GetText194());
            }

            var durum = TokenLibrary.ReadTokenInfo();
            if (!durum.IsAvailable())
            {
                return new PinResult(
                    PinStatus.Unavailable,
                    StringTable.GetText195());
            }

            if (durum.IsUserPinLocked())
            {
                return new PinResult(
                    PinStatus.Locked,
                    StringTable.GetText206());
            }

            string oldVal = (eskiPin ?? StringTable.GetText0()).Trim();
            string newVal = (yeniPin ?? StringTable.GetText0()).Trim();

            // Both PINs are required after trimming; either one empty gives InvalidPin without
            // touching the token.
            if (oldVal.Length == 0 || newVal.Length == 0)
            {
                return new PinResult(
                    PinStatus.InvalidPin,
                    StringTable.GetText207());
            }

            byte[] oldBytes = Encoding.UTF8.GetBytes(oldVal);
            byte[] newBytes = Encoding.UTF8.GetBytes(newVal);

            uint rv = uint.MaxValue;
            Exception? pkcs11Hata = null;

            // Same locking and init/finalize ownership rules as OpenToken.
            lock (TokenLibrary.SyncRoot)
            {
                bool libInitialized = false;
                bool sessionOpened = false;
                uint hSession = 0;

                try
                {
                    uint initRv = C_Initialize(IntPtr.Zero);
                    if (initRv != CKR_OK && initRv != CKR_CRYPTOKI_ALREADY_INITIALIZED)
                    {
                        return new PinResult(
                            PinStatus.Unavailable,
                            StringTable.GetText198());
                    }
                    libInitialized = initRv == CKR_OK;

                    uint slotSayisi = 0;
                    rv = C_GetSlotList(tokenPresent: true, pSlotList: IntPtr.Zero, ref slotSayisi);
                    if (rv != CKR_OK || slotSayisi == 0)
                    {
                        return new PinResult(
                            PinStatus.Unavailable,
                            StringTable.GetText199());
                    }

                    var slotlar = new uint[slotSayisi];
                    rv = C_GetSlotList(tokenPresent: true, slotlar, ref slotSayisi);
                    if (rv != CKR_OK)
                    {
                        return new PinResult(
                            PinStatus.Unavailable,
                            StringTable.GetText200());
                    }

                    // Read-write serial flags (6), because C_SetPIN changes token state.
                    rv = C_OpenSession(
                        slotlar[0],
                        CKF_RW_SERIAL_SESSION,
                        IntPtr.Zero,
                        IntPtr.Zero,
                        out hSession);
                    if (rv != CKR_OK)
                    {
                        return new PinResult(
                            PinStatus.Failure,
                            StringTable.GetText201());
                    }
                    sessionOpened = true;

                    // The old PIN is checked by login first; only if that succeeds, or reports the
                    // PIN expired, is C_SetPIN called, which uses the old PIN again.
                    uint loginRv = C_Login(hSession, CKU_USER, oldBytes, (uint)oldBytes.Length);
                    if (loginRv == CKR_OK || loginRv == CKR_USER_ALREADY_LOGGED_IN || loginRv == CKR_PIN_EXPIRED)
                    {
                        rv = C_SetPIN(hSession, oldBytes, (uint)oldBytes.Length, newBytes, (uint)newBytes.Length);
                        try { C_Logout(hSession); } catch { }
                    }
                    else
                    {
                        // A failed login code becomes the result, so for example CKR_PIN_INCORRECT
                        // from login maps to WrongPin in the switch below.
                        rv = loginRv;
                    }
                }
                catch (Exception ex)
                {
                    pkcs11Hata = ex;
                }
                finally
                {
                    // Both PIN buffers are zeroed before the session and library are released, on
                    // every path.
                    Array.Clear(oldBytes, 0, oldBytes.Length);
                    Array.Clear(newBytes, 0, newBytes.Length);
                    if (sessionOpened)
                    {
                        try { C_CloseSession(hSession); } catch { }
                    }
                    if (libInitialized)
                    {
                        try { C_Finalize(IntPtr.Zero); } catch { }
                    }
                }
            }

            if (pkcs11Hata != null)
            {
                return new PinResult(
                    PinStatus.Failure,
                    StringTable.GetText208() + pkcs11Hata.Message);
            }

            // Only CKR_OK counts here; after a login that reported the user already logged in, rv
            // holds the C_SetPIN code instead.
            if (rv == CKR_OK)
            {
                return new PinResult(
                    PinStatus.Success,
                    StringTable.GetText209());
            }

            // CKR_PIN_INVALID and CKR_PIN_LEN_RANGE both give InvalidPin; any unlisted code,
            // including CKR_PIN_EXPIRED from C_SetPIN, gives Failure.
            switch (rv)
            {
                case CKR_PIN_INCORRECT:
                    return new PinResult(PinStatus.WrongPin, StringTable.GetText210());
                case CKR_PIN_LOCKED:
                    return new PinResult(PinStatus.Locked, StringTable.GetText211());
                case CKR_PIN_INVALID:
                case CKR_PIN_LEN_RANGE:
                    return new PinResult(PinStatus.InvalidPin, StringTable.GetText212());
                default:
                    return new PinResult(PinStatus.Failure, StringTable.GetText213());
            }
        }

        /// <summary>
        /// Picks the locked-PIN text only when the re-read token info is available and reports the
        /// user PIN locked; otherwise the general wrong-PIN text.
        /// </summary>
        private static string _yanlisPinMesaji(TokenLibrary.TokenInfo durum)
        {
            if (durum.IsAvailable() && durum.IsUserPinLocked())
                return StringTable.GetText214();
            return StringTable.GetText215();
        }
    }
}
