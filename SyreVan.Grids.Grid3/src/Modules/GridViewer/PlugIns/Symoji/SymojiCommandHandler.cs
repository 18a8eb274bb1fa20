/*
 * Handles two Symoji commands on the UI thread: sending a Symoji action and toggling Symoji sound
 * mute. Neither command is registered when the Symoji animation library is absent. When no
 * secondary display can connect, sending an action only queues a character key press for it.
 * Otherwise the action's numbered JPEG frames are loaded from the library for the display's size
 * and copied into memory. The key press is queued, and the frames are sent with a step count that
 * lengthens sequences with few frames.
 */
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Animation;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Symoji;
using SyreVan.Services;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji
{
    public class SymojiCommandHandler : PlugInCommandHandlerBase<SymojiPlugInDefinition, SymojiPlugIn>
    {
        /// <summary>
        /// Upper bound in seconds used in the step count calculation in SendSymoji.
        /// </summary>
        private const int SymojiMaxDurationSeconds = 4;

        public SymojiCommandHandler(SymojiPlugInDefinition plugInDefinition) : base(plugInDefinition)
        {
            // Without the Symoji animation library no implementations are added, so neither
            // command does anything.
            if (AnimationSymbolLibrary.Instance(KnownPictureLibraryIds.Symoji) is null)
            {
                return;
            }
            AddCommandImplementation(SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions.AnimationActionCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => SendSymoji(plugIn, parameters));
            AddCommandImplementation(SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions.MuteSymojiSoundsCommandDefinition.Instance, InvokeOn.UIThread, (plugIn, context, parameters) => plugIn.ToggleMuteSymoji(ToggleCommandDefinition.GetToggleActionType(parameters)));
        }

        private static void SendSymoji(SymojiPlugIn plugIn, ParameterDictionary parameters)
        {
            var actionId = SyreVan.Grids.Storage.PlugIns.Symoji.CommandDefinitions.AnimationActionCommandDefinition.GetActionId(parameters);
            var secondaryDisplayService = ServiceContainer.GlobalInstance.GetService<ISecondaryDisplayService>();
            // With no connectable secondary display, the action reaches the plug-in only as a key
            // press.
            if (!secondaryDisplayService.CanConnect())
            {
                plugIn.QueueKeyPress((char)GetCharForActionId(actionId));
                return;
            }

            var animationLibrary = AnimationSymbolLibrary.Instance(KnownPictureLibraryIds.Symoji);
            if (animationLibrary is null)
            {
                return;
            }

            // Single() throws unless the library holds exactly one animation id.
            var animationId = AnimationSymbolLibrary.GetAnimationIds(animationLibrary).Single();
            using var animationFolder = AnimationSymbolLibrary.GetAnimationFolder(animationLibrary, animationId);
            var displayInfo = secondaryDisplayService.DisplayInfo;
            // The folder name is width x height, e.g. 800x480 for an 800 by 480 display.
            var dimensions = string.Format($"{displayInfo.Width}x{displayInfo.Height}");
            // For action 12 on that display this gives secondscreenimages/800x480/Symoji_12,
            // joined with the platform separator.
            var relativePath = Path.Combine("secondscreenimages", dimensions, "Symoji_" + actionId);
            using var symojiFolder = animationFolder.GetFolder(relativePath);
            if (symojiFolder is null)
            {
                Logger.Instance.Error($"Failed to find symoji folder at \"{relativePath}\" when processing action {actionId}");
                return;
            }

            // Keeps entries ending in .jpg (case-sensitive) and orders them by the single number
            // in each name, so frame2.jpg comes before frame10.jpg. A name with no digits sorts as
            // 0, and a name with two separate digit runs makes SingleOrDefault throw.
            var symojiEntries = symojiFolder.GetEntries()
                .Where(e => e.Name.EndsWith(".jpg"))
                .OrderBy(x =>
                    Regex.Matches(x.Name, @"\d+").OfType<Match>().Select(m => int.Parse(m.Value))
                        .SingleOrDefault());
            var imageStreams = new System.Collections.Generic.List<Stream>();
            foreach (var entry in symojiEntries)
            {
                // Each frame is copied into memory and rewound, so the source stream can close at
                // the end of the iteration while its data stays readable.
                using var stream = entry.Read();
                var memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                imageStreams.Add(memoryStream);
            }
            // The key press is queued even when a second screen is available, and it goes out
            // before the images are sent.
            plugIn.QueueKeyPress((char)GetCharForActionId(actionId));
            var stepCount = 1;
            if (imageStreams.Count > 1)
            {
                // Each frame counts as 0.45 s. With 3 frames, 4 / 1.35 ≈ 2.96 rounds up to 3. With
                // 10 or more frames the result is 1. Zero or one frame keeps the default of 1, and
                // zero frames sends an empty list.
                stepCount = (int)Math.Ceiling(SymojiMaxDurationSeconds / (imageStreams.Count * 0.45));
            }
            secondaryDisplayService.SendImages(imageStreams, stepCount);
            // The memory copies are disposed once SendImages returns, so it must finish reading
            // them before then.
            foreach (var stream in imageStreams)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Maps an action id in 0..179 to a character code. Any other id throws
        /// ArgumentOutOfRangeException, which propagates out of SendSymoji. Example: id 40 falls in
        /// the 36..51 run and returns 60 + 40 = 100.
        /// </summary>
        private static int GetCharForActionId(int actionId)
        {
            if (actionId is < 0 or > 179)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Non-contiguous blocks of ActionIDs are used, therefore some unnecessary space is left as zeros
            // Start at 0 (48 in ASCII), Goes to 9 (57 in ASCII), contiguous
            if (actionId < 10)
            {
                return 48 + actionId;
            }
            // Starts at 10 (65 in ASCII), goes to 35 (90 in ASCII), contiguous
            if (actionId < 36)
            {
                return 55 + actionId;
            }
            // starts at 36 (96 in ASCII), goes to 51 (111 in ASCII), contiguous
            if (actionId < 52)
            {
                return 60 + actionId;
            }
            // starts at 52 (127 in ASCII), goes to 68 (143 in ASCII), contiguous
            if (actionId < 69)
            {
                return 75 + actionId;
            }
            // start at 69 (146 in ASCII) and goes to 179 (256 in ASCII), contiguous
            return 77 + actionId;
        }
    }
}
