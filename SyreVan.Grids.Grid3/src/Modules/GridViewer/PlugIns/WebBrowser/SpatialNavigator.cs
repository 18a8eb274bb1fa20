using SyreVan.Common;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AutoContentCells;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
    public static class SpatialNavigator
    {
        private struct RelativePosition
        {
            public bool IsCorrectDirection;
            public float Priority;
            public float AngleBetweenCentres;
        }

        public static T GetNextItem<T>(IEnumerable<T> items, T activeItem, ScreenDirection direction) where T : class, ISpatiallyNavigable 
        {
            Int32Rect activeRect;
            if (activeItem == null)
            {
                activeRect = new Int32Rect(-100, -100, 0, 0);
                direction = ScreenDirection.Right;
            }
            else
            {
                activeRect = TransformCoordinates(activeItem.Bounds, direction);
            }
            

            var hotSpot = items
                .Where(h => h != activeItem)
                .Select(h => new { HotSpot = h, Rect = TransformCoordinates(h.Bounds, direction) })
                .Select(h => new { h.HotSpot, h.Rect, RelativePosition = GetRelativePosition(activeRect, h.Rect, direction, activeItem == null) })
                .Where(h => h.RelativePosition.IsCorrectDirection)
                .OrderBy(h => h.RelativePosition.Priority)
                .ThenBy(h => h.RelativePosition.AngleBetweenCentres)
                .FirstOrDefault();

            if (hotSpot != null)
            {
                return hotSpot.HotSpot;
            }

            return activeItem;
        }

        private static RelativePosition GetRelativePosition(Int32Rect activeRect, Int32Rect targetRect, ScreenDirection direction, bool isInitialRequest)
        {
            // Search for spatially optimal target.
            // 1. determine which targets lie "substantially" in the direction of motion,
            //    where "substantially" means "a generous angular quadrant", up to maybe 45 degrees off the direct line
            // 2. if any targets exist, go to the closest

            var activeCenter = activeRect.GetCenter();
            var targetCenter = targetRect.GetCenter();

            // The maximum angle that is considered to be directly left (Radians)
            float thresholdAngle = 0.7853982f;
            if (direction == ScreenDirection.Left || direction == ScreenDirection.Down)
            {
                thresholdAngle *= 1.6f;
            }
            else
            {
                thresholdAngle /= 1.6f;
            }

            int x = targetCenter.X - activeCenter.X;
            int i = (new[] {
                Math.Abs(x),
                Math.Abs(activeRect.Left - targetRect.Left),
                Math.Abs(activeRect.Right - targetRect.Right),
            }).Min();
            int y = Math.Abs(targetCenter.Y - activeCenter.Y);
            int j = new[] {
                Math.Abs(y),
                Math.Abs(activeRect.Top - targetRect.Top),
                Math.Abs(activeRect.Bottom - targetRect.Bottom),
            }.Min();
            float angle = Convert.ToSingle(Math.Atan2(j, i));
            // We treat headings to the left differently, because it is actually quicker
            // and more efficient to be travelling left to right on the y axis.
            // Given we have a total of tanAngle which is between 0 and threshold, map 
            // the angle between 1 and 0 based on how far off axis it is. 
            float leftMap = Math.Max(1 - angle / thresholdAngle, 0);

            float weighting = leftMap * leftMap;
            float relativeAngle = Convert.ToSingle(Math.Atan2(y, x));
            var dist = Convert.ToSingle(Math.Sqrt((i * i) + (j * j)));
            var relativePosition = new RelativePosition
            {
                // When tabbing from something to the left, the first item choosen should be to the right
                // of the parent (but not directly below it).
                IsCorrectDirection = targetRect.Left > activeRect.Left && (isInitialRequest || angle < thresholdAngle),
                Priority = ApplyDirectionWeighting(dist, weighting),
                AngleBetweenCentres = relativeAngle
            };
            return relativePosition;
        }

        private static float ApplyDirectionWeighting(float distance, float weighting)
        {
            float visitedButtonInfluence = distance * 2f; // Should be more than whatever is near.
            float unvisitedButtonInfluence = distance;
            return visitedButtonInfluence + (unvisitedButtonInfluence - visitedButtonInfluence) * weighting;
        }

        private static Int32Rect TransformCoordinates(Int32Rect rect, ScreenDirection direction)
        {
            switch (direction)
            {
                case ScreenDirection.Left:
                    return new Int32Rect(
                        -rect.Right,
                        rect.Y,
                        rect.Width,
                        rect.Height
                    );
                case ScreenDirection.Right:
                    return rect;
                case ScreenDirection.Down:
                    return new Int32Rect(
                        rect.Y,
                        -rect.Right,
                        rect.Height,
                        rect.Width
                    );
                case ScreenDirection.Up:
                    return new Int32Rect(
                        -rect.Bottom,
                        rect.X,
                        rect.Height,
                        rect.Width
                    );
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
