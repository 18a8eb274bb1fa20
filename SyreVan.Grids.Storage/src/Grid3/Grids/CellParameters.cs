/*
 * A parameter dictionary tagged with a live cell Id and built from the parameter definitions that
 * an ICommandDefinitionProvider reports for that Id. FromLiveCellId always returns an instance;
 * when the Id is unknown it logs an error and falls back to an empty dictionary.
 * CreateMigratedDefaultParameters returns null when the Id is unknown or defines no parameters.
 * The two methods pass false and true respectively to CreateInitialValuesDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Services;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class CellParameters : ParameterDictionary
    {
        public string Id { get; set; }

        public CellParameters Clone()
        {
            // Builds a new instance with the same Id from this dictionary's entries.
            return new CellParameters(Id, this);
        }

        private CellParameters(string id, IEnumerable<KeyValuePair<string, Parameter>> initialValues) : base(initialValues)
        {
            Id = id;
        }

        public static CellParameters FromLiveCellId(string liveCellID)
        {
            // The provider is fetched from the global service container on each call.
            var commandDefinitionProvider = ServiceContainer.GlobalInstance.GetService<ICommandDefinitionProvider>();
            ILiveCellInfoDefinition liveCellInfo = commandDefinitionProvider.GetLiveCellInfo(liveCellID);

            if (liveCellInfo == null)
            {
                Logger.Instance.Error("Failed to find live cell info for ID: " + liveCellID);
                // Keeps the requested Id even though no definition was found, so the result still
                // names the live cell it was asked for.
                return new CellParameters(liveCellID, new Dictionary<string, Parameter>());
            }
            else
            {
                var initialValues = ParameterDictionary.CreateInitialValuesDictionary(liveCellInfo.ParameterDefinitions, false);
                return new CellParameters(liveCellID, initialValues);
            }            
        }

        public static CellParameters CreateMigratedDefaultParameters(string liveCellId)
        {
            var commandDefinitionProvider = ServiceContainer.GlobalInstance.GetService<ICommandDefinitionProvider>();
            ILiveCellInfoDefinition liveCellInfo = commandDefinitionProvider.GetLiveCellInfo(liveCellId);
            // Returns null instead of an empty dictionary, so callers must handle a missing
            // result.
            if (liveCellInfo == null || !liveCellInfo.ParameterDefinitions.Any())
            {
                return null;
            }
            var initialValues = ParameterDictionary.CreateInitialValuesDictionary(liveCellInfo.ParameterDefinitions, true);
            return new CellParameters(liveCellId, initialValues);
        }
    }
}
