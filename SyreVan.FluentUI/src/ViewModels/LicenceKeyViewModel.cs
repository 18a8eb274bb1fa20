/*
 * Holds a licence key as three segments. Each segment is cleaned of non-alphanumeric characters
 * when set, then announced with a property change and a KeyChanged event. Key joins the segments.
 */
using System;
using System.Text.RegularExpressions;
using SyreVan.ComponentModel;

namespace SyreVan.FluentUI.ViewModels
{
    public class LicenceKeyViewModel : ViewModelBase
    {
        private string _key1;
        private string _key2;
        private string _key3;

        /// <summary>
        /// Removes every run of characters outside A-Z, a-z and 0-9 and keeps the case, so "ab-12
        /// cd" becomes "ab12cd". The licence key text box also uses it on pasted text.
        /// </summary>
        public static string StripInvalidCharacters(string value)
        {
            return Regex.Replace(value, @"[^A-Za-z0-9]+", String.Empty);
        }

        public event EventHandler KeyChanged;

        private bool _isVisible = true;
        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                NotifyOfPropertyChange("IsVisible");
            }
        }

        public string Key1
        {
            get { return _key1; }
            set
            {
                _key1 = StripInvalidCharacters(value);
                NotifyOfPropertyChange("Key1");
                OnKeyChanged();
            }
        }

        public string Key2
        {
            get { return _key2; }
            set
            {
                _key2 = StripInvalidCharacters(value);
                NotifyOfPropertyChange("Key2");
                OnKeyChanged();
            }
        }

        public string Key3
        {
            get { return _key3; }
            set
            {
                _key3 = StripInvalidCharacters(value);
                NotifyOfPropertyChange("Key3");
                OnKeyChanged();
            }
        }

        public string Key
        {
            // Unset segments count as empty, so with only Key1 set to ABCDE the key is ABCDE. Key
            // raises no change notification of its own; listeners rely on KeyChanged.
            get { return (_key1 ?? string.Empty) + (_key2 ?? string.Empty) + (_key3 ?? string.Empty); }
        }

        private void OnKeyChanged()
        {
            KeyChanged?.Invoke(this,EventArgs.Empty);
        }
    }
}
