using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CommandParameterEditors;
using SyreVan.Grids.Storage.Grid3.Common;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor;

public interface ICommandParametersFactoryProvider
{
    void Register(Dictionary<CommandDefinition, Func<CommandViewModel, CommandParametersViewModel>> constructors,
        Dictionary<Type, Func<CommandViewModel, CommandParametersViewModel>> baseConstructors);

    /// <summary>
    /// Factory method that can instantiate a correct class to edit the parameters of a given autocontent command
    /// </summary>
    /// <param name="command">The current command being edited</param>
    /// <param name="autoContentType">The current autocontent target type</param>
    CommandParametersViewModel TryCreateAutoContentCommandParametersViewModel(CommandViewModel command,
        string autoContentType);
}
