/*
 * Checks token reading and comparison, opening and changing the PIN up to the lock-out,
 * certificate reading with identity and registration numbers, and the number checks. Each test
 * works on a token folder that StandIns writes and points STUB_TOKEN_DIR at, so the tests rely on
 * the assembly's disabled parallelization. One test also calls the module's private C_Initialize
 * and C_Finalize to show that reads leave an outside initialization in place.
 */
using System.Reflection;
using Localization;
using static Activation.TokenService;

namespace Activation.Tests;

public class TokenTests
{
    [Fact]
    public void ReadTokenInfo_ReportsSerialFlagsAndUsedMemory_OrUnavailable()
    {
        string folder = StandIns.Token("/CN=Ayse Test/serialNumber=10000000146");
        var token = TokenLibrary.ReadTokenInfo();
        Assert.True(token.IsAvailable());
        Assert.Equal(StandIns.Serial, token.SerialNumber());
        // Used memory equals the byte length of the one certificate file on the token.
        Assert.Equal((uint)new FileInfo(Path.Combine(folder, "cert0.der")).Length, token.UsedMemory());
        Assert.False(token.IsUserPinLocked());
        Assert.True(token.IsPinLengthRangeValid());

        StandIns.RemoveToken();
        // With STUB_TOKEN_DIR removed, the shared UnavailableToken instance comes back, not a new
        // object.
        Assert.Same(TokenLibrary.UnavailableToken, TokenLibrary.ReadTokenInfo());
    }

    [Fact]
    public void CompareTokens_IsTokenValid_AndIsPinLengthRangeValid_KeepTheirBounds()
    {
        // Builds an available token with the given used memory and 0 as the fourth value.
        TokenLibrary.TokenInfo Used(uint used) => new(true, StandIns.Serial, used, 0);
        // Growth of up to 500 bytes counts as Current and 501 as Stale: from 5000, 5500 is Current
        // and 5501 Stale; an unavailable or null side gives Invalid.
        Assert.Equal(TokenLibrary.TokenStatus.Current, TokenLibrary.CompareTokens(Used(5000), Used(5500)));
        Assert.Equal(TokenLibrary.TokenStatus.Stale, TokenLibrary.CompareTokens(Used(5000), Used(5501)));
        Assert.Equal(TokenLibrary.TokenStatus.Invalid, TokenLibrary.CompareTokens(Used(5000), TokenLibrary.UnavailableToken));
        Assert.Equal(TokenLibrary.TokenStatus.Invalid, TokenLibrary.CompareTokens(null!, Used(5000)));

        // A token is valid only when it is available and has at least 4500 bytes used: 4499 fails,
        // 4500 passes, and 9000 on an unavailable token fails.
        Assert.False(TokenLibrary.IsTokenValid(Used(4499)));
        Assert.True(TokenLibrary.IsTokenValid(Used(4500)));
        Assert.False(TokenLibrary.IsTokenValid(new TokenLibrary.TokenInfo(false, StandIns.Serial, 9000, 0)));

        // The last two arguments are the PIN length bounds: a minimum of 0, a maximum above 64 and
        // a maximum below the minimum each fail, while 4 to 64 passes.
        Assert.False(new TokenLibrary.TokenInfo(true, StandIns.Serial, 0, 0, 0, 8).IsPinLengthRangeValid());
        Assert.True(new TokenLibrary.TokenInfo(true, StandIns.Serial, 0, 0, 4, 64).IsPinLengthRangeValid());
        Assert.False(new TokenLibrary.TokenInfo(true, StandIns.Serial, 0, 0, 4, 65).IsPinLengthRangeValid());
        Assert.False(new TokenLibrary.TokenInfo(true, StandIns.Serial, 0, 0, 4, 3).IsPinLengthRangeValid());
    }

    [Fact]
    public void OpenToken_RightPin_WrongPin_ThenLockedOnceTriesAreSpent()
    {
        StandIns.Token();
        Assert.Equal(OpenStatus.Success, OpenToken(StandIns.Pin).Status);
        // A blank PIN is refused as EmptyInput.
        Assert.Equal(OpenStatus.EmptyInput, OpenToken(" ").Status);

        // A wrong PIN also reports EmptyInput and already marks the remaining user PIN tries as
        // low.
        var wrong = OpenToken("9999");
        Assert.Equal(OpenStatus.EmptyInput, wrong.Status);
        Assert.True(wrong.Token.IsUserPinCountLow());
        OpenToken("9999");
        // The third wrong PIN locks the user PIN and returns the GetText214() message.
        var last = OpenToken("9999");
        Assert.True(last.Token.IsUserPinLocked());
        Assert.Equal(StringTable.GetText214(), last.Message);
        // Once the PIN is locked, even the right PIN is refused as Locked, and ChangePin reports
        // Locked too.
        Assert.Equal(OpenStatus.Locked, OpenToken(StandIns.Pin).Status);
        Assert.Equal(PinStatus.Locked, ChangePin(StandIns.Pin, "5678").Status);
    }

    [Fact]
    public void OpenToken_WithoutToken_IsNotInitialized()
    {
        StandIns.RemoveToken();
        // Without a token folder, opening gives NotInitialized and changing gives Unavailable.
        Assert.Equal(OpenStatus.NotInitialized, OpenToken(StandIns.Pin).Status);
        Assert.Equal(PinStatus.Unavailable, ChangePin(StandIns.Pin, "5678").Status);
    }

