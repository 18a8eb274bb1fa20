/*
 * Describes a grid bundle category. FromXml builds it from the online service's XML, and
 * FromLocalXml builds it from a local definition that can nest child categories and LocalGridSet
 * entries. Both go through the main constructor, which replaces null arrays with empty ones and
 * turns image names into library symbols. GetAllNewUserGridSets and GetAllCategoriesRecursive
 * flatten the Children tree, and LocalGridSet holds a grid set's name, category slugs and new-user
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Common;
using SyreVan.Symbols;
using SyreVan.Translation;
using Color = SyreVan.Common.Color;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsGridBundleCategory:IOnlineGridsEntity
    {
        public string                                           Slug { get; set; }
        public OnlineGridsFile                                  Logo { get; set; }
        public OnlineGridsFile                                  WhiteLogo { get; set; }
        public OnlineGridsKnownCategory                         KnownCategory { get; set; }
        public bool                                             ShowInSearch { get; set; }
        public bool                                             IsSystemCategory { get; set; }
        public string                                           Description { get; set; }
        public CategoryType                                     CategoryType { get; set; }
        public List<String>                                     SymbolLibraries { get; set; }

        /// <summary>
        /// FromXml sets 0 and FromLocalXml reads it from the local definition;
        /// OnlineGridsGridBundle.AssignCategoryOrder later overwrites it from a matching category
        /// or with int.MaxValue.
        /// </summary>
        public int                                              AddGridSetOrder { get; set; }
        public Color                                            Color { get; set; }
        public LocalGridSet[]                                   NewUserGridSets { get; set; }

        /// <summary>
        /// Within this class it is set only by the constructor, and only when an image name is
        /// given.
        /// </summary>
        public ISymbol                                          Image { get; protected set; }
        public string                                           ImageReference { get; set; }
        public ISymbol                                          InvertedImage { get; set; }
        public string                                           InvertedImageReference { get; set; }
        public string                                           FolderName { get; set; }
        public OnlineGridsGridBundleCategory[]                  Children { get; set; }
        public bool                                             CreateExplorerFolder { get; set; }
        public int?                                             GridBundleSortOrder { get; set; }
        
        public string                                           Name { get; set; }

        public int                                              NewUserExplorerOrder { get; set; }

        /// <summary>
        /// Null newUserGridSets and children become empty arrays, so the recursive helpers can
        /// Concat and SelectMany without null checks. Image names get the literal prefix "[GRID3X]"
        /// before becoming a LibrarySymbol, so "star" becomes "[GRID3X]star"; an empty name still
        /// builds a symbol from the bare prefix.
        /// </summary>
        public OnlineGridsGridBundleCategory( string folderName, string slug, string displayName, string description, int addGridSetOrder, string image, string invertedImage, Color color, int newUserExplorerOrder, LocalGridSet[] newUserGridSets = null, OnlineGridsGridBundleCategory[] children = null, bool createExplorerFolder = false )
        {
            Slug = slug;
            Name = displayName;
            Description = description;
            AddGridSetOrder = addGridSetOrder;
            Color = color;
            NewUserExplorerOrder = newUserExplorerOrder;
            FolderName = folderName;
            NewUserGridSets = newUserGridSets ?? new LocalGridSet[0];
            Children = children ?? new OnlineGridsGridBundleCategory[0];
            CreateExplorerFolder = createExplorerFolder;
            if( image != null )
            {
                Image = new LibrarySymbol( "[GRID3X]" + image );
            }
            if( invertedImage != null )
            {
                InvertedImage = new LibrarySymbol( "[GRID3X]" + invertedImage );
            }
        }

        /// <summary>
        /// Leaves every property at its default, so NewUserGridSets and Children stay null until
        /// assigned, and the recursive helpers read them directly.
        /// </summary>
        public OnlineGridsGridBundleCategory( )
        {
        }

        /// <summary>
        /// Slug, Name, ShowInSearch, IsSystemCategory, SymbolLibraries, KnownCategory and
        /// CategoryType must exist, or reading Value throws; the other elements are optional. The
        /// add-grid-set order starts at 0, a missing or non-numeric NewUserExplorerOrder gives 0,
        /// and no folder or images are set.
        /// </summary>
        public static OnlineGridsGridBundleCategory             FromXml( XElement node )
        {
            int.TryParse( node.Element( "NewUserExplorerOrder" )?.Value, out int newUserExplorerOrder );
            var rv = new OnlineGridsGridBundleCategory
                     (
                       folderName: null,
                       slug: node.Element( "Slug" ).Value,
                       displayName: node.Element( "Name" ).Value,
                       description: node.Element( "Description" )?.Value,
                       addGridSetOrder: 0,
                       image: null,
                       invertedImage: null,
                       color: FromHtmlColor( node.Element( "Color" )?.Value ),
                       newUserExplorerOrder: newUserExplorerOrder
                     )
                     {
                       // These run after the constructor; a missing or incomplete logo element
                       // gives null.
                       Logo = OnlineGridsFile.FromXml( node.Element( "Logo" ) ),
                       WhiteLogo = OnlineGridsFile.FromXml( node.Element( "WhiteLogo" ) ),
                       ShowInSearch = Convert.ToBoolean( node.Element( "ShowInSearch" ).Value ),
                       IsSystemCategory = Convert.ToBoolean( node.Element( "IsSystemCategory" ).Value ),
                       SymbolLibraries = new List<string>( node.Element( "SymbolLibraries" ).Elements( ).Select( x => x.Value ) ),
                     };
            
            // Enum.TryParse is case-sensitive here and also accepts numeric text, even a number no
            // member defines; an unknown name leaves the property at its default.
            if( Enum.TryParse<OnlineGridsKnownCategory>( node.Element( "KnownCategory" ).Value, out OnlineGridsKnownCategory knownCategory ) )
            {
                rv.KnownCategory = knownCategory;
            }

            if( Enum.TryParse<CategoryType>( node.Element( "CategoryType" ).Value, out CategoryType categoryType ) )
            {
                rv.CategoryType = categoryType;
            }

            var gridBundleSortOrder = node.Element( "GridBundleSortOrder" )?.Value;
            // A missing or empty value leaves null; non-numeric text throws FormatException from
            // int.Parse.
            if( !string.IsNullOrEmpty( gridBundleSortOrder ) )
            {
                rv.GridBundleSortOrder = int.Parse( gridBundleSortOrder );
            }

            return rv;
        }

        /// <summary>
        /// Passes name and description through StringTranslator.T with the Default Grid Sets
        /// context and the given language. The same language goes to nested LocalGridSet entries
        /// and to each Bundle child, which this method reads recursively. Slug is the only required
        /// element; missing numbers default to 0, and a missing or invalid CreateExplorerFolder
        /// defaults to false.
        /// </summary>
        public static OnlineGridsGridBundleCategory FromLocalXml( XElement node, string language )
        {
            int.TryParse( node.Element( "AddGridSetOrder" )?.Value, out int addGridSetOrder );
            bool.TryParse( node.Element( "CreateExplorerFolder" )?.Value, out bool createExplorerFolder );

            // An empty Image is turned into null below, so no symbol is built from the bare
            // prefix; InvertedImage gets no such step.
            var image = node.Element( "Image" )?.Value;
            int.TryParse( node.Element( "NewUserExplorerOrder" )?.Value, out int newUserExplorerOrder );
            var folderName = node.Element( "FolderName" )?.Value;
            var nameNode = node.Element( "Name" );
            var descriptionNode = node.Element( "Description" );
            // A missing NewUserGridSets element yields null, which the constructor turns into an
            // empty array; only LocalGridSet children are read from it.
            return new OnlineGridsGridBundleCategory
                            (
                              folderName: folderName,
                              slug: node.Element( "Slug" ).Value,
                              displayName: nameNode == null ? null : StringTranslator.T( nameNode.Value, "Default Grid Sets", null, language ),
                              description: descriptionNode == null ? null : StringTranslator.T( descriptionNode.Value, "Default Grid Sets", null, language ),
                              addGridSetOrder: addGridSetOrder,
                              image: string.IsNullOrEmpty( image ) ? null : image,
                              invertedImage: node.Element( "InvertedImage" )?.Value,
                              color: FromHtmlColor( node.Element( "Color" )?.Value ),
                              newUserExplorerOrder: newUserExplorerOrder,
                              newUserGridSets: node.Element( "NewUserGridSets" )?.Elements( "LocalGridSet" ).Select( p => LocalGridSet.FromXml( p, language ) ).ToArray( ),
                              children: node.Elements( "Bundle" ).Select( p => OnlineGridsGridBundleCategory.FromLocalXml( p, language ) ).ToArray( ),
                              createExplorerFolder: createExplorerFolder
                            );
        }

        /// <summary>
        /// Blank text gives white. Other text gets "FF" appended before parsing, so "#336699" is
        /// parsed as "#336699FF". Any exception is logged with the value and also gives white, so a
        /// bad colour does not stop parsing.
        /// </summary>
        static private Color                                FromHtmlColor( string value )
        {
            if( string.IsNullOrWhiteSpace( value ) )
            {
                return Colors.White;
            }

            try
            {
                return Color.FromHtmlColor( value + "FF" );
            }
            catch( Exception ex )
            {
                Logger.Instance.ErrorFormat( "Online grids returned uninterpretable html color {0} - {1}", new object[]
                                                                                                           {
                                                                                                               value,
                                                                                                               ex
                                                                                                           } );
                return Colors.White;
            }
        }

        /// <summary>
        /// Returns the new user grid sets of this category and of all its child categories
        /// </summary>
        /// <returns></returns>
        public IEnumerable<LocalGridSet>                        GetAllNewUserGridSets( )
        {
            // The category's own sets come first, then each child's sets in child order, depth
            // first. The result is lazy and reads the arrays when enumerated, so a category with
            // set A whose children hold B and C yields A, B, C.
            return NewUserGridSets.Concat( Children.SelectMany( c => c.GetAllNewUserGridSets( ) ) );
        }

        public static IEnumerable<OnlineGridsGridBundleCategory> GetAllCategoriesRecursive( IEnumerable<OnlineGridsGridBundleCategory> categories)
        {
            // All given categories come first, then the descendants of each in turn. Roots R1 and
            // R2, where R1 has child X and X has child Y, yield R1, R2, X, Y. The sequence is lazy
            // and enumerates categories twice.
            return categories.Concat( categories.SelectMany( c => GetAllCategoriesRecursive( c.Children ) ) );
        }
    }

    /// <summary>
    /// A grid set read from a local definition, named by Name and linked to categories by the
    /// strings in Categories.
    /// </summary>
    public class LocalGridSet : IOnlineGridsEntity
    {
        public string                                       AlternativeVersionGroup { get; protected set; }
        public string[]                                     Categories { get; set; }
        public OnlineGridsGridBundleCategory                OnlineGridsBundle { get; set; }
        public bool                                         ExcludeFromNewUser { get; set; }

        

        public string                                       Name { get; set; }

        public int                                          NewUserExplorerOrder { get; set; }

        public LocalGridSet( string name, int newUserExplorerOrder, params string[] categories )
        {
            Name = name;
            // The name's file name without directory or extension, so "Basic.gridset" gives
            // "Basic"; a null name gives null.
            AlternativeVersionGroup = System.IO.Path.GetFileNameWithoutExtension( Name );
            Categories = categories;
            NewUserExplorerOrder = newUserExplorerOrder;
        }

        /// <summary>
        /// Name, Categories and ExcludeFromNewUser must exist. Name is translated first, so
        /// AlternativeVersionGroup follows the translated text, and only String children of
        /// Categories are taken, in order.
        /// </summary>
        public static LocalGridSet                          FromXml( XElement node, string language )
        {
            int.TryParse( node.Element( "NewUserExplorerOrder" )?.Value, out int newUserExplorerOrder );
            var rv = new LocalGridSet( StringTranslator.T( node.Element( "Name" ).Value, "Default Grid Sets", null, language ), newUserExplorerOrder,
                                       node.Element( "Categories" )
                                           .Elements( "String" )
                                           .Select( p => p.Value )
                                           .ToArray( ) );
            // Text other than true or false, in any case, gives false rather than throwing.
            bool.TryParse( node.Element( "ExcludeFromNewUser" ).Value, out bool exclude );
            rv.ExcludeFromNewUser = exclude;

            return rv;
        }
    }



    
}
