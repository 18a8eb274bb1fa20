/*
 * Integer slider editor with bounds, singular and plural display formats and an optional infinite
 * setting. It also exposes Value as a double for controls that work in doubles.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class NumberSliderCommandParameterEditorViewModel : CommandParameterEditorViewModel<int>
    {
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }

        public string TextSingular { get; private set; }
        public string TextPlural { get; private set; }

        public bool AllowInfinite { get; private set; }
        public string InfiniteText { get; private set; }

        /// <summary>
        /// The bounds and texts are stored as given. Nothing in this class clamps Value to Minimum
        /// and Maximum.
        /// </summary>
        public NumberSliderCommandParameterEditorViewModel(Expression<Func<int>> propertyExpression, int minimum, int maximum, string textSingular = "{0}", string textPlural = "{0}", bool allowInfinite = false , string infiniteText = "Infinite")
            : base(propertyExpression)
        {
            Minimum = minimum;
            Maximum = maximum;
            TextSingular = textSingular;
            TextPlural = textPlural;
            AllowInfinite = allowInfinite;
            InfiniteText = infiniteText;
        }

        [DependsOn("Value")]
        public double DoubleValue
        {
            get
            {
                return Value;
            }
            set
            {
                // Infinity of either sign is stored as int.MaxValue. Other values are truncated
                // toward zero, so 4.7 becomes 4 and -2.5 becomes -2. int.MaxValue reads back as
                // 2147483647, not as infinity.
                Value = double.IsInfinity(value) ? int.MaxValue : (int)value;
                NotifyOfPropertyChange("DoubleValue");
            }
        }
    }
}
