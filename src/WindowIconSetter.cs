/*
 * Puts a custom icon on another process's windows by repeatedly sending WM_SETICON to its visible,
 * unowned top-level windows, which EnumWindows and the WindowFilter callback find. ApplyIconAsync
 * polls for up to 60 rounds and stops early after 6 rounds that reached at least one window. It
 * then keeps the icon handles alive until the process exits.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

#nullable disable
namespace Activation
{
  internal static class WindowIconSetter
  {
    /// <summary>
    /// WM_SETICON: wParam picks the icon slot (ICON_SMALL, ICON_BIG, ICON_SMALL2) and lParam
    /// carries the icon handle.
    /// </summary>
    private const uint WmSetIcon = 0x80;
    private const int IconSmall = 0;
    private const int IconBig = 1;
    private const int IconSmall2 = 2;

    [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
    private static extern nint SendMessage(nint windowHandle, uint message, nint wParam, nint lParam);

    [DllImport("user32.dll", EntryPoint = "EnumWindows")]
    private static extern bool EnumWindows(WindowIconSetter.WindowEnumCallback callback, nint lParam);

    [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
    private static extern uint GetWindowThreadProcessId(nint windowHandle, out uint processId);

    [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
    private static extern bool IsWindowVisible(nint windowHandle);

    [DllImport("user32.dll", EntryPoint = "GetWindow")]
    private static extern nint GetWindow(nint windowHandle, uint command);

    private static List<IntPtr> FindProcessWindows(int processId)
    {
      WindowIconSetter.WindowFilter filter = new WindowIconSetter.WindowFilter();
      filter.processId = processId;
      filter.windowHandles = new List<nint>();
      // EnumWindows runs the callback synchronously on this thread, so the filter and delegate
      // stay referenced for the whole enumeration and windowHandles is complete on return.
      WindowIconSetter.EnumWindows(new WindowIconSetter.WindowEnumCallback(filter.CollectWindow), IntPtr.Zero);
      return filter.windowHandles;
    }

    public static async Task ApplyIconAsync(Process process, byte[] iconData)
    {
      if (process == null || iconData == null || iconData.Length == 0)
        return;
      try
      {
        // Each icon is decoded from a separate stream at its own size. The handles stay valid only
        // inside these using blocks, so the blocks last until the process, whose windows keep
        // using the icons, exits.
        using (Icon smallIcon = new Icon(new MemoryStream(iconData), 16, 16))
        using (Icon largeIcon = new Icon(new MemoryStream(iconData), 48, 48))
        {
          IntPtr smallHandle = smallIcon.Handle;
          IntPtr largeHandle = largeIcon.Handle;
          int appliedCount = 0;
          // With no window ever found, 60 rounds at 250 ms take about 15 seconds. Once windows
          // appear, the loop ends after 6 successful rounds about 400 ms apart, which also reaches
          // windows created after earlier rounds.
          for (int attempt = 0; attempt < 60 && appliedCount < 6; ++attempt)
          {
            try
            {
              // Returning here leaves the using blocks, which disposes both icons.
              if (process.HasExited)
                return;
              List<IntPtr> windows = WindowIconSetter.FindProcessWindows(process.Id);
              if (windows.Count > 0)
              {
                foreach (IntPtr window in windows)
                {
                  WindowIconSetter.SendMessage(window, WmSetIcon, IconSmall, smallHandle);
                  WindowIconSetter.SendMessage(window, WmSetIcon, IconSmall2, smallHandle);
                  WindowIconSetter.SendMessage(window, WmSetIcon, IconBig, largeHandle);
                }
                ++appliedCount;
              }
            }
            catch
            {
            }
            await Task.Delay(appliedCount > 0 ? 400 : 250);
          }
          await Task.Run(process.WaitForExit);
        }
      }
      catch
      {
      }
    }

    private sealed class WindowFilter
    {
      public int processId;
      public List<IntPtr> windowHandles;

      /// <summary>
      /// Always returns true, so EnumWindows continues over every top-level window. A window is
      /// kept only if it is visible, belongs to processId and has no owner, meaning GetWindow with
      /// 4 (GW_OWNER) returns zero.
      /// </summary>
      internal bool CollectWindow(IntPtr windowHandle, IntPtr lParam)
      {
        if (!WindowIconSetter.IsWindowVisible(windowHandle))
          return true;
        uint windowProcessId;
        WindowIconSetter.GetWindowThreadProcessId(windowHandle, out windowProcessId);
        if (windowProcessId == this.processId && WindowIconSetter.GetWindow(windowHandle, 4U) == IntPtr.Zero)
          this.windowHandles.Add(windowHandle);
        return true;
      }
    }

    private delegate bool WindowEnumCallback(IntPtr windowHandle, IntPtr lParam);
  }
}
