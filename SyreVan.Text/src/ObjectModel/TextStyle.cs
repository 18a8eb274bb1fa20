/*
 * Holds the three optional style values of a run: decoration, weight and font style. Each setter
 * raises PropertyChanged only on a real change, with the property name as the event name. CopyTo
 * and the string-keyed overload use these same names. Equality, hashing and the operators all go
 * through ToString, so two styles are equal exactly when the same properties are set to the same
 * values. Merge builds the style that a mixed selection shares.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Text.ObjectModel
{
    public class TextStyle : INotifyPropertyChanged
    {
        private TextDecoration? _textDecoration;
        private FontWeight? _fontWeight;
        private FontStyle? _fontStyle;
        public event PropertyChangedEventHandler PropertyChanged;

        public TextDecoration? TextDecoration
        {
            get { return _textDecoration; }
            set
            {
                // Assigning an equal value raises no event, so copying a style onto an identical
                // one triggers no notifications.
                if (_textDecoration != value)
                {
                    _textDecoration = value;
                    OnPropertyChanged("TextDecoration");
                }
            }
        }

        public FontWeight? FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if (_fontWeight != value)
                {
                    _fontWeight = value;
                    OnPropertyChanged("FontWeight");
                }
            }
        }

        public FontStyle? FontStyle
        {
            get { return _fontStyle; }
            set
            {
                if (_fontStyle != value)
                {
                    _fontStyle = value;
                    OnPropertyChanged("FontStyle");
                }
            }
        }

        public void CopyTo(TextStyle target)
        {
            if (target == null)
            {
                throw new ArgumentNullException();
            }

            target.TextDecoration = this.TextDecoration;
            target.FontWeight = this.FontWeight;
            target.FontStyle = this.FontStyle;
        }

        /// <summary>
        /// A property is kept only when every style agrees on it, and otherwise it stays null.
        /// Example: {weight w, style s} and {weight w, no style} merge to weight w with no style. A
        /// null or empty input gives a style with nothing set.
        /// </summary>
        public static TextStyle Merge(IEnumerable<TextStyle> styles) {
            var result = new TextStyle();
            if (styles != null && styles.Any()) {
                if (styles.All(ts => ts.TextDecoration == styles.First().TextDecoration)) {
                    result.TextDecoration = styles.First().TextDecoration;
                }
                if (styles.All(ts => ts.FontWeight == styles.First().FontWeight)) {
                    result.FontWeight = styles.First().FontWeight;
                }
                if (styles.All(ts => ts.FontStyle == styles.First().FontStyle)) {
                    result.FontStyle = styles.First().FontStyle;
                }
            }
            return result;
        }

        public void CopyTo(TextStyle target, string propertyName)
        {
            if (target == null)
            {
                throw new ArgumentNullException();
            }
            // The names match the ones passed to OnPropertyChanged, so a PropertyChanged handler
            // can pass e.PropertyName straight through. Any other name throws.
            if (propertyName == "TextDecoration")
            {
                target.TextDecoration = this.TextDecoration;
            }
            else if (propertyName == "FontWeight")
            {
                target.FontWeight = this.FontWeight;
            }
            else if (propertyName == "FontStyle")
            {
                target.FontStyle = this.FontStyle;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static bool Equals(TextStyle textStyle1, TextStyle textStyle2)
        {
            // The casts to object avoid the overloaded == operator, which calls back into this
            // method and would recurse without end.
            if ((object)textStyle1 == null && (object)textStyle2 == null)
            {
                return true;
            }
            if ((object)textStyle1 == null && (object)textStyle2 != null)
            {
                return false;
            }
            if ((object)textStyle2 == null && (object)textStyle1 != null)
            {
                return false;
            }
            // The string forms list only the values that are set, in a fixed order, so equal
            // strings mean equal values.
            return textStyle1.ToString() == textStyle2.ToString();
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is TextStyle))
            {
                return false;
            }
            return Equals(this, obj as TextStyle);
        }

        public bool Equals(TextStyle textStyle)
        {
            return Equals(this, textStyle);
        }

        public override int GetHashCode()
        {
            // The hash is built from the same string as equality, so equal styles always hash
            // alike.
            return ToString().GetHashCode();
        }

        public static bool operator ==(TextStyle textStyle1, TextStyle textStyle2)
        {
            return Equals(textStyle1, textStyle2);
        }

        public static bool operator !=(TextStyle textStyle1, TextStyle textStyle2)
        {
            return !Equals(textStyle1, textStyle2);
        }

        /// <summary>
        /// Example: with only FontWeight set to w, the result is "TextStyle: FontWeight: w". With
        /// nothing set, it is the fixed "(no style set)" form.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            if (this.TextDecoration != null)
            {
                parts.Add("TextDecoration: " + this.TextDecoration);
            }
            if (this.FontWeight != null)
            {
                parts.Add("FontWeight: " + this.FontWeight);
            }
            if (this.FontStyle != null)
            {
                parts.Add("FontStyle: " + this.FontStyle);
            }
            if (!parts.Any())
            {
                return "TextStyle: (no style set)";
            }
            return "TextStyle: " + String.Join(", ", parts);
        }

        protected virtual void OnPropertyChanged(string propertyName) {
            var ev = PropertyChanged;
            if (ev != null) {
                var e = new PropertyChangedEventArgs(propertyName);
                ev(this, e);
            }
        }
    }
}
