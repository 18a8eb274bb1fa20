/*
 * Key sender that wraps the computer-control sender and also tracks the text sent to the current
 * window. SendKeys folds each key string into Text through ModifyText before passing it on.
 * KeyDown and KeyUp clear the text, and so does reading Text after the current window has changed.
 * TextChanged fires only when the stored text actually differs.
 */
using SyreVan.ComponentModel;
using SyreVan.Services;
using SyreVan.Text.ObjectModel.Services;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;

class SnoopingKeySender : DisposableBase, IKeySender
{
    public event EventHandler TextChanged;
    public event EventHandler CapsLockStateChanged
    {
        add => _keySender.CapsLockStateChanged += value;
        remove => _keySender.CapsLockStateChanged -= value;
    }


    public string Text
    {
        get
        {
            // Runs before every read, so text from a previous window is never returned; a read may
            // therefore raise TextChanged.
            CheckCurrentWindow();
            return _text;
        }
        set
        {
            if (_text != value)
            {
                _text = value;
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    private string _text = string.Empty;

    public SnoopingKeySender(IComputerControlImplementation computerControl, IWindowCollection windowCollection)
    {
        _computerControl = computerControl;
        _keySender = computerControl.KeySender;
        _windowCollection = windowCollection;
    }

    public void SendKeys(string keyString, bool batchInput)
    {
        // Reading through Text applies the window check first, so keys sent after a window switch
        // start from an empty string.
        var text = Text;
        _computerControl.ModifyText(ref text, keyString);
        Text = text;
        _keySender.SendKeys(keyString, batchInput);
    }

    public string EscapeString(string text)
    {
        return _keySender.EscapeString(text);
    }

    public void KeyDown(int virtualKeyCode, bool extendedKey = false)
    {
        Text = string.Empty;
        _keySender.KeyDown(virtualKeyCode, extendedKey);
    }

    public void KeyUp(int virtualKeyCode, bool extendedKey = false)
    {
        Text = string.Empty;
        _keySender.KeyUp(virtualKeyCode, extendedKey);
    }

    public bool CapsLockState => _keySender.CapsLockState;

    void CheckCurrentWindow()
    {
        var currentWindow = _windowCollection.CurrentWindow;
        // True when the window went from set to null, or changed to a different non-null window;
        // null to null counts as unchanged.
        if (currentWindow is null && _currentWindow is not null || (currentWindow is not null && !currentWindow.Equals(_currentWindow)))
        {
            _currentWindow = currentWindow;
            Text = string.Empty;
        }
    }

    public void CheckForCapsLockChanged()
    {
        _keySender.CheckForCapsLockChanged();
    }

    readonly IComputerControlImplementation _computerControl;
    readonly IKeySender _keySender;
    readonly IWindowCollection _windowCollection;
    IWindow _currentWindow;
}
