namespace SyreVan
{
    /// <summary>
    /// The states of a licence. The callers name several states in more than one way; those names
    /// are aliases of one member.
    /// </summary>
    public enum LicenceStates
    {
        Unknown = 0,
        UnknownError = Unknown,
        Valid,
        Licenced = Valid,
        Licensed = Valid,
        Full = Valid,
        FullyLicensed = Valid,
        Activated = Valid,
        Invalid,
        Unlicenced = Invalid,
        Unlicensed = Invalid,
        NotLicensed = Invalid,
        NotActivated = Invalid,
        Demo,
        RunningDemo = Demo,
        Trial = Demo,
        DemoExpired,
        Expired = DemoExpired,
        DemoAllButDemo,
        DemoAvailable,
        NeedsTrial,
        FreeTrial,
        SubscriptionValid,
        Subscribed = SubscriptionValid,
        SupportExpired,
        NotRequired,
        NoLicenceRequired = NotRequired,
        Installing,
        TrialTimeExpired,
        UnlockTimeExpired,
        EvaluationTimeExpired,
    }
}
