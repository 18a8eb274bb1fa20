/// <summary>
/// Five named integer constants with the values 0, 1, 2 and 3, plus one member set to -1.
/// </summary>
public enum CPRC_SYLVAL
{
    CPRC_UNDEF = 0,
    CPRC_NUC = 1,
    CPRC_ONSET = 2,
    CPRC_CODA = 3,
    CPRC_SYLB = -1
}
