/*
 * Reads identity and memory data from a PKCS#11 token through a native library found on disk at
 * run time, then compares or validates those readings. ReadTokenInfo holds SyncRoot and calls
 * TryLoadLibrary, which locates the library file once and registers LibraryResolver so the
 * DllImport entry points bind to that file. It then initializes the library, reads the first
 * slot's token info from a raw buffer, and finalizes again when it did the initializing. Every
 * failure returns the shared UnavailableToken instead of throwing. CompareTokens and IsTokenValid
 * judge readings by used memory, which is total minus free token memory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using Localization;

#nullable disable
namespace Activation
{
  public static class TokenLibrary
  {
    private const uint Success = 0;
    /// <summary>
    /// PKCS#11 token flag bits CKF_USER_PIN_COUNT_LOW, CKF_USER_PIN_FINAL_TRY and
    /// CKF_USER_PIN_LOCKED, tested against TokenInfo.Flags().
    /// </summary>
    private const uint UserPinCountLow = 0x010000;
    private const uint UserPinFinalTry = 0x020000;
    private const uint UserPinLocked = 0x040000;
    private const string LibraryName = "akisp11";
    /// <summary>
    /// Set once a library file was found and the resolver registered; nothing here resets it.
    /// </summary>
    private static bool libraryLoaded = false;
    /// <summary>
    /// IsTokenValid requires at least this much used memory.
    /// </summary>
    public const uint ValidityThreshold = 4500;
    /// <summary>
    /// ReadTokenInfo holds this lock for its whole call, so initialize, query and finalize from
    /// threads going through it never interleave.
    /// </summary>
    public static readonly object SyncRoot = new object();
    private static string libraryPath = StringTable.GetText0();
    /// <summary>
    /// One shared instance returned on every failure, with IsAvailable false and used memory 0.
    /// </summary>
    public static readonly TokenLibrary.TokenInfo UnavailableToken = new TokenLibrary.TokenInfo(false, StringTable.GetText0(), 0U, 0U);

    [DllImport(TokenLibrary.LibraryName, EntryPoint = "C_Initialize")]
    private static extern uint InitializeLibrary(nint reserved);

    [DllImport(TokenLibrary.LibraryName, EntryPoint = "C_Finalize")]
    private static extern uint FinalizeLibrary(nint reserved);

    /// <summary>
    /// Both overloads bind the same entry point: the pointer form, called with IntPtr.Zero, asks
    /// only for the slot count, and the array form then fills in the slot IDs.
    /// </summary>
    [DllImport(TokenLibrary.LibraryName, EntryPoint = "C_GetSlotList")]
    private static extern uint GetSlotList(bool tokenPresent, [Out] uint[] slots, ref uint count);

    [DllImport(TokenLibrary.LibraryName, EntryPoint = "C_GetSlotList")]
    private static extern uint GetSlotList(bool tokenPresent, nint slots, ref uint count);

    [DllImport(TokenLibrary.LibraryName, EntryPoint = "C_GetTokenInfo")]
    private static extern uint GetTokenInfo(uint slotId, nint info);

    public static string LibraryPath
    {
      get => TokenLibrary.libraryPath;
      private set => TokenLibrary.libraryPath = value;
    }

    /// <summary>
    /// Searches in a fixed order and takes the first file that exists. It checks the system
    /// directory first, then for each of the four install folders the file directly in it and in
    /// one fixed subfolder, then every match found recursively under those folders. Folders that
    /// cannot be searched are skipped. When no candidate exists it returns false without
    /// registering anything, so a later call searches again.
    /// </summary>
    internal static bool TryLoadLibrary()
    {
      TokenLibrary.LibraryResolver resolver = new TokenLibrary.LibraryResolver();
      // SetDllImportResolver throws when called a second time for the same assembly, so once
      // registered, later calls return here.
      if (TokenLibrary.libraryLoaded)
        return true;
      string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
      string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
      string[] installFolders = new string[4]
      {
        Path.Combine(programFiles, StringTable.GetText252()),
        Path.Combine(programFilesX86, StringTable.GetText252()),
        Path.Combine(programFiles, StringTable.GetText270()),
        Path.Combine(programFilesX86, StringTable.GetText270())
      };
      List<string> candidates = new List<string>()
      {
        Path.Combine(Environment.SystemDirectory, StringTable.GetText271())
      };
      foreach (string folder in installFolders)
      {
        candidates.Add(Path.Combine(folder, StringTable.GetText271()));
        candidates.Add(Path.Combine(folder, StringTable.GetText257(), StringTable.GetText271()));
      }
      foreach (string path in installFolders)
      {
        if (Directory.Exists(path))
        {
          try
          {
            string searchPattern = StringTable.GetText271();
            candidates.AddRange(Directory.GetFiles(path, searchPattern, SearchOption.AllDirectories));
          }
          catch
          {
          }
        }
      }
      resolver.LibraryFile = candidates.FirstOrDefault(candidate => File.Exists(candidate));
      if (resolver.LibraryFile == null)
        return false;
      // From here on, DllImport lookups in this assembly go through ResolveLibrary, and the file
      // is loaded when the first entry point is bound.
      NativeLibrary.SetDllImportResolver(typeof (TokenLibrary).Assembly, new DllImportResolver(resolver.ResolveLibrary));
      TokenLibrary.libraryLoaded = true;
      TokenLibrary.LibraryPath = resolver.LibraryFile;
      return true;
    }

    /// <summary>
    /// Reports the token in the first slot that has one present. The result is available only when
    /// every native call succeeds and the memory figures are consistent. Otherwise UnavailableToken
    /// is returned, including when a native call throws.
    /// </summary>
    public static TokenLibrary.TokenInfo ReadTokenInfo()
    {
      lock (TokenLibrary.SyncRoot)
      {
        if (!TokenLibrary.TryLoadLibrary())
          return TokenLibrary.UnavailableToken;
        bool initialized = false;
        try
        {
          uint initResult = TokenLibrary.InitializeLibrary(IntPtr.Zero);
          switch (initResult)
          {
            case TokenLibrary.Success:
            // 401 (CKR_CRYPTOKI_ALREADY_INITIALIZED) is treated as success. It leaves initialized
            // unset, so the library stays up for the caller that set it up.
            case 401:
              initialized = initResult == TokenLibrary.Success;
              // The first GetSlotList call only reports how many slots hold a token; zero means no
              // token is inserted.
              uint slotCount = 0;
              if (TokenLibrary.GetSlotList(true, IntPtr.Zero, ref slotCount) != TokenLibrary.Success || slotCount == 0U)
                return TokenLibrary.UnavailableToken;
              uint[] slots = new uint[slotCount];
              if (TokenLibrary.GetSlotList(true, slots, ref slotCount) != TokenLibrary.Success)
                return TokenLibrary.UnavailableToken;
              // The 1024-byte buffer is far larger than the fields read below, and it is zeroed
              // first so that any bytes the library leaves unwritten read as zero.
              IntPtr buffer = Marshal.AllocHGlobal(1024);
              try
              {
                for (int index = 0; index < 1024; ++index)
                  Marshal.WriteByte(buffer, index, 0);
                // Only the first slot with a token is read; with several tokens present, the
                // others are ignored.
                if (TokenLibrary.GetTokenInfo(slots[0], buffer) != TokenLibrary.Success)
                  return TokenLibrary.UnavailableToken;
                // These offsets assume a 4-byte CK_ULONG layout. The 16-byte serial starts at 80
                // after the 32+32+16 bytes of text fields, flags are at 96, the maximum and minimum
                // PIN lengths at 116 and 120, and the total and free memory at 124 and 128.
                byte[] data = new byte[160];
                Marshal.Copy(buffer, data, 0, 160);
                string serial = Encoding.ASCII.GetString(data, 80, 16).Trim();
                uint flags = BitConverter.ToUInt32(data, 96);
                uint maxPinLength = BitConverter.ToUInt32(data, 116);
                uint minPinLength = BitConverter.ToUInt32(data, 120);
                uint totalMemory = BitConverter.ToUInt32(data, 124);
                uint freeMemory = BitConverter.ToUInt32(data, 128);
                // A total of 0, or free memory above total, would make the unsigned subtraction
                // meaningless or wrap around, so such readings count as unavailable. Example:
                // total 32000 and free 27000 give used memory 5000, which passes ValidityThreshold
                // 4500.
                if (totalMemory == 0U || freeMemory > totalMemory)
                  return TokenLibrary.UnavailableToken;
                return new TokenLibrary.TokenInfo(true, serial, totalMemory - freeMemory, flags, minPinLength, maxPinLength);
              }
              finally
              {
                Marshal.FreeHGlobal(buffer);
              }
            default:
              return TokenLibrary.UnavailableToken;
          }
        }
        catch
        {
          return TokenLibrary.UnavailableToken;
        }
        finally
        {
          // Finalize runs only after this call initialized the library, including on every early
          // return. Its errors are swallowed so they cannot replace the result.
          if (initialized)
          {
            try
            {
              TokenLibrary.FinalizeLibrary(IntPtr.Zero);
            }
            catch
            {
            }
          }
        }
      }
    }

    /// <summary>
    /// Judges second against first by used memory. Either input being null or unavailable gives
    /// Invalid. Second more than 500 above first gives Stale, and anything else, including less
    /// used memory, gives Current. Example: first 5000 and second 5600 is Stale because 5600 &gt;
    /// 5500, while second 5400 is Current.
    /// </summary>
    public static TokenLibrary.TokenStatus CompareTokens(TokenLibrary.TokenInfo first, TokenLibrary.TokenInfo second)
    {
      if (first == null || second == null || !first.IsAvailable() || !second.IsAvailable())
        return TokenLibrary.TokenStatus.Invalid;
      return second.UsedMemory() > first.UsedMemory() + 500U ? TokenLibrary.TokenStatus.Stale : TokenLibrary.TokenStatus.Current;
    }

    /// <summary>
    /// Example: used memory 4499 fails and 4500 passes; an unavailable token fails whatever its
    /// memory.
    /// </summary>
    public static bool IsTokenValid(TokenLibrary.TokenInfo token) => token != null && token.IsAvailable() && token.UsedMemory() >= TokenLibrary.ValidityThreshold;

    /// <summary>
    /// Holds one token reading. Equality and the hash cover all six fields plus EqualityType, so
    /// two readings that differ only in flags are unequal.
    /// </summary>
    public class TokenInfo : IEquatable<TokenLibrary.TokenInfo>
    {
      private bool isAvailable;
      private string serialNumber;
      private uint usedMemory;
      private uint flags;
      private uint minPinLength;
      private uint maxPinLength;

      public TokenInfo(bool isAvailable, string serialNumber, uint usedMemory, uint flags, uint minPinLength = 0, uint maxPinLength = 0)
      {
        this.isAvailable = isAvailable;
        this.serialNumber = serialNumber;
        this.usedMemory = usedMemory;
        this.flags = flags;
        this.minPinLength = minPinLength;
        this.maxPinLength = maxPinLength;
      }

      protected virtual System.Type EqualityType => typeof (TokenLibrary.TokenInfo);

      public bool IsAvailable() => this.isAvailable;

      public void SetIsAvailable(bool value) => this.isAvailable = value;

      public string SerialNumber() => this.serialNumber;

      public void SetSerialNumber(string value) => this.serialNumber = value;

      public uint UsedMemory() => this.usedMemory;

      public void SetUsedMemory(uint value) => this.usedMemory = value;

      public uint Flags() => this.flags;

      public void SetFlags(uint value) => this.flags = value;

      public uint MinPinLength() => this.minPinLength;

      public void SetMinPinLength(uint value) => this.minPinLength = value;

      public uint MaxPinLength() => this.maxPinLength;

      public void SetMaxPinLength(uint value) => this.maxPinLength = value;

      /// <summary>
      /// These three checks are derived from Flags and test single PKCS#11 bits, so several can be
      /// true at once.
      /// </summary>
      public bool IsUserPinLocked() => (this.Flags() & TokenLibrary.UserPinLocked) != 0U;

      public bool IsUserPinFinalTry() => (this.Flags() & TokenLibrary.UserPinFinalTry) != 0U;

      public bool IsUserPinCountLow() => (this.Flags() & TokenLibrary.UserPinCountLow) != 0U;

      /// <summary>
      /// The maximum PIN length must lie between the minimum and 64, inclusive. A minimum of 0
      /// always fails.
      /// </summary>
      public bool IsPinLengthRangeValid() => this.MinPinLength() > 0U && this.MaxPinLength() >= this.MinPinLength() && this.MaxPinLength() <= 64U;

      public override string ToString()
      {
        StringBuilder builder = new StringBuilder();
        builder.Append(StringTable.GetText564());
        builder.Append(StringTable.GetText444());
        // AppendFields returns true, so a space precedes the closing brace; the derived PIN checks
        // are printed along with the stored fields.
        if (this.AppendFields(builder))
          builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
      }

      protected virtual bool AppendFields(StringBuilder builder)
      {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(StringTable.GetText565());
        builder.Append(this.IsAvailable().ToString());
        builder.Append(StringTable.GetText566());
        builder.Append(this.SerialNumber());
        builder.Append(StringTable.GetText567());
        builder.Append(this.UsedMemory().ToString());
        builder.Append(StringTable.GetText568());
        builder.Append(this.Flags().ToString());
        builder.Append(StringTable.GetText569());
        builder.Append(this.MinPinLength().ToString());
        builder.Append(StringTable.GetText570());
        builder.Append(this.MaxPinLength().ToString());
        builder.Append(StringTable.GetText571());
        builder.Append(this.IsUserPinLocked().ToString());
        builder.Append(StringTable.GetText572());
        builder.Append(this.IsUserPinFinalTry().ToString());
        builder.Append(StringTable.GetText573());
        builder.Append(this.IsUserPinCountLow().ToString());
        builder.Append(StringTable.GetText574());
        builder.Append(this.IsPinLengthRangeValid().ToString());
        return true;
      }

      public static bool operator !=(TokenLibrary.TokenInfo left, TokenLibrary.TokenInfo right) => !(left == right);

      public static bool operator ==(TokenLibrary.TokenInfo left, TokenLibrary.TokenInfo right)
      {
        return (object) left == (object) right || (object) left != null && left.Equals(right);
      }

      public override int GetHashCode()
      {
        return (((((EqualityComparer<System.Type>.Default.GetHashCode(this.EqualityType) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.isAvailable)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.serialNumber)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.usedMemory)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.flags)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.minPinLength)) * -1521134295 + EqualityComparer<uint>.Default.GetHashCode(this.maxPinLength);
      }

      public override bool Equals(object obj)
      {
        return this.Equals(obj as TokenLibrary.TokenInfo);
      }

      public virtual bool Equals(TokenLibrary.TokenInfo other)
      {
        return (object) this == (object) other || (object) other != null && this.EqualityType == other.EqualityType && EqualityComparer<bool>.Default.Equals(this.isAvailable, other.isAvailable) && EqualityComparer<string>.Default.Equals(this.serialNumber, other.serialNumber) && EqualityComparer<uint>.Default.Equals(this.usedMemory, other.usedMemory) && EqualityComparer<uint>.Default.Equals(this.flags, other.flags) && EqualityComparer<uint>.Default.Equals(this.minPinLength, other.minPinLength) && EqualityComparer<uint>.Default.Equals(this.maxPinLength, other.maxPinLength);
      }

      public virtual TokenLibrary.TokenInfo Clone() => new TokenLibrary.TokenInfo(this);

      protected TokenInfo(TokenLibrary.TokenInfo original)
      {
        this.isAvailable = original.isAvailable;
        this.serialNumber = original.serialNumber;
        this.usedMemory = original.usedMemory;
        this.flags = original.flags;
        this.minPinLength = original.minPinLength;
        this.maxPinLength = original.maxPinLength;
      }

      public void Deconstruct(out bool isAvailable, out string serialNumber, out uint usedMemory, out uint flags, out uint minPinLength, out uint maxPinLength)
      {
        isAvailable = this.IsAvailable();
        serialNumber = this.SerialNumber();
        usedMemory = this.UsedMemory();
        flags = this.Flags();
        minPinLength = this.MinPinLength();
        maxPinLength = this.MaxPinLength();
      }
    }

    /// <summary>
    /// Carries the chosen file path into the resolver callback; LibraryFile is set before the
    /// delegate is registered.
    /// </summary>
    private sealed class LibraryResolver
    {
      public string LibraryFile;

      /// <summary>
      /// Only the name matching the GetText575 text is redirected to LibraryFile. Any other name
      /// returns IntPtr.Zero, which leaves the runtime's default search in place.
      /// NativeLibrary.Load throws if the file cannot be loaded.
      /// </summary>
      internal nint ResolveLibrary(string libraryName, Assembly assembly, DllImportSearchPath? searchPath)
      {
        if (!(libraryName == StringTable.GetText575()))
          return IntPtr.Zero;
        return NativeLibrary.Load(this.LibraryFile);
      }
    }

    public enum TokenStatus
    {
      Stale = 0,
      Current = 1,
      Unknown = 2,
      Invalid = 3,
    }
  }
}
