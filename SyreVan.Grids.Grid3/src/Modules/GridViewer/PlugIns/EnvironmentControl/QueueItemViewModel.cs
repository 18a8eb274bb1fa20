/*
 * Abstract base for entries in the environment control action queue. The name and image are fixed
 * at construction, and an IsTransmitting flag raises a change notification when set.
 */
using SyreVan.ComponentModel;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.EnvironmentControl
{
    public abstract class QueueItemViewModel : ViewModelBase
    {
        #region Members
        bool _isTransmitting;
        #endregion

        #region Constructors

        public QueueItemViewModel(string name, ISymbol image)
        {
            Name = name;
            Image = image;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; private set; }
        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public ISymbol Image { get; private set; }
        public bool IsTransmitting
        {
            get { return _isTransmitting; }
            set
            {
                // The notification is raised on every assignment, even when the value does not
                // change.
                _isTransmitting = value;
                NotifyOfPropertyChange("IsTransmitting");
            }
        }
        #endregion
    }
}
