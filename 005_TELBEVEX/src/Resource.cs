using System.Drawing;

namespace TELBEVEX
{
    /// <summary>
    /// The library's images. The art is missing: every image is the same blank placeholder embedded in
    /// the assembly, and each read gives a new copy.
    /// </summary>
    internal static class Resource
    {
        private static Image Load()
        {
            using (var stream = typeof(Resource).Assembly.GetManifestResourceStream("TELBEVEX.Resources.Blank.png"))
            {
                // Copies into a new Bitmap because an image read from a stream needs that stream
                // kept open, and the stream is disposed here. A wrong resource name gives a null
                // stream, so this line throws.
                return new Bitmap(Image.FromStream(stream));
            }
        }

        /// <summary>
        /// Every getter loads a fresh Bitmap, which the caller owns and should dispose.
        /// </summary>
        internal static Image Close { get { return Load(); } }
        internal static Image Close_Hot { get { return Load(); } }
        internal static Image Close_Pressed { get { return Load(); } }
        internal static Image Close_Diabled { get { return Load(); } }
        internal static Image Max { get { return Load(); } }
        internal static Image Max_Hot { get { return Load(); } }
        internal static Image Max_Pressed { get { return Load(); } }
        internal static Image Max_Disabled { get { return Load(); } }
        internal static Image Maxing { get { return Load(); } }
        internal static Image Maxing_Hot { get { return Load(); } }
        internal static Image Maxing_Pressed { get { return Load(); } }
        internal static Image Maxing_Disabled { get { return Load(); } }
        internal static Image Mini { get { return Load(); } }
        internal static Image Mini_Hot { get { return Load(); } }
        internal static Image Mini_Pressed { get { return Load(); } }
        internal static Image Mini_Disabled { get { return Load(); } }
        internal static Image BackgroundImg { get { return Load(); } }
    }
}
