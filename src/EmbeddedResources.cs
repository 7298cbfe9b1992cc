/*
 * Loads files embedded in this assembly's manifest by matching the end of each resource name
 * against suffixes taken from StringTable. ReadResource is the one reader behind all three public
 * loaders. A missing name or stream becomes an empty byte array, so callers test the length rather
 * than null. The icon is decoded once and kept in a static cache, while the two byte loaders read
 * afresh on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Drawing;
using Localization;

namespace Activation
{
    internal static class EmbeddedResources
    {
        private static readonly Assembly ResourceAssembly = Assembly.GetExecutingAssembly();
        private static Image? _iconCache;

        private static byte[] ReadResource(string suffix)
        {
            // The first manifest name whose ending matches, ignoring case, wins; if several
            // resources share the suffix, only that one is read.
            string? resourceName = ResourceAssembly.GetManifestResourceNames().FirstOrDefault(name => name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            if (resourceName == null)
            {
                return Array.Empty<byte>();
            }

            using Stream? stream = ResourceAssembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                return Array.Empty<byte>();
            }

            using var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }

        public static Image LoadIconImage()
        {
            if (_iconCache != null)
            {
                return _iconCache;
            }

            byte[] iconData = ReadResource(StringTable.GetText361());
            if (iconData.Length == 0)
            {
                // An empty read gives a 1x1 bitmap instead of failing to decode zero bytes. It is
                // cached too, so later calls do not retry the lookup.
                return _iconCache = new Bitmap(1, 1);
            }

            // The MemoryStream is left open because Image.FromStream needs its stream for the life
            // of the image.
            return _iconCache = Image.FromStream(new MemoryStream(iconData));
        }

        public static byte[] LoadBinaryResource()
        {
            return ReadResource(StringTable.GetText362());
        }

        public static byte[] LoadAuxiliaryResource()
        {
            return ReadResource(StringTable.GetText147());
        }
    }
}
