using System;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	/// <summary>
	/// Class describing a parameterised property on command
	/// </summary>
	public class Parameter
	{
		private readonly ParameterDefinition _parameterDefinition;
		private object _value;

		public Parameter(ParameterDefinition parameterDefinition, object value)
		{
			_parameterDefinition = parameterDefinition;
			_value = value;
		}

		/// <summary>
		/// Gets the parameter definition this parameter's value controls
		/// </summary>
		public ParameterDefinition ParameterDefinition
		{
			get { return _parameterDefinition; }
		}

		/// <summary>
		/// Gets or sets the parameter value
		/// </summary>
		public object Value
		{
			get => _value;
			set
			{
				_value = value;
				RaiseValueChanged();
			}
		}

		public event EventHandler ValueChanged;

		private void RaiseValueChanged()
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
