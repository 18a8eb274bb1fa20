namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    /// <summary>
    /// A converter that disables commands that are obsolete or otherwise unsupported in Grid 3.
    /// </summary>
    public partial class ObsoleteG2CommandConverter : SingleCommandConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ObsoleteG2CommandConverter"/> class.
        /// </summary>
        /// <param name="g2CommandId">The identifier of the G2 command.</param>
        public ObsoleteG2CommandConverter(string g2CommandId) : base(g2CommandId, null, false)
        {
        }
    }
}
