using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.Text;
using Localization;

namespace Activation;

/// <summary>
/// Names a card's platform from its ATR. No catalogue of platforms is kept: the name is what the
/// card says of itself in the ATR's historical bytes (ISO/IEC 7816-3) when they are printable
/// text, so no platform path is known and the path stays empty.
/// </summary>
internal static class PlatformDetector
{
    public record Platform(string Name, string Path)
    {
        public string GetName() => Name;

        public string GetPath() => Path;
    }

    public static Platform Detect(string atr)
    {
        var bilinmeyen = new Platform(StringTable.GetText697(), StringTable.GetText0());
        byte[] b;
        try { b = SoapHexBinary.Parse(atr ?? StringTable.GetText0()).Value; }
        catch { return bilinmeyen; }
        if (b.Length < 2) return bilinmeyen;
        // T0's low nibble counts the historical bytes. The high nibble of T0 and of each TDi says
        // which of TA, TB, TC and TD follow; the historical bytes come after the last of them.
        int sayi = b[1] & 0x0F, y = b[1] >> 4, konum = 2;
        while (true)
        {
            konum += (y & 1) + (y >> 1 & 1) + (y >> 2 & 1);
            if ((y & 8) == 0 || konum >= b.Length) break;
            y = b[konum++] >> 4;
        }
        if (sayi == 0 || konum + sayi > b.Length) return bilinmeyen;
        var tarihi = b.Skip(konum).Take(sayi).ToArray();
        if (tarihi.Any(c => c < 0x20 || c > 0x7E)) return bilinmeyen;
        return new Platform(Encoding.ASCII.GetString(tarihi).Trim(), StringTable.GetText0());
    }
}
