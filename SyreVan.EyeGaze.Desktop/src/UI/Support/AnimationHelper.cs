using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SyreVan.UI
{
    /// <summary>The program's animations: one double property of an element run from one value to another.</summary>
    public static class AnimationHelper
    {
        public static readonly TimeSpan DefaultAnimationTime = TimeSpan.FromMilliseconds(300);

        public static readonly IEasingFunction PowerEasy = new PowerEase { EasingMode = EasingMode.EaseInOut, Power = 2 };

        public static void Animate(IAnimatable target, DependencyProperty property, double from, double to, TimeSpan duration,
            Action completed = null, IEasingFunction easing = null)
        {
            var animation = new DoubleAnimation(from, to, new Duration(duration)) { EasingFunction = easing, FillBehavior = FillBehavior.HoldEnd };
            if (completed != null)
            {
                animation.Completed += (s, e) => completed();
            }
            target.BeginAnimation(property, animation);
        }

        /// <summary>The colour a part of the way (0 to 1) from one colour to another.</summary>
        public static Color ColourInterpolation(Color from, Color to, double amount)
        {
            amount = Math.Max(0, Math.Min(1, amount));
            byte Mix(byte a, byte b) => (byte)Math.Round(a + (b - a) * amount);
            return Color.FromArgb(Mix(from.A, to.A), Mix(from.R, to.R), Mix(from.G, to.G), Mix(from.B, to.B));
        }
    }
}
