/*
 * Marks types that have an Initialize step separate from construction.
 */
namespace SyreVan.LakeLib.Abstraction;

public interface IRequiresInitialization
{
    void Initialize();
}
