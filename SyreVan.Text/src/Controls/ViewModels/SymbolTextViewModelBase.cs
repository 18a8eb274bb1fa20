/*
 * Mirrors a model text tree in a tree of view models. Each view model builds children for its
 * model's existing children, then follows the model's Children collection changes, inserting,
 * removing or resetting view models to match. Every level gets the same SymbolTextBlockViewModel
 * owner. Disposing a view model disposes its children, and the collection handler is registered
 * together with its removal action.
 */
using SyreVan.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.ObjectModel;
using System.Collections.ObjectModel;
using SyreVan.Text.Controls.Media.TextEffects;
using System.Collections.Specialized;
using SyreVan.Common;
using SyreVan.Text.Controls;
using SyreVan.Text.ObjectModel.Controller;
using SyreVan.Text.Globalization;
using SyreVan.Text.Packaging;
using SyreVan.Text.TextProcessing;

namespace SyreVan.Text.Controls.ViewModels
{
    public abstract class SymbolTextViewModelBase : ObservableBase
    {
        public TextBase ModelObject { get; private set; }
        public SymbolTextBlockViewModel SymbolTextBlockViewModel { get; set; }

        public string Text
        {
            get { return this.ModelObject.Text; }
        }

        /// <summary>
        /// A null model is allowed and leaves Children empty with no subscription. The subscription
        /// is made between StopListeningToCollectionChanged and StartListeningToCollectionChanged
        /// on the model.
        /// </summary>
        internal SymbolTextViewModelBase(TextBase modelObject, SymbolTextBlockViewModel parent)
        {
            this.Children = new ObservableCollection<SymbolTextViewModelBase>();
            this.SymbolTextBlockViewModel = parent;

            if (modelObject != null)
            {
                this.ModelObject = modelObject;
                foreach (var modelChild in this.ModelObject.Children)
                    InsertModelChild(this.Children.Count, modelChild);

                this.ModelObject.StopListeningToCollectionChanged();
                AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                    e => this.ModelObject.Children.CollectionChanged += e,
                    e => this.ModelObject.Children.CollectionChanged -= e, ModelChildrenChanged);
                this.ModelObject.StartListeningToCollectionChanged();
            }

            AddDisposeAction(() => DisposeItems());
        }

        public ObservableCollection<SymbolTextViewModelBase> Children { get; private set; }

        /// <summary>
        /// Add inserts at the model's index. Remove finds view models by model reference and
        /// disposes them. Reset disposes every child before clearing. Move and Replace throw
        /// NotImplementedException.
        /// </summary>
        private void ModelChildrenChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            switch (args.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (int i = 0; i < args.NewItems.Count; i++)
                    {
                        InsertModelChild(args.NewStartingIndex + i, (TextBase)args.NewItems[i]);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < args.OldItems.Count; i++)
                    {
                        // SingleOrDefault throws if two view models share the same model object.
                        var viewModel = this.Children.SingleOrDefault(c => c.ModelObject == args.OldItems[i]);
                        if (viewModel != null)
                        {
                            this.Children.Remove(viewModel);
                            viewModel.Dispose();
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    DisposeItems();
                    this.Children.Clear();
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        private void InsertModelChild(int index, TextBase child)
        {
            // Model types with no matching view model are skipped, so they get no entry in
            // Children.
            var viewModel = CreateViewModel(child);
            if (viewModel != null)
                this.Children.Insert(index, viewModel);
        }

        private SymbolTextViewModelBase CreateViewModel(TextBase textBase)
        {
            // Maps each of the four model types to its view model with the shared block owner; any
            // other type gives null.
            if (textBase is TextRun)
            {
                return new TextRunViewModel(((TextRun)textBase), this.SymbolTextBlockViewModel);
            }
            else if (textBase is SymbolRun)
            {
                return new SymbolRunViewModel(((SymbolRun)textBase), this.SymbolTextBlockViewModel);
            }
            else if (textBase is Paragraph)
            {
                return new ParagraphViewModel((Paragraph)textBase, this.SymbolTextBlockViewModel);
            }
            else if (textBase is Document)
            {
                return new DocumentViewModel((Document)textBase, this.SymbolTextBlockViewModel);
            }
            return null;
        }

        /// <summary>
        /// This throws unless overridden, so every view model type placed in a selection list must
        /// override it.
        /// </summary>
        public virtual void RemoveSelection()
        {
            throw new NotImplementedException("Cannot remove selection from this type of ViewModel.");
        }

        private void DisposeItems()
        {
            foreach (var disposable in this.Children) 
                disposable.Dispose();
        }
    }
}
