/*
 * Slider editor for a double parameter. It carries the slider's minimum, maximum, tick step and
 * display format alongside the bound Value.
 */
using System;
using System.Linq.Expressions;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors
{
    public class DoubleNumberSliderCommandParameterEditorViewModel : CommandParameterEditorViewModel<double>
    {
        public double TickFrequency { get; private set; }
        public double Minimum { get; private set; }
        public double Maximum { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// Defaults are a 0.1 tick step and the format {0:0.0}, which renders 3 as 3.0. The bounds
        /// are stored as given and are not applied to Value.
        /// </summary>
        public DoubleNumberSliderCommandParameterEditorViewModel(Expression<Func<double>> propertyExpression, double minimum, double maximum, double tickFrequency = .1, string text = "{0:0.0}")
            : base(propertyExpression)
        {
            TickFrequency = tickFrequency;
            Minimum = minimum;
            Maximum = maximum;
            Text = text;
        }
    }
}
