using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer
{
    public class GridViewerState
    {
        [XmlIgnore]
        public List<PlugInStateContainer> PlugInStates { get; set; }

        public GridViewerState()
        {
            this.PlugInStates = new List<PlugInStateContainer>();
        }
    }

    public class PlugInStateContainer
    {
        public string PlugInId { get; set; }
        public GridViewerPlugInState GridViewerPlugInState { get; set; }

        public PlugInStateContainer(string plugInId, GridViewerPlugInState state)
        {
            this.PlugInId = plugInId;
            this.GridViewerPlugInState = state;
        }

        public PlugInStateContainer() { }
    }

    /// <summary>
    /// Base type for serializable GridViewer-specific plugin state - also holds the
    /// known types list, which is needed when serializing a plugin's state.
    /// </summary>
    [KnownType("GetKnownTypes")]
    public abstract class GridViewerPlugInState
    {
        #region Fields (1)

        //Never edit knownTypes in place, always assign a new array (edit a copy and then assign, see RegisterKnownType).
        private static Type[] _knownTypes = new Type[0];

        #endregion Fields

        #region Constructors (1)

        protected GridViewerPlugInState()
        {
        }

        #endregion Constructors

        #region Methods (2)

        // Public Methods (2) 

        public static void RegisterKnownType(Type type)
        {
            if (!_knownTypes.Contains(type))
            {
                _knownTypes = _knownTypes.Concat(new[] { type }).ToArray();
            }
        }

        public static Type[] GetKnownTypes()
        {
            return _knownTypes;
        }

        #endregion Methods
    }
}
