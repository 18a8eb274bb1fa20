/*
 * Slider editor for a TimeSpan parameter. It stores a minimum, a maximum and a display format
 * beside the bound Value.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class TimeSliderCommandParameterEditorViewModel : CommandParameterEditorViewModel<TimeSpan>
    {
        public TimeSpan Minimum { get; private set; }
        public TimeSpan Maximum { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// The bounds are kept as given and are not enforced on Value in this class.
        /// </summary>
        public TimeSliderCommandParameterEditorViewModel(Expression<Func<TimeSpan>> propertyExpression, TimeSpan minimum, TimeSpan maximum, string text = "{0:0.0}")
            : base(propertyExpression)
        {
            Minimum = minimum;
            Maximum = maximum;
            Text = text;
        }
    }
}
