/*
 * Abstract base that gives SMS commands the Sms category and the synchronous, single-activation,
 * non-blocking execution type; subclasses can override either.
 */
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Storage.PlugIns.Sms;

public abstract class SmsCommandDefinitionBase : CommandDefinition
{
    public override CommandCategory Category => CommandCategories.Sms;

    public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) =>
        CommandExecutionType.SynchronousSingleActivationNonBlocking;
}
