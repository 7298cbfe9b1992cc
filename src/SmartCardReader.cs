/*
 * Queries the Windows smart card subsystem (WinSCard) for reader names and, for each reader,
 * whether a card is present and its ATR as hex text. It can also start the smart card service when
 * that service is stopped. GetReaderInfos first calls GetReaderNames, which opens and releases its
 * own context. It then opens a second context and polls all readers at once through a ReaderState
 * array. Failures never reach the caller as exceptions: they yield an empty list, or one entry per
 * known reader marked as having no card.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using System.ServiceProcess;
using System.Text;
using Localization;

#nullable disable
namespace Activation
{
  internal static class SmartCardReader
  {
    /// <summary>
    /// SCARD_SCOPE_SYSTEM, passed to SCardEstablishContext.
    /// </summary>
    private const uint ScopeSystem = 2;
    private const int NoTimeout = 0;
    /// <summary>
    /// Passing the unaware state with a zero timeout makes GetStatusChange return at once with each
    /// reader's current state in EventState. There the 0x20 bit (SCARD_STATE_PRESENT) marks an
    /// inserted card.
    /// </summary>
    private const uint StateUnaware = 0;
    private const uint StatePresent = 0x20;

    [DllImport("winscard.dll", EntryPoint = "SCardEstablishContext", CharSet = CharSet.Unicode)]
    private static extern int EstablishContext(
      uint scope,
      IntPtr reserved1,
      IntPtr reserved2,
      out IntPtr context);

    [DllImport("winscard.dll", EntryPoint = "SCardListReaders", CharSet = CharSet.Unicode)]
    private static extern int ListReaders(
      IntPtr context,
      string groups,
      char[] readers,
      ref int length);

    [DllImport("winscard.dll", EntryPoint = "SCardReleaseContext")]
    private static extern int ReleaseContext(IntPtr context);

    [DllImport("winscard.dll", EntryPoint = "SCardGetStatusChangeW", CharSet = CharSet.Unicode)]
    private static extern int GetStatusChange(
      IntPtr context,
      int timeout,
      [In, Out] SmartCardReader.ReaderState[] states,
      int count);

    /// <summary>
    /// Uses two calls: the first ListReaders call with a null buffer only reports the needed length
    /// in characters, and the second fills a buffer of that size. Every failing step returns an
    /// empty list, which callers cannot tell apart from having no readers.
    /// </summary>
    public static List<string> GetReaderNames()
    {
      List<string> readerNames = new List<string>();
      IntPtr context;
      if (SmartCardReader.EstablishContext(SmartCardReader.ScopeSystem, IntPtr.Zero, IntPtr.Zero, out context) != 0)
        return readerNames;
      try
      {
        int length = 0;
        if (SmartCardReader.ListReaders(context, null, null, ref length) != 0 || length <= 0)
          return readerNames;
        char[] buffer = new char[length];
        if (SmartCardReader.ListReaders(context, null, buffer, ref length) != 0)
          return readerNames;
        // The buffer holds a multi-string: names separated by NUL and ended by a double NUL.
        // RemoveEmptyEntries drops the trailing empty pieces, so A\0B\0\0 yields A and B.
        string multiString = new string(buffer, 0, length);
        foreach (string name in multiString.Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries))
          readerNames.Add(name);
      }
      finally
      {
        SmartCardReader.ReleaseContext(context);
      }
      return readerNames;
    }

    /// <summary>
    /// Returns one entry per reader name, in name order. If the second context or the status query
    /// fails, each reader is still listed with cardPresent false and the GetText0 text as ATR, so
    /// callers see every reader even without card state.
    /// </summary>
    public static List<SmartCardReader.ReaderInfo> GetReaderInfos()
    {
      List<SmartCardReader.ReaderInfo> readerList = new List<SmartCardReader.ReaderInfo>();
      List<string> readerNames = SmartCardReader.GetReaderNames();
      if (readerNames.Count == 0)
        return readerList;
      IntPtr context;
      if (SmartCardReader.EstablishContext(SmartCardReader.ScopeSystem, IntPtr.Zero, IntPtr.Zero, out context) != 0)
      {
        foreach (string readerName in readerNames)
          readerList.Add(new SmartCardReader.ReaderInfo(readerName, false, StringTable.GetText0()));
        return readerList;
      }
      // Declared before the try so the finally can free whatever was allocated; slots not yet
      // filled stay IntPtr.Zero and are skipped there.
      IntPtr[] namePointers = new IntPtr[readerNames.Count];
      try
      {
        SmartCardReader.ReaderState[] states = new SmartCardReader.ReaderState[readerNames.Count];
        for (int index = 0; index < readerNames.Count; ++index)
        {
          // ReaderState carries the name as a raw pointer, so each name is copied to unmanaged
          // UTF-16 memory that lives until the finally.
          namePointers[index] = Marshal.StringToHGlobalUni(readerNames[index]);
          SmartCardReader.ReaderState state = new SmartCardReader.ReaderState();
          state.ReaderNamePointer = namePointers[index];
          state.CurrentState = SmartCardReader.StateUnaware;
          state.Atr = new byte[36];
          states[index] = state;
        }
        if (SmartCardReader.GetStatusChange(context, SmartCardReader.NoTimeout, states, states.Length) != 0)
        {
          foreach (string readerName in readerNames)
            readerList.Add(new SmartCardReader.ReaderInfo(readerName, false, StringTable.GetText0()));
          return readerList;
        }
        for (int index = 0; index < states.Length; ++index)
        {
          SmartCardReader.ReaderState state = states[index];
          bool cardPresent = (state.EventState & SmartCardReader.StatePresent) > 0U;
          string atr = StringTable.GetText0();
          if (cardPresent && state.AtrLength > 0U && state.Atr != null)
          {
            // The reported length is capped at the 36-byte buffer before Take. For example, a
            // 19-byte ATR becomes a 38-character hex string through SoapHexBinary.
            int length = (int) Math.Min(state.AtrLength, (uint) state.Atr.Length);
            atr = new SoapHexBinary(state.Atr.Take(length).ToArray()).ToString();
          }
          readerList.Add(new SmartCardReader.ReaderInfo(readerNames[index], cardPresent, atr));
        }
      }
      catch
      {
      }
      finally
      {
        foreach (IntPtr pointer in namePointers)
        {
          if (pointer != IntPtr.Zero)
            Marshal.FreeHGlobal(pointer);
        }
        SmartCardReader.ReleaseContext(context);
      }
      // Reached when an exception was swallowed before any entry was added; the readers are then
      // listed without card state, as in the other failure paths.
      if (readerList.Count == 0)
      {
        foreach (string readerName in readerNames)
          readerList.Add(new SmartCardReader.ReaderInfo(readerName, false, StringTable.GetText0()));
      }
      return readerList;
    }

    /// <summary>
    /// Starts the service only from the Stopped state; any other state, such as Running or
    /// StartPending, returns at once. It waits up to 10 seconds, and a timeout, a missing service
    /// or lacking rights all end in the empty catch, so the caller gets no result.
    /// </summary>
    public static void StartSmartCardService()
    {
      try
      {
        using (ServiceController serviceController = new ServiceController(StringTable.GetText272()))
        {
          if (serviceController.Status != ServiceControllerStatus.Stopped)
            return;
          serviceController.Start();
          serviceController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10.0));
        }
      }
      catch
      {
      }
    }

    public class ReaderInfo : IEquatable<SmartCardReader.ReaderInfo>
    {
      private string name;
      private bool cardPresent;
      private string atr;

      public ReaderInfo(string name, bool cardPresent, string atr)
      {
        this.name = name;
        this.cardPresent = cardPresent;
        this.atr = atr;
      }

      /// <summary>
      /// Part of equality and the hash, so a derived type that overrides it never equals a plain
      /// ReaderInfo with the same three fields.
      /// </summary>
      protected virtual System.Type EqualityType => typeof (SmartCardReader.ReaderInfo);

      public string Name() => this.name;

      public void SetName(string value) => this.name = value;

      public bool CardPresent() => this.cardPresent;

      public void SetCardPresent(bool value) => this.cardPresent = value;

      public string Atr() => this.atr;

      public void SetAtr(string value) => this.atr = value;

      public override string ToString()
      {
        StringBuilder builder = new StringBuilder();
        builder.Append(StringTable.GetText576());
        builder.Append(StringTable.GetText444());
        // AppendFields returns true here, so a space always precedes the closing brace.
        if (this.AppendFields(builder))
          builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
      }

      protected virtual bool AppendFields(StringBuilder builder)
      {
        RuntimeHelpers.EnsureSufficientExecutionStack();
        builder.Append(StringTable.GetText577());
        builder.Append(this.Name());
        builder.Append(StringTable.GetText578());
        builder.Append(this.CardPresent().ToString());
        builder.Append(StringTable.GetText579());
        builder.Append(this.Atr());
        return true;
      }

      public static bool operator !=(SmartCardReader.ReaderInfo left, SmartCardReader.ReaderInfo right) => !(left == right);

      public static bool operator ==(SmartCardReader.ReaderInfo left, SmartCardReader.ReaderInfo right)
      {
        return (object) left == (object) right || (object) left != null && left.Equals(right);
      }

      public override int GetHashCode()
      {
        // Combines type, name, presence and ATR with the multiplier -1521134295; null strings hash
        // through EqualityComparer without throwing.
        return ((EqualityComparer<System.Type>.Default.GetHashCode(this.EqualityType) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.name)) * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(this.cardPresent)) * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.atr);
      }

      public override bool Equals(object obj)
      {
        return this.Equals(obj as SmartCardReader.ReaderInfo);
      }

      public virtual bool Equals(SmartCardReader.ReaderInfo other)
      {
        return (object) this == (object) other || (object) other != null && this.EqualityType == other.EqualityType && EqualityComparer<string>.Default.Equals(this.name, other.name) && EqualityComparer<bool>.Default.Equals(this.cardPresent, other.cardPresent) && EqualityComparer<string>.Default.Equals(this.atr, other.atr);
      }

      public virtual SmartCardReader.ReaderInfo Clone() => new SmartCardReader.ReaderInfo(this);

      protected ReaderInfo(SmartCardReader.ReaderInfo original)
      {
        this.name = original.name;
        this.cardPresent = original.cardPresent;
        this.atr = original.atr;
      }

      public void Deconstruct(out string name, out bool cardPresent, out string atr)
      {
        name = this.Name();
        cardPresent = this.CardPresent();
        atr = this.Atr();
      }
    }

    /// <summary>
    /// Mirrors the native SCARD_READERSTATEW layout field by field: name pointer, user data,
    /// current and event state, ATR length and a fixed 36-byte ATR buffer. Reordering or resizing
    /// these fields breaks marshaling.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    private struct ReaderState
    {
      public IntPtr ReaderNamePointer;
      public IntPtr UserDataPointer;
      public uint CurrentState;
      public uint EventState;
      public uint AtrLength;
      [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
      public byte[] Atr;
    }
  }
}
