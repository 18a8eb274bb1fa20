/*
 * Phone status indicator names, numbered in order from Call at 0.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public enum IndicatorType
    {
        Call,
        CallSetup,
        Service,
        Signal,
        Roam,
        Battchg,
        Callheld
    };
}
