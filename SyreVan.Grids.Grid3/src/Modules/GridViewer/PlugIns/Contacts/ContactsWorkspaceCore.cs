/*
 * Binds one text box to one field of a contact (phone, email, or name for any other value) and
 * writes edits back through the plug-in's contact manager. Changing Contact or EditingField always
 * saves the current text into the old contact and field first, then swaps the value, raises the
 * change notification and reloads the text box from the new field. SaveContactField does nothing
 * when there is no contact or the text equals the stored value. PlugIn must be set before
 * EditingField is assigned or a save runs with a contact, because both reach it without a null
 * check.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Contacts;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Symbols;
using SyreVan.Text.Controls.ViewModels;
using SyreVan.Text.ObjectModel;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Contacts
{
  public class ContactsWorkspaceCore : SymbolWorkspaceCore
  {
    private ContactField _editingField;

    private ContactViewModel _contact;

    internal ContactsPlugIn PlugIn { get; set; }

    public ContactsWorkspaceCore(TextProcessor textProcessor)
      : base(textProcessor)
    {
    }

    public ContactField EditingField
    {
      get
      {
        return _editingField;
      }
      set
      {
        // Saving before the assignment stores the text under the field being left; doing it
        // afterwards would write the old text into the newly chosen field.
        SaveContactField();
        _editingField = value;
        NotifyOfPropertyChange(nameof(EditingField));
        LoadContactField();
        // Tells the plug-in the insertion point moved, with no sender or arguments, since the text
        // box now holds another field's text.
        PlugIn.OnInsertionPointChanged(null, null);
      }
    }

    [DependsOn("EditingField")]
    public int EditingFieldIndex
    {
      get
      {
        // The index is the enum's underlying integer, so it follows the values declared in
        // ContactField.
        return (int)EditingField;
      }
    }
    public ContactViewModel Contact
    {
      get { return _contact; }
      set
      {
        SaveContactField();
        _contact = value;
        NotifyOfPropertyChange(nameof(Contact));
        LoadContactField();
      }
    }

    public void SaveContactField()
    {
      if (_contact == null) return;
      string currentText = SymbolTextBox.Document.Text;

      // An unchanged field returns early, so no save call reaches the contact manager.
      if (currentText == GetContactField()) return;

      if (_editingField == ContactField.Phone)
      {
        _contact.Phone = currentText;
      }
      else if (_editingField == ContactField.Email)
      {
        _contact.Email = currentText;
      }
      else
      {
        _contact.Name = currentText;
      }

     // Saves just this one contact, wrapped in a one-element array.
     PlugIn.ContactManager.Save(new[] { _contact });
    }

    private string GetContactField()
    {
      if (_editingField == ContactField.Phone)
      {
        return _contact.Phone;
      }
      if (_editingField == ContactField.Email)
      {
        return _contact.Email;
      }
      // Everything other than Phone and Email falls back to Name, matching the else branch in
      // SaveContactField.
      return _contact.Name;
    }
    
    private void LoadContactField()
    {
      SetText(GetContactField());
    }

    internal void SetText(string text)
    {
      // Replaces the whole document instead of editing its text, then raises the text change only
      // when a plug-in is attached.
      SymbolTextBox.Document = DocumentController.CreateDocument(text);
      if (PlugIn != null)
        PlugIn.RaiseTextChanged();
    }

    internal void SetImage(ISymbol image)
    {
      if (_contact == null) return;
      // The image is wrapped in a ContactSymbol and saved at once, apart from the text field save
      // path.
      _contact.Image = new ContactSymbol(image);
      PlugIn.ContactManager.Save(new[] { _contact });
    }

    protected override void OnUserSettingsChanged(object sender, EventArgs e)
    {
      // Any settings change turns symbols and spell-check off again for this text box.
      SymbolTextBox.ShowSymbols = false;
      SymbolTextBox.SpellCheck = false;
    }

    protected override void OnDispose()
    {
      // Pending text is saved on dispose only when a plug-in is attached, because the save goes
      // through PlugIn.ContactManager.
      if (PlugIn != null)
      {
        SaveContactField();
      }
      base.OnDispose();
    }
  }
}
