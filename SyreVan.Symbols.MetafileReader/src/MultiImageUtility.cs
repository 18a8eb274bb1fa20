using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader
{
    public static class MultiImageUtility
    {
        /// <summary>
        /// Converts a bitmap size into a scalable metafile size.
        /// </summary>
        /// <param name="constraint">Size constraint to preserve the aspect ratio.</param>
        /// <param name="bitmapSize">Bitmaps original size.</param>
        /// <returns>Converted size.</returns>
        public static Size Measure(Size constraint, Size bitmapSize)
        {
            if (bitmapSize.Height != 0 && bitmapSize.Width != 0) // Avoid division by zero
            {
                double aspectRatio = bitmapSize.Width / bitmapSize.Height;
                if (double.IsInfinity(constraint.Width) && !double.IsInfinity(constraint.Height))
                    constraint = new Size(constraint.Height * aspectRatio, constraint.Height);
                else if (double.IsInfinity(constraint.Height) && !double.IsInfinity(constraint.Width))
                    constraint = new Size(constraint.Width, constraint.Width / aspectRatio);

                aspectRatio /= constraint.Width / constraint.Height;
                if (aspectRatio != 0 && !double.IsNaN(aspectRatio))
                {
                    if (aspectRatio > 1)
                        return new Size(constraint.Width, constraint.Height / aspectRatio);
                    else
                        return new Size(constraint.Width * aspectRatio, constraint.Height);
                }
            }

            return Size.Empty;
        }
    }
}
