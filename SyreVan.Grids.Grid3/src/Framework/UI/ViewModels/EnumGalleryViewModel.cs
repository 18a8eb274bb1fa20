/*
 * Gallery whose items are the enum values of T accepted by an optional predicate, or all values
 * when it is omitted. Each item's command is an EditActionCommand that can always execute and
 * builds its edit action by calling editAction with that item's value. The single-value
 * constructor wraps the value in a one-element sequence. The constructor taking
 * overrideTranslation names each item with that text, falling back to EnumTranslator when it
 * returns null.
 */
using System;
using System.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public class EnumGalleryViewModel<T> : GalleryViewModel<T> where T : struct
	{
		public EnumGalleryViewModel(
			GridEditingContext editingContext,
			Func<T, EditAction<IGridViewModel>> editAction,
			Func<T> getSelectedValue,
			Func<T, bool> predicate = null
		)
			: this(
				editingContext,
				editAction,
				() => new[] { getSelectedValue() },
				predicate
			)
		{}

		public EnumGalleryViewModel(
			GridEditingContext editingContext,
			Func<T, EditAction<IGridViewModel>> editAction,
			Func<IEnumerable<T>> getSelectedValues,
			Func<T, bool> predicate = null
		)
			: base(
				EnumValueViewModel<T>.GetValuesArray(predicate ?? (_ => true))
					.ConvertAll(v => new GalleryItemViewModel<T>(v.Value, v.Name, new EditActionCommand(editingContext, () => editAction(v.Value), () => true))),
				getSelectedValues
			)
		{ }

		public EnumGalleryViewModel(
			GridEditingContext editingContext,
			Func<T, string> overrideTranslation,
			Func<T, EditAction<IGridViewModel>> editAction,
			Func<IEnumerable<T>> getSelectedValues,
			Func<T, bool> predicate = null
		)
			: base(
				EnumValueViewModel<T>.GetValues(predicate ?? (_ => true))
					.ConvertAll(v => new NameValueViewModel<T>(v, overrideTranslation(v) ?? EnumTranslator.GetTranslation(v)) )
					.ConvertAll(v => new GalleryItemViewModel<T>(v.Value, v.Name, new EditActionCommand(editingContext, () => editAction(v.Value), () => true))),
				getSelectedValues
			)
		{ }
	}
}
