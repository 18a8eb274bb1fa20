/*
 * Extensions for dimming a colour and for getting or adding one of a user's access methods.
 */
using System;
using System.Linq;
using SyreVan.Grids.Grid3.Files.FileSystem;
using SyreVan.Grids.Grid3.UserSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.Utils
{
	public static class CommonExtensions
	{
		public static Color AdjustBrightness(this Color color, float brightness)
		{
            // Only darkening is possible: each RGB channel is multiplied and truncated, so 255 at
            // 0.5 gives 127.
            if (brightness < 0 || brightness > 1) throw new ArgumentOutOfRangeException("brightness");

			return Color.FromRgb((byte)(color.R * brightness), (byte)(color.G * brightness), (byte)(color.B * brightness));
		}

        public static T GetOrCreate<T>(this UserAccessSettings accessSettings) where T : UserAccessMethod, new()
        {
            // Throws if two methods of type T exist; when there are none, a new T is added to the
            // settings, so reading can change them.
            var user2Method = accessSettings.AccessMethods.OfType<T>().SingleOrDefault();
            if (user2Method == null)
            {
                accessSettings.AccessMethods.Add(user2Method = new T());
            }
            return user2Method;
        }
	}
}
