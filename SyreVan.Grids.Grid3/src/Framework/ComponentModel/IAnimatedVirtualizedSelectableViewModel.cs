namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System;

	/// <summary>
	/// Defines an animated selection view-model with functions that allow the animation to move between items.
	/// </summary>
	public interface IAnimatedVirtualizedSelectableViewModel
	{
		Action? NextItem { get; set; }

		Action? PreviousItem { get; set; }
	}
}
