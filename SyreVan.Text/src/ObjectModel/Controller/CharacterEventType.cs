/*
 * Kinds of character event; Typed is an alias of CharacterInserted.
 */
namespace SyreVan.Text.ObjectModel.Controller
{
    public enum CharacterEventType
    {
        CharacterInserted,
        CharacterDeleted,
        InsertionPointChanged, Typed = CharacterInserted
    }
}
