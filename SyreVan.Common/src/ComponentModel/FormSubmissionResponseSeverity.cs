/*
 * Info shares Information's value, so the two compare equal.
 */
namespace SyreVan.ComponentModel
{
    public enum FormSubmissionResponseSeverity
    {
        Success,
        Information,
        Error,
        Warning,
        Info = Information,
    }
}
