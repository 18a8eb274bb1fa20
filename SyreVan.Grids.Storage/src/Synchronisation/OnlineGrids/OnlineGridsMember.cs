/*
 * Carries an online account's profile, credentials, Dropbox tokens and the list of members it may
 * edit, and converts it to and from XML. FromXml reads a Member-style element and recurses into
 * nested RemoteEditees entries. ToXml writes the scalar fields under the same element names and
 * returns them as a string. The private ToXmlTimeStamp helper and SerializationHelper keep the
 * nullable timestamps symmetrical, so an unset time survives a round trip as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Xml.Serialization;

namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public class OnlineGridsMember
    {
        public string Username;
        public string Password;
        public string Locale;
        public string DisplayName;
        public string AboutMe;
        public string WebsiteUrl;
        public string ApiLocale;
        public byte[] Photo;

        public string DropboxToken;
        public string DropboxSecret;
        public string DropboxOAuth2Token;
        public bool MarketingUpdates;
        public DateTime? DisplayNameTimeStamp;
        public DateTime? DropboxTokenTimeStamp;
        public DateTime? PhotoTimeStamp;

        /// <summary>
        /// Members this account can edit, built recursively by FromXml; an absent RemoteEditees
        /// element yields an empty list, not null.
        /// </summary>
        public List<OnlineGridsMember> RemoteEditees;

        public static OnlineGridsMember FromXml(XElement node)
        {
            // Every element read here must exist, or Value throws NullReferenceException. An empty
            // Photo element decodes to a zero-length array, so a null Photo written by ToXml comes
            // back as byte[0], not null.
            OnlineGridsMember member = new OnlineGridsMember
            {
                Username = node.Element("Username").Value,
                Password = node.Element("Password").Value,
                Locale = node.Element("Locale").Value,
                DisplayName = node.Element("DisplayName").Value,
                AboutMe = node.Element("AboutMe").Value,
                WebsiteUrl = node.Element("WebsiteUrl").Value,
                ApiLocale = node.Element("ApiLocale").Value,
                Photo = Convert.FromBase64String(node.Element("Photo").Value),
                DropboxToken = node.Element("DropboxToken").Value,
                DropboxSecret = node.Element("DropboxSecret").Value,
                DropboxOAuth2Token = node.Element("DropboxOAuth2Token").Value,
                RemoteEditees = node.Element("RemoteEditees") != null ? node.Element("RemoteEditees").Elements().Select(FromXml).ToList() : new List<OnlineGridsMember>()
            };

            // A missing element leaves false; Convert.ToBoolean accepts true or false in any
            // letter case and throws FormatException on any other text.
            if (node.Elements("MarketingUpdates").Any())
            {
                member.MarketingUpdates = Convert.ToBoolean(node.Element("MarketingUpdates").Value);
            }

            // Timestamps are optional, and an empty element means unset. ToXml emits exactly that
            // for a null value, so null round-trips as null.
            if (node.Elements("DisplayNameTimeStamp").Any()
                && !string.IsNullOrEmpty(node.Element("DisplayNameTimeStamp").Value))
            {
                member.DisplayNameTimeStamp =
                    SerializationHelper.FromXmlTimeStamp(node.Element("DisplayNameTimeStamp").Value);
            }

            if (node.Elements("DropboxTokenTimeStamp").Any()
                && !string.IsNullOrEmpty(node.Element("DropboxTokenTimeStamp").Value))
            {
                member.DropboxTokenTimeStamp =
                    SerializationHelper.FromXmlTimeStamp(node.Element("DropboxTokenTimeStamp").Value);
            }

            if (node.Elements("PhotoTimeStamp").Any()
                && !string.IsNullOrEmpty(node.Element("PhotoTimeStamp").Value))
            {
                member.PhotoTimeStamp =
                    SerializationHelper.FromXmlTimeStamp(node.Element("PhotoTimeStamp").Value);
            }

            return member;
        }

        public string ToXml()
        {
            // A null string field becomes an empty element, so it is read back as an empty string
            // rather than null. MarketingUpdates is written as lowercase true or false, which
            // Convert.ToBoolean reads back.
            XElement el = new XElement("Member",
                new XElement("Username", Username),
                new XElement("Password", Password),
                new XElement("Locale", Locale),
                new XElement("DisplayName", DisplayName),
                new XElement("AboutMe", AboutMe),
                new XElement("WebsiteUrl", WebsiteUrl),
                new XElement("ApiLocale", ApiLocale),
                new XElement("Photo", (Photo == null) ? null : Convert.ToBase64String(Photo)),
                new XElement("DropboxToken", DropboxToken),
                new XElement("DropboxSecret", DropboxSecret),
                new XElement("DropboxOAuth2Token", DropboxOAuth2Token),
                new XElement("MarketingUpdates", MarketingUpdates),
                new XElement("DisplayNameTimeStamp", ToXmlTimeStamp(DisplayNameTimeStamp)),
                new XElement("DropboxTokenTimeStamp", ToXmlTimeStamp(DropboxTokenTimeStamp)),
                new XElement("PhotoTimeStamp", ToXmlTimeStamp(PhotoTimeStamp))
            );

            return el.ToString();
        }

        /// <summary>
        /// Returns null for an unset value so that XElement writes an empty element; otherwise
        /// formatting is left to SerializationHelper, which FromXml mirrors with FromXmlTimeStamp.
        /// </summary>
        static string ToXmlTimeStamp(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                return null;
            }

            return SerializationHelper.ToXmlTimeStamp(dateTime.Value);
        }
    }
}
