/*
 * Presents a cell's stored style as effective values, each taken from the cell's own stored field
 * when set and otherwise from the style it is based on. Every attribute has a pair of members: an
 * override flag that is true while the stored field holds a value, and a value property whose
 * getter falls back to BasedOnCellStyle and whose setter writes the stored field, so it creates an
 * override. Turning a flag on copies the inherited value into the model, and turning it off clears
 * the field. The instance sits in the based-on style's derived list under a lock, moves when
 * BasedOnCellStyle changes, and leaves on dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels
{
	public class CellStyleContentViewModel : ViewModelBase, ICellStyle
	{
		private readonly StyleCellContent _model;
		private GridSetStyleViewModel _basedOnCellStyle;
		/// <summary>
		/// Set by the first ForceBackgroundShape call and not cleared here; while set, it wins over
		/// both the stored and the inherited shape.
		/// </summary>
		private CellBackgroundShape? _forceBackgroundShape;

		public StyleCellContent Model => _model;

		public bool IsBackgroundShapeForced => _forceBackgroundShape.HasValue;

		public bool IsBackgroundColorOverride
		{
			get
			{
				return _model.BackColour.HasValue;
			}

			set
			{
				if( value != IsBackgroundColorOverride )
				{
					if( value )
					{
						// Seeds the override with the current inherited colour, so the displayed
						// colour does not change when the flag is turned on.
						_model.BackColour = _basedOnCellStyle.BackgroundColor;
					}
					else
					{
						_model.BackColour = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[ DependsOn( nameof( BasedOnCellStyle ), nameof( IsBackgroundColorOverride ) ) ]
		public virtual Color BackgroundColor
		{
			get
			{
				return _model.BackColour.HasValue ? _model.BackColour.Value : _basedOnCellStyle.BackgroundColor;
			}
			set
			{
				// The comparison is against the nullable field, so the first assignment always
				// stores, even a colour equal to the inherited one, and makes
				// IsBackgroundColorOverride true.
				if( value != _model.BackColour )
				{
					_model.BackColour = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public bool IsTileColorOverride
		{
			get
			{
				return _model.TileColour.HasValue;
			}

			set
			{
				if( value != IsTileColorOverride )
				{
					if( value )
					{
						_model.TileColour = _basedOnCellStyle.TileColor;
					}
					else
					{
						_model.TileColour = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[ DependsOn( nameof( BasedOnCellStyle ), nameof( IsTileColorOverride ) ) ]
		public Color TileColor
		{
			get
			{
				return _model.TileColour.HasValue ? _model.TileColour.Value : _basedOnCellStyle.TileColor;
			}
			set
			{
				if( value != _model.TileColour )
				{
					_model.TileColour = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public bool IsBorderColorOverride
		{
			get
			{
				return _model.BorderColour.HasValue;
			}
			set
			{
				if( value != IsBorderColorOverride )
				{
					if( value )
					{
						_model.BorderColour = _basedOnCellStyle.BorderColor;
					}
					else
					{
						_model.BorderColour = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[ DependsOn( nameof( BasedOnCellStyle ), nameof( IsBorderColorOverride ) ) ]
		public Color BorderColor
		{
			get
			{
				return _model.BorderColour.HasValue ? _model.BorderColour.Value : _basedOnCellStyle.BorderColor;
			}
			set
			{
				if( _model.BorderColour != value )
				{
					_model.BorderColour = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public bool IsCellBackgroundShapeOverride
		{
			get
			{
				return !_forceBackgroundShape.HasValue && _model.BackgroundShape.HasValue;
			}

			set
			{
				// The getter reports false while a shape is forced; the setter then runs even when
				// the flag already matches, so ForceBackgroundShape's call always rewrites the
				// stored shape and raises the change.
				if( IsCellBackgroundShapeOverride != value || _forceBackgroundShape.HasValue )
				{
					if( value )
					{
						_model.BackgroundShape = _basedOnCellStyle.CellBackgroundShape;
					}
					else
					{
						_model.BackgroundShape = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[ DependsOn( nameof( BasedOnCellStyle ), nameof( IsCellBackgroundShapeOverride ) ) ]
		public CellBackgroundShape CellBackgroundShape
		{
			get
			{
				// Precedence is the forced shape, then the stored shape, then the based-on style's
				// shape.
				return _forceBackgroundShape ?? (_model.BackgroundShape == null ? _basedOnCellStyle.CellBackgroundShape : _model.BackgroundShape.Value);
			}
			set
			{
				// Unlike the other value setters this one does not compare first, so each
				// assignment stores the shape and notifies even when unchanged.
				_model.BackgroundShape = value;
				NotifyOfPropertyChange();
			}
		}

		public bool IsFontFamilyOverride
		{
			get
			{
				return _model.FontName != null;
			}

			set
			{
				if( IsFontFamilyOverride != value )
				{
					if( value )
					{
						_model.FontName = _basedOnCellStyle.FontFamily;
					}
					else
					{
						_model.FontName = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[DependsOn( nameof( BasedOnCellStyle ), nameof( IsFontFamilyOverride ) )]
		public string FontFamily
		{
			get
			{
				return _model.FontName == null ? _basedOnCellStyle.FontFamily : _model.FontName;
			}
			set
			{
				if( _model.FontName != value )
				{
					_model.FontName = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public bool IsFontSizeOverride
		{
			get
			{
				return _model.FontSize.HasValue;
			}

			set
			{
				if( IsFontSizeOverride != value )
				{
					if( value )
					{
						_model.FontSize = _basedOnCellStyle.FontSize;
					}
					else
					{
						_model.FontSize = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[DependsOn( nameof( BasedOnCellStyle ), nameof( IsFontSizeOverride ) )]
		public double FontSize
		{
			get
			{
				return _model.FontSize.HasValue ? _model.FontSize.Value : _basedOnCellStyle.FontSize;
			}
			set
			{
				if( _model.FontSize != value )
				{
					_model.FontSize = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public bool IsFontColorOverride
		{
			get
			{
				return _model.FontColour.HasValue;
			}

			set
			{
				if( IsFontColorOverride != value )
				{
					if( value )
					{
						_model.FontColour = _basedOnCellStyle.FontColor;
					}
					else
					{
						_model.FontColour = null;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[DependsOn( nameof( BasedOnCellStyle ), nameof( IsFontColorOverride ) )]
		public Color FontColor
		{
			get
			{
				return _model.FontColour.HasValue ? _model.FontColour.Value : _basedOnCellStyle.FontColor;
			}
			set
			{
				if( _model.FontColour != value )
				{
					_model.FontColour = value;
					NotifyOfPropertyChange();
				}
			}
		}

		public GridSetStyleViewModel BasedOnCellStyle
		{
			get
			{
				return _basedOnCellStyle;
			}

			set
			{
				if( _basedOnCellStyle != value )
				{
					if( value == null )
					{
						throw new ArgumentNullException();
					}

					// The old style's list loses this instance and the new one gains it, each
					// under a lock on that list, and the model's BasedOnStyle key follows the new
					// style so it is stored with the cell.
					if( _basedOnCellStyle != null )
					{
						lock( _basedOnCellStyle._derivedStyles )
						{
							_basedOnCellStyle._derivedStyles.Remove( this );
						}
					}

					_basedOnCellStyle = value;

					if( _basedOnCellStyle != null )
					{
						lock( _basedOnCellStyle._derivedStyles )
						{
							_basedOnCellStyle._derivedStyles.Add( this );
						}

						_model.BasedOnStyle = _basedOnCellStyle.Key;
					}

					NotifyOfPropertyChange();
				}
			}
		}

		[ DependsOn( nameof( IsBackgroundColorOverride ), nameof( IsTileColorOverride ),  nameof( IsBorderColorOverride ),  nameof( IsCellBackgroundShapeOverride ),  nameof( IsFontColorOverride ),  nameof( IsFontFamilyOverride ),  nameof( IsFontSizeOverride ) ) ]
		public bool HasOverrides => IsBackgroundColorOverride || IsTileColorOverride || IsBorderColorOverride || IsCellBackgroundShapeOverride || IsFontColorOverride || IsFontFamilyOverride || IsFontSizeOverride;

		public CellStyleContentViewModel( GridSetStyleViewModelCollection gridSetStyles, string basedOnStyleId )
			: this( gridSetStyles, new StyleCellContent { BasedOnStyle = basedOnStyleId } )
		{
		}

		/// <summary>
		/// If the lookup by the model's key yields null, the last constructor throws.
		/// </summary>
		public CellStyleContentViewModel( GridSetStyleViewModelCollection gridSetStyles, StyleCellContent model )
			: this( gridSetStyles[ model.BasedOnStyle ], model )
		{
		}

		public CellStyleContentViewModel( GridSetStyleViewModel basedOnStyle, StyleCellContent model )
		{
			if( basedOnStyle == null )
			{
				throw new ArgumentNullException();
			}

			_model = model;
			// Assigned through the property so this instance joins the based-on style's derived
			// list and the model's key is synchronised.
			BasedOnCellStyle = basedOnStyle;
		}

		public void ForceBackgroundShape( CellBackgroundShape shape )
		{
			// Only the first forced shape is kept; later calls only repeat the override reset.
			if( !_forceBackgroundShape.HasValue )
			{
				_forceBackgroundShape = shape;
			}

			// HACK: IsCellBackgroundShapeOverride raises IsCellBackgroundShapeOverride and CellBackgroundShape change events so setter must come first
			IsCellBackgroundShapeOverride = false;
		}

		internal void OnBasedOnStylePropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// A change on the based-on style can alter any inherited value, so all properties are
			// raised again rather than only the one that changed.
			NotifyOfAllPropertiesChanged();
		}

		public void CopyPropertiesTo( CellStyleContentViewModel styleToPaste )
		{
			// Each value setter creates an override on the target, and the flag assignments that
			// follow clear the ones the source lacks. Example: if the source inherits its font
			// size, assigning FontSize stores it on the target, and IsFontSizeOverride = false
			// removes it again, so the target inherits from its own based-on style. Reversing the
			// order would leave every attribute stored as an override.
			styleToPaste.BackgroundColor = BackgroundColor;
			styleToPaste.TileColor = TileColor;
			styleToPaste.BorderColor = BorderColor;
			styleToPaste.CellBackgroundShape = CellBackgroundShape;
			styleToPaste.FontColor = FontColor;
			styleToPaste.FontFamily = FontFamily;
			styleToPaste.FontSize = FontSize;

			// set the override flags here after assigning values
			styleToPaste.IsBackgroundColorOverride = IsBackgroundColorOverride;
			styleToPaste.IsBorderColorOverride = IsBorderColorOverride;
			styleToPaste.IsCellBackgroundShapeOverride = IsCellBackgroundShapeOverride;
			styleToPaste.IsFontColorOverride = IsFontColorOverride;
			styleToPaste.IsFontFamilyOverride = IsFontFamilyOverride;
			styleToPaste.IsFontSizeOverride = IsFontSizeOverride;
			styleToPaste.IsTileColorOverride = IsTileColorOverride;
		}

		public void ClearOverrides()
		{
			// Each flag set to false nulls its stored field, so every value falls back to the
			// based-on style; a forced shape still applies.
			IsBackgroundColorOverride = false;
			IsBorderColorOverride = false;
			IsCellBackgroundShapeOverride = false;
			IsFontColorOverride = false;
			IsFontFamilyOverride = false;
			IsFontSizeOverride = false;
			IsTileColorOverride = false;
		}

		protected override void OnDispose()
		{
			// Leaves the based-on style's derived list, so that style no longer holds this
			// instance after disposal.
			if( _basedOnCellStyle != null )
			{
				lock( _basedOnCellStyle._derivedStyles )
				{
					_basedOnCellStyle._derivedStyles.Remove( this );
				}
			}

			base.OnDispose();
		}
	}
}
