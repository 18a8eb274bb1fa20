/*
 * Defers an event while any token from GetToken is undisposed. RequestFireEvent only records that
 * the event is wanted; when the last outstanding token is disposed, SuppressionEnded is raised
 * once if a request was recorded. Tokens can nest: with two tokens open, disposing the first
 * raises nothing and disposing the second raises the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.ObjectModel.Controller.EventSuppression
{
    internal class EventSuppressor
    {
        #region Fields

        private readonly List<EventSuppressToken> _tokens = new List<EventSuppressToken>();
        private bool _supressedEventFired;

        public EventHandler SuppressionEnded;

        #endregion

        #region Properties

        public void RequestFireEvent()
        {
            if (!_tokens.Any())
                throw new InvalidOperationException("RequestFireEvent must only be called if events are suppressed.");

            _supressedEventFired = true;
        }

        public bool IsSuppressed
        {
            get { return _tokens.Any(); }
        }

        public IDisposable GetToken()
        {
            var token = new EventSuppressToken();
            token.Disposing += new EventHandler(suppressor_Disposing);
            _tokens.Add(token);
            return token;
        }

        private void suppressor_Disposing(object sender, EventArgs e)
        {
            var token = sender as EventSuppressToken;
            token.Disposing -= new EventHandler(suppressor_Disposing);
            _tokens.Remove(token);
            if (_tokens.Count == 0)
            {
                OnSupressionEnded();
            }
        }

        #endregion

        #region Methods

        private void OnSupressionEnded()
        {
            if (_supressedEventFired)
            {
                var h = SuppressionEnded;
                if (h != null)
                {
                    h(this, EventArgs.Empty);
                }
            }
            // Reset even when nothing fired, so the next suppression scope starts without a
            // pending request.
            _supressedEventFired = false;
        }

        #endregion
    }
}
