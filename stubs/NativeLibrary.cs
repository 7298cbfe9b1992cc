// Stand-in for System.Runtime.InteropServices.NativeLibrary and DllImportResolver, which .NET
// Framework 4.8 lacks. Load opens a native library with the system loader (dlopen); the resolver
// is kept per assembly. Mono itself binds DllImport names through Program.exe.config's <dllmap>.
using System.Reflection;

namespace System.Runtime.InteropServices
{
    internal delegate IntPtr DllImportResolver(string libraryName, Assembly assembly, DllImportSearchPath? searchPath);

    internal static class NativeLibrary
    {
        private static readonly Dictionary<Assembly, DllImportResolver> resolvers = new Dictionary<Assembly, DllImportResolver>();

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        public static void SetDllImportResolver(Assembly assembly, DllImportResolver resolver)
        {
            lock (resolvers)
            {
                if (resolvers.ContainsKey(assembly))
                    throw new InvalidOperationException();
                resolvers.Add(assembly, resolver);
            }
        }

        public static IntPtr Load(string libraryPath)
        {
            // RTLD_NOW: every symbol is bound at load, as LoadLibrary does.
            IntPtr handle = dlopen(libraryPath, 2);
            if (handle == IntPtr.Zero)
                throw new DllNotFoundException(libraryPath);
            return handle;
        }
    }
}
