/*
 * Rewrites Grid 2 command ids so that they match the ids the converters register, sometimes
 * returning two ids for one command. "action.X" becomes "media.X" or "browser.X" when X is a known
 * media or browser suffix, and becomes two ids for back, stop, call and hangup. A listed workspace
 * prefix with a listed action suffix becomes "action.X". For example, "chat.speakall" gives
 * "action.speakall". Every other id passes through unchanged.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
	public static class CommandIdFixer
	{
		private static string[] _actionCommandPrefixes = {
			"workspace",
			"chat",
			"symbolchat",
			"email",
			"sms",
			"skype",
			"contacts",
			"text",
			"browser",
			"media",
			"calc",
			"contact",
			"webcam",
			"photos",
			"osk",
		};

		private static string[] _actionCommandSuffixes = {
			"up",
			"down",
			"left",
			"right",
			"documentend",
			"documentstart",
			"nextparagraph",
			"prevparagraph",
			"nextsentence",
			"prevsentence",
			"nextword",
			"prevword",
			"showlist",
			"print",
			"clear",
			"undo",
			"speakall",
			"speakparagraph",
			"speaksentence",
			"speakword",
			"speakselection",
			"stopspeaking",
			"savephrase",
			"new",
			"send",
			"save",
			"reply",
			"edit",
			"contacts",
			"delete",
			"open",
		};

		private static string[] _mediaCommandSuffixes = {
			"listall",
			"listalbums",
			"listartists",
			"listplaylists",
			"listcd",
			"openfile",
			"play",
			"pause",
			"next",
			"shuffle",
			"select",
			"rewind",
			"ffwd",
			"titlemenu",
			"topmenu",
		};      

		private static string[] _browserCommandSuffixes = {
			"forward",
			"pageup",
			"pagedown",
			"pageleft",
			"pageright",
			"home",
			"reload",
			"search",
			"url",
			"favourite",
			"nextlink",
			"previouslink",
			"executelink",
			"addressbarfocus",
			"webpagefocus",
			"zoom",
		    "zoomin",
		    "zoomout",
		};

		/// <summary>
		/// Assumes the id is not null, since Split is called on it at once.
		/// </summary>
		public static IEnumerable<string> Fix(string g2CommandId)
		{
			var commandIdParts = g2CommandId.Split('.');
			// Only ids with exactly one dot are rewritten, so "a.b.c" returns unchanged. Matching
			// is case-sensitive, so "Action.play" is not rewritten.
			if (commandIdParts.Count() == 2)
			{
				var prefix = commandIdParts[0];
				var suffix = commandIdParts[1];

				// An "action" id whose suffix matches none of these checks, such as "action.foo",
				// falls through and returns unchanged.
				if (prefix == "action")
				{
					if (_mediaCommandSuffixes.Contains(suffix)) return new[] { "media." + suffix };
					if (_browserCommandSuffixes.Contains(suffix)) return new[] { "browser." + suffix };

					// One command becomes two ids. The helper converts each one, so a single Grid
					// 2 command can yield commands from two converters.
					if (suffix == "back") return new[] { "browser.back", "media.back" }; // Both have same function
					if (suffix == "stop") return new[] { "browser.stop", "media.stop" }; // Both have same function

					if (suffix == "call") return new[] { "skype.call", "sms.call" };     // Both have same function
					if (suffix == "hangup") return new[] { "skype.hangup", "sms.hangup" };  // Both have same function
				}
				else if (_actionCommandPrefixes.Contains(prefix) && _actionCommandSuffixes.Contains(suffix))
				{
					return new[] { "action." + suffix };
				}
			}

			return new[] { g2CommandId };
		}
	}
}
