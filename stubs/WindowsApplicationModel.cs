// Stand-in for the Windows packaged-app host (Windows.ApplicationModel). This process has no
// package identity, so asking for its activation arguments throws, as it does on Windows for an
// unpackaged process.
namespace Windows.ApplicationModel
{
    internal static class AppInstance
    {
        public static Activation.IActivatedEventArgs GetActivatedEventArgs() => throw new InvalidOperationException();
    }
}

namespace Windows.ApplicationModel.Activation
{
    internal enum ActivationKind
    {
        StartupTask = 1020,
    }

    internal interface IActivatedEventArgs
    {
        ActivationKind Kind { get; }
    }
}
