/*
 * Error codes with explicit gaps: values run 0, 1, 3 to 5, 10 to 14, 16 to 18, 20, 21, 23 to 27
 * and 30 to 32. Casting any other number gives a value with no name.
 */
namespace SyreVan.GridPhone.HandsFree
{
    public enum HandsFreeError
    {
        AGFailure,
        NoConnectionToPhone,
        OperationNotAllowed = 3,
        OperationNotSupported,
        PHSimPinRequired,
        SimNotInserted = 10,
        SimPinRequired,
        SimPukRequired,
        SimFailure,
        SimBusy,
        IncorrectPassword = 16,
        SimPin2Required,
        SimPuk2Required,
        MemoryFull = 20,
        InvalidIndex,
        MemoryFailure = 23,
        TextStringTooLong,
        InvalidCharactersInTextString,
        DialStringTooLong,
        InvalidCharactersInDialString,
        NoNetworkService = 30,
        NetworkTimeout,
        NetworkNotAllowedEmergencyCallsOnly,
    }
}
