namespace SyreVan.Grids.Storage.XmlSerialization
{
    /// <summary>
    /// Collection of shared constants
    /// </summary>
    public static class XmlSerializationConstants
    {
        /// <summary>
        /// The XML-NAMESPACE-REFERENCE for prefix "xmlns"
        /// </summary>
        public const string XmlnsPrefix = "xmlns";

        /// <summary>
        /// The XML-NAMESPACE-REFERENCE for prefix "xsi"
        /// </summary>
        public const string XsiPrefix = "xsi";

        /// <summary>
        /// The XML-NAMESPACE
        /// </summary>
        public const string SchemaUri = "http://www.w3.org/2001/XMLSchema-instance";

        /// <summary>
        /// The true value for booleans
        /// </summary>
        public const string True = "true";

        /// <summary>
        /// The nil value to indicate a null reference
        /// </summary>
        public const string Nil = "nil";
    }
}
