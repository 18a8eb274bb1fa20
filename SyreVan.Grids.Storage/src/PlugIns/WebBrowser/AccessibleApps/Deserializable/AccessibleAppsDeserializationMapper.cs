/*
 * Turns a deserialized accessible apps grid set DTO into its model. Map first requires hosts and a
 * JavaScript key, then copies the plain fields and hands the category lists to MapCategories,
 * which maps each category's commands through MapCommands, and the host names to MapHosts, which
 * turns them into URIs. The category sequences are deferred, while each category's command list
 * and the host list are built at once.
 */
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Deserializable
{
    internal static class AccessibleAppsDeserializationMapper
    {
        public static AccessibleAppsGridSet Map(AccessibleAppsGridSetDto dto)
        {
            // Null or empty Hosts is rejected before anything is mapped; the message begins with
            // the grid set id.
            if (dto.Hosts == null || !dto.Hosts.Any())
            {
                throw new ArgumentException(dto.Id + " must include host to map resources to web pages. Ensure you are including a Hosts element in your json file");
            }

            // An empty key fails the same way as a null one.
            if (string.IsNullOrEmpty(dto.JavaScriptKey))
            {
                throw new ArgumentException(dto.Id + " must include a JavaScript key to map command resources to javascript resources. Ensure you are including a JavaScriptKey element in your json file");
            }
            
            return new AccessibleAppsGridSet
            {
                Id = dto.Id,
                BackgroundColor = dto.BackgroundColor,
                Symbol = dto.Symbol,
                GridCommandCategories = MapCategories(dto.GridCommandCategories, dto.Id),
                GridHotSpotCategories = MapCategories(dto.GridHotSpotCategories, dto.Id),
                HostOnlyUris = MapHosts(dto.Hosts),
                JavaScriptKey = dto.JavaScriptKey
            };
        }

        private static IEnumerable<AccessibleAppsCommandCategory> MapCategories(IEnumerable<AccessibleAppsCommandCategoryDto> commandCategoryDtoList, string gridSetId)
        {
            if (commandCategoryDtoList == null)
            {
                // A null category list gives a null property, not an empty sequence.
                return null;
            }

            // Select is deferred, so categories and their commands are rebuilt each time the
            // result is enumerated.
            return commandCategoryDtoList.Select(commandCategoryDto => new AccessibleAppsCommandCategory
            {
                Id = commandCategoryDto.Id,
                CommandList = MapCommands(commandCategoryDto.Commands, gridSetId, commandCategoryDto.Id).ToList()
            });
        }

        private static IEnumerable<AccessibleAppsCommand> MapCommands(IEnumerable<AccessibleAppsCommandDto> commandDtoList, string gridSetId, string categoryId)
        {
            if (commandDtoList == null)
            {
                // A null command list gives null.
                return null;
            }

            // Ids are prefixed with the grid set and category ids, so set a, category b and
            // command c give a/b/c; the command's own id becomes its Description, and a blank
            // symbol falls back to chevron_next.wmf.
            return commandDtoList.Select(commandDto => new AccessibleAppsCommand
            {
                Description = commandDto.Id,
                Symbol = !string.IsNullOrWhiteSpace(commandDto.Symbol) ? new Symbols.LibrarySymbol("[GRID3X]" + commandDto.Symbol) : new Symbols.LibrarySymbol("[GRID3X]chevron_next.wmf"),
                Id = $"{gridSetId}/{categoryId}/{commandDto.Id}",
                Type = commandDto.Type
            });
        }

        private static List<Uri> MapHosts(List<string> hosts)
        {
            // Map has already rejected null or empty hosts; each name becomes the Host of a
            // UriBuilder whose other parts keep their defaults.
            return hosts.Select(host => new UriBuilder
            {
                Host = host
            }).Select(item => item.Uri).ToList();
        }
    }
}
