namespace SyreVan
{
    /// <summary>The state of one product's licence, as a licence source reports it.</summary>
    public class Licence
    {
        public Licence(LicenceStates licenceState, int demoDaysRemaining = 0)
        {
            LicenceState = licenceState;
            DemoDaysRemaining = demoDaysRemaining;
        }

        public LicenceStates LicenceState { get; }

        public int DemoDaysRemaining { get; }

        public LicenceSource LicenceSource { get; set; }

        /// <summary>The key the user activated the licence with, where the source knows it.</summary>
        public string UserKey { get; set; }
    }
}
