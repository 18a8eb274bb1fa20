/*
 * A command string paired with a check of whether it may run now.
 */
namespace SyreVan.GridPhone.HandsFree
{
    /// <summary>
    /// Helper for ProcedureAction Constructors, for default timeout and success pattern
    /// </summary>
    public interface IProcedureAction
    {
        string Command { get; }
        bool CanExecute();
    }
}
