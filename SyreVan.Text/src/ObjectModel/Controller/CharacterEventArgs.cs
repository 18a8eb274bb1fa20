/*
 * Carries one character event: the character, the kind of event, and an optional replacement text,
 * all settable only inside this assembly.
 */
namespace SyreVan.Text.ObjectModel.Controller
{
    public class CharacterEventArgs : System.EventArgs
    {
        public char Character { get; internal set; }
        public CharacterEventType EventType { get; internal set; }
        public string TextReplacement { get; internal set; }
    }
}
