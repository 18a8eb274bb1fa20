/*
 * Describes a downloadable grid bundle as listed by the online service. FromXml fills it from one
 * node and parses nested files and categories through OnlineGridsFile and
 * OnlineGridsGridBundleCategory. AssignCategoryOrder later copies order, name and description onto
 * those categories from a full category list. BackgroundColorTyped turns the stored colour text
 * into a Color on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Common;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsGridBundle
    {
        public int                                              Id { get; set; }
        public string                                           DisplayName { get; set; }
        public string                                           AuthorName { get; set; }
        public string                                           AuthorSlug { get; set; }
        public OnlineGridsFile                                  AuthorPhoto { get; set; }
        public string                                           Description { get; set; }
        public string                                           Locale { get; set; }
        public GridBundleFormat                                 Format { get; set; }
        public string                                           BackgroundColor { get; set; }
        public OnlineGridsFile                                  File { get; set; }
        public List<OnlineGridsFile>                            Thumbnails { get; set; }
        public List<OnlineGridsGridBundleCategory>              Categories { get; set; }
        public string                                           AlternativeVersionGroup { get; set; }
        public string                                           SearchKey { get; set; }
        public string                                           TranslatedSearchKey { get; set; }
        public List<string>                                     Licences { get; set; }

        public Color?                                           BackgroundColorTyped
        {
            get
            {
                // Null or empty text yields no colour; any other text goes to Color.FromHtmlColor
                // unchanged, without the "FF" suffix the category parser adds.
                if( string.IsNullOrEmpty( BackgroundColor ) )
                {
                    return null;
                }

                return Color.FromHtmlColor( BackgroundColor );
            }
        }

        /// <summary>
        /// Id, DisplayName, AuthorName, AuthorSlug, Description, Locale, Format, BackgroundColor,
        /// Thumbnails, Categories and Licences must exist, or reading them throws. AuthorPhoto and
        /// File become null when absent or incomplete. A thumbnail child lacking Url or Size stays
        /// in the list as a null entry.
        /// </summary>
        public static OnlineGridsGridBundle                     FromXml( XElement node )
        {
            return new OnlineGridsGridBundle
                   {
                       Id = int.Parse( node.Element( "Id" ).Value ),
                       DisplayName = node.Element( "DisplayName" ).Value,
                       AuthorName = node.Element( "AuthorName" ).Value,
                       AuthorSlug = node.Element( "AuthorSlug" ).Value,
                       AuthorPhoto = OnlineGridsFile.FromXml( node.Element( "AuthorPhoto" ) ),
                       Description = node.Element( "Description" ).Value,
                       Locale = node.Element( "Locale" ).Value,
                       Format = EnumUtility.Parse<GridBundleFormat>( node.Element( "Format" ).Value ),
                       BackgroundColor = node.Element( "BackgroundColor" ).Value,
                       File = OnlineGridsFile.FromXml( node.Element( "File" ) ),
                       Thumbnails = node.Element( "Thumbnails" )
                                        .Elements( )
                                        .Select( OnlineGridsFile.FromXml )
                                        .ToList( ),
                       Categories = node.Element( "Categories" )
                                        .Elements( )
                                        .Select( OnlineGridsGridBundleCategory.FromXml )
                                        .ToList( ),
                       AlternativeVersionGroup = node.Element( "AlternativeVersionGroup" )?.Value,
                       SearchKey = node.Element( "SearchKey" )?.Value,
                       TranslatedSearchKey = node.Element( "TranslatedSearchKey" )?.Value,
                       Licences = node.Element( "Licences" ).Elements( ).Select( x => x.Value ).ToList( )
                   };
        }

        /// <summary>
        /// Each category is matched by slug, ignoring case under the current culture, against the
        /// allCategories entries whose slug is non-empty; SingleOrDefault throws
        /// InvalidOperationException if two entries match. A match copies order, description and
        /// name onto the bundle's own category object. No match sets the order to int.MaxValue; a
        /// null or empty slug on the bundle's category always ends this way.
        /// </summary>
        public void                                             AssignCategoryOrder( IEnumerable<OnlineGridsGridBundleCategory> allCategories )
        {
            // Iterates over a copy of the list; the loop changes the category objects, not the
            // list.
            foreach( var category in Categories.ToList( ) )
            {
                var foundCategory = allCategories.SingleOrDefault( c => !string.IsNullOrEmpty( c.Slug ) && string.Compare( c.Slug, category.Slug, StringComparison.CurrentCultureIgnoreCase ) == 0 );
                if( foundCategory != null )
                {
                    category.AddGridSetOrder = foundCategory.AddGridSetOrder;
                    category.Description = foundCategory.Description;
                    category.Name = foundCategory.Name;
                }
                else
                {
                    category.AddGridSetOrder = int.MaxValue;
                }
            }
        }
    }
}
