/*
 * Turns the Grid 2 "media.openfile" and "playnow" commands, which name a file in parameter 1, into
 * Grid 3 commands that carry that file embedded. The file is loaded through the context's
 * serializer, and nothing is yielded if parameter 1 is absent or the load returns null. For
 * "playnow", the file extension decides between playing a sound and opening a video; a video also
 * gets a jump to a player grid created during conversion. For "media.openfile", the current cell's
 * workspace decides between video, photo and music. The open or play command is always yielded
 * before any jump command.
 */
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.Grids.Storage.Services;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
    public partial class MediaOpenFileConverter : CommandConverter
    {
        public override System.Collections.Generic.IEnumerable<string> G2CommandIds
        {
            get
            {
                yield return "media.openfile";
                yield return "playnow";
            }
        }

        public override System.Collections.Generic.IEnumerable<string> G3CommandIds
        {
            get
            {
                yield return "MusicVideo.OpenVideoFile";
                yield return "Photos.OpenFile";
                yield return "SpeechPlaySound";
            }
        }
    }

    public partial class MediaOpenFileConverter
    {
        protected override System.Collections.Generic.IEnumerable<Grid3.Common.Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
        {
            // fileData is null when parameter 1 is absent or the load returns null, so a missing
            // file reference converts to no commands.
            Storage.Common.FileData fileData = g2Command.Parameters.ContainsKey(1) ? context.LocalDataSerializer.LoadFile(g2Command.Parameters[1].Value) : null;

            if (fileData != null)
            {
                PlugIns.OpenEmbeddedFileCommandDefinitionBase commandDefinition = null;
                bool emulatePlayer = false;

                if (g2Command.Id == "playnow")
                {
                    // Path.GetExtension keeps the leading dot, so "Clip.MP4" gives ".MP4", which
                    // is lowercased to ".mp4". The comparisons below ignore case anyway.
                    string fileExt = Path.GetExtension(g2Command.Parameters[1].Value).ToLower();

                    ISoundImportService soundImportService = ServiceProvider.CreateService<ISoundImportService>();

                    // Audio extensions are checked before video ones, so an extension in both
                    // lists becomes a sound. An extension in neither list leaves commandDefinition
                    // null, and the command converts to nothing.
                    if (soundImportService.AudioFileExtensions.SelectMany(x => x.Extensions).Contains(fileExt, System.StringComparer.OrdinalIgnoreCase))
                    {
                        commandDefinition = PlaySoundCommandDefinition.Instance;
                    }
                    else if (soundImportService.VideoFileExtensions.SelectMany(x => x.Extensions).Contains(fileExt, System.StringComparer.OrdinalIgnoreCase))
                    {
                        commandDefinition = OpenVideoFileCommandDefinition.Instance;
                        emulatePlayer = true;
                    }
                }
                else
                {
                    // Any workspace other than these three leaves commandDefinition null, so the
                    // command is dropped.
                    switch (context.CellContext.Workspace)
                    {
                        case Grid2.UserSettings.Workspace.Dvd:
                            commandDefinition = OpenVideoFileCommandDefinition.Instance;
                            break;
                        case Grid2.UserSettings.Workspace.Photos:
                            commandDefinition = PlugIns.Photos.CommandDefinitions.OpenFileCommandDefinition.Instance;
                            break;
                        case Grid2.UserSettings.Workspace.Media:
                            commandDefinition = OpenMusicFileCommandDefinition.Instance;
                            break;
                    }
                }

                if (commandDefinition != null)
                {
                    var command = new Grid3.Common.Command(commandDefinition);

                    // The Grid 2 file data is converted to Grid 3 form before it is stored in the
                    // command's parameters.
                    Storage.Common.FileData g3FileData = FileDataConverter.Convert(fileData);

                    PlugIns.OpenEmbeddedFileCommandDefinitionBase.SetFileData(command.Parameters, g3FileData);

                    yield return command;

                    // Only a "playnow" video sets emulatePlayer, so only that case gets the extra
                    // jump command.
                    if (emulatePlayer)
                    {
                        // Add jumpToGrid command to jump to a grid Player grid that is specific to this file.
                        // NOTE: the grid will be created now in case the user switches to a different grid without executing this command.

                        command = new Grid3.Common.Command(JumpToGridCommandDefinition.Instance);

                        PlayerLiveCellInfo liveCellInfo = PlayerLiveCellInfo.Instance;

                        // The player grid is registered against the jump command and takes the
                        // video definition's display name. The factory builds a live player cell
                        // that holds stop and jump-back commands and is styled by the player's
                        // category.
                        context.CellContext.GridContext.CreateFeatureGrid(command, commandDefinition.DisplayName, false,
                            () => new CellContentModel
                            {
                                ContentType = liveCellInfo.CellType,
                                ContentSubType = liveCellInfo.CellSubType,
                                Commands = { new Grid3.Common.Command(StopCommandDefinition.Instance), new Grid3.Common.Command(JumpBackCommandDefinition.Instance) },
                                Style = new StyleCellContent { BasedOnStyle = GridSetStyleCollection.GetCategoryStyleKey(liveCellInfo.Category) }
                            });

                        yield return command;
                    }
                }
            }
        }
    }

    public partial class MediaOpenFileConverter
    {
        /// <summary>
        /// Converting back yields no commands.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Grid2.Common.Command> OnConvertBack(Grid3.Common.Command g3Command)
        {
            yield break;
        }
    }
}