    [Fact]
    public void ChangePin_NewPinOpensTheToken_WrongOldPin_AndNewPinOutOfRange()
    {
        StandIns.Token();
        // A wrong old PIN gives WrongPin; a two-digit or blank new PIN gives InvalidPin.
        Assert.Equal(PinStatus.WrongPin, ChangePin("9999", "5678").Status);
        Assert.Equal(PinStatus.InvalidPin, ChangePin(StandIns.Pin, "12").Status);
        Assert.Equal(PinStatus.InvalidPin, ChangePin(StandIns.Pin, " ").Status);
        Assert.Equal(PinStatus.Success, ChangePin(StandIns.Pin, "5678").Status);
        // After a change the new PIN opens the token, and the old one fails with EmptyInput as any
        // wrong PIN does.
        Assert.Equal(OpenStatus.Success, OpenToken("5678").Status);
        Assert.Equal(OpenStatus.EmptyInput, OpenToken(StandIns.Pin).Status);

        // An expired PIN is renewed with the old one.
        File.WriteAllText(Path.Combine(StandIns.Token(), "expired"), "");
        Assert.Equal(PinStatus.Success, ChangePin(StandIns.Pin, "5678").Status);
    }

    [Fact]
    public void ReadCertificates_FindsIdentityNumbersAndValidity()
    {
        StandIns.Token("/CN=Ayse Test/serialNumber=10000000146", "/CN=Firma/serialNumber=1234567890", "/CN=Uzun/serialNumber=100000001460");
        var list = TokenReader.ReadCertificates(out bool slotRead);
        Assert.True(slotRead);
        Assert.Equal(3, list.Count);
        // The eleven-digit serialNumber becomes the personal number, leaves the registration
        // number empty and gives Partial status; the ten-digit one becomes the registration
        // number, with Incomplete status.
        Assert.Equal("10000000146", list[0].PersonalNumber);
        Assert.Equal(StringTable.GetText0(), list[0].RegistrationNumber);
        Assert.Equal(TokenReader.CertificateStatus.Partial, list[0].Status);
        Assert.Equal("1234567890", list[1].RegistrationNumber);
        Assert.Equal(TokenReader.CertificateStatus.Incomplete, list[1].Status);
        // A valid number inside a longer run of digits is not taken.
        Assert.Equal(StringTable.GetText0(), list[2].PersonalNumber);
        Assert.Equal(StringTable.GetText0(), list[2].RegistrationNumber);
        Assert.Equal("Ayse Test", list[0].SimpleName);
        // The certificate was made with -days 30, so the range 29 to 31 allows for rounding and
        // for time passing during the test.
        Assert.InRange(list[0].DaysUntilExpiry, 29, 31);
        Assert.False(list[0].IsExpired);

        Assert.Same(list[0], TokenReader.FindByKey(list, "10000000146"));
        // FindByKey compares without trimming, so the key with a leading space finds nothing.
        Assert.Null(TokenReader.FindByKey(list, " 10000000146"));
        Assert.Contains(list[0].PersonalNumber, TokenReader.FormatCertificateDetails(list[0]));

        // A module that another part of the process initialized is still initialized after reads.
        object Call(string name) => typeof(TokenReader).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[] { IntPtr.Zero });
        // Call invokes the private static C_Initialize or C_Finalize by reflection with a null
        // argument pointer; 0 is PKCS#11's CKR_OK, so the test itself initializes the module
        // first.
        Assert.Equal(0u, Call("C_Initialize"));
        // C_Finalize runs in finally, so the module is left uninitialized for later tests even
        // when an assertion fails.
        try
        {
            TokenReader.ReadCertificates(out _);
            TokenLibrary.ReadTokenInfo();
            OpenToken(StandIns.Pin);
            // 0x191 is PKCS#11's CKR_CRYPTOKI_ALREADY_INITIALIZED, so the three reads above did
            // not finalize the module the test initialized.
            Assert.Equal(0x191u, Call("C_Initialize"));
        }
        finally { Call("C_Finalize"); }
    }

    [Fact]
    public void IdentityNumberChecks()
    {
        // In 10000000146 the first, third, fifth, seventh and ninth digits sum to 2 and the
        // second, fourth, sixth and eighth to 0, giving 7 * 2 - 0 = 14, so 4 for the tenth digit;
        // the first ten digits sum to 6, the last digit.
        Assert.True(TokenReader.IsValidElevenDigitNumber("10000000146"));
        // The tenth digit from a negative remainder: 7 * 1 - 36 = -29, so 1.
        Assert.True(TokenReader.IsValidElevenDigitNumber("19090909018"));
        // Changing the tenth digit to 5, or the last one to 7, breaks the check.
        Assert.False(TokenReader.IsValidElevenDigitNumber("10000000156"));
        Assert.False(TokenReader.IsValidElevenDigitNumber("10000000147"));
        // All zeros are refused, and ten digits are too few for this check.
        Assert.False(TokenReader.IsValidElevenDigitNumber("00000000000"));
        Assert.False(TokenReader.IsValidElevenDigitNumber("1000000014"));
        // For ten-digit numbers, changing the last digit or putting a letter inside makes the
        // check fail.
        Assert.True(TokenReader.IsValidTenDigitNumber("1234567890"));
        Assert.False(TokenReader.IsValidTenDigitNumber("1234567891"));
        Assert.False(TokenReader.IsValidTenDigitNumber("12345678a0"));
    }
}
