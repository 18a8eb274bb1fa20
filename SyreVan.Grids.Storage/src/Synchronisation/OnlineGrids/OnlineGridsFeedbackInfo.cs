/*
 * Builds the XML text of a feedback message as a Feedback element, with recipient, subject, body
 * and any named logs; LogInfo supplies one Log element per log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsFeedbackInfo
    {
        public string                           To { get; set; }
        public string                           Subject { get; set; }
        public string                           Body { get; set; }

        public IEnumerable<LogInfo>             Logs { get; set; }

        /// <summary>
        /// A named log whose text is written as the Content element.
        /// </summary>
        public class LogInfo
        {
            public string                       Name { get; set; }
            public string                       Content { get; set; }

            internal XElement                   ToXml( )
            {
                return new XElement( "Log",
                                     new XElement( "Name",
                                                   Name ),
                                     new XElement( "Content",
                                                   Content ) );
            }
        }

        public string                           ToXml( )
        {
            // A null Logs gives an empty Logs element instead of throwing.
            var feedback = new XElement( "Feedback",
                                         new XElement( "To",
                                                       To ),
                                         new XElement( "Subject",
                                                       Subject ),
                                         new XElement( "Body",
                                                       Body ),
                                         new XElement( "Logs",
                                                       ( Logs ?? Enumerable.Empty<LogInfo>( ) ).Select( l => l.ToXml( ) ) ) );
            // With CheckCharacters off, characters that are not valid in XML, such as control
            // characters in log text, are written instead of raising ArgumentException. Newlines
            // in text are written as carriage-return line-feed pairs, and no XML declaration is
            // emitted.
            var settings = new XmlWriterSettings
                           {
                               CheckCharacters = false,
                               NewLineChars    = "\r\n",
                               OmitXmlDeclaration = true
                           };

            var sb = new StringBuilder( );

            // Disposing the writer flushes it into sb, so ToString must come after the using
            // block.
            using( var writer = XmlWriter.Create( sb, settings ) )
            {
                feedback.WriteTo( writer );
            }

            return sb.ToString( );
        }
    }
}
