namespace SyreVan.EriskayLib.LEDs;

public enum AnimationDurationType
{
    MinToMax,   // Duration scales from min to max time based on the size of delta (numeric value difference between current and target)
    Absolute    // Animation always approximates the time to finish in equal `duration` value
}

public enum UpdateResult
{
    Complete,
    Continue,
    EndTask
}
