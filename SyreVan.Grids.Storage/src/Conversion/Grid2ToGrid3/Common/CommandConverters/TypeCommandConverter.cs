/*
 * Translates the Grid 2 "type" and "type.deleteword" commands into sequences of Grid 3 commands
 * and back again. OnConvert first splits the type string with
 * TypeCommandParameterParser.ParseModifiers, which groups modifier keys with the text they apply
 * to. It then splits each group with ParsePlaceholders into plain runs and brace placeholders.
 * Each resulting piece becomes a letter, number, punctuation, key, modifier or text command, and a
 * leading underscore marks the text as a suffix that removes the preceding space. OnConvertBack
 * maps each supported Grid 3 command to a single Grid 2 command, using the same underscore and
 * brace notation.
 */
namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters
{
	using SyreVan.Grids.Storage.Common;
	using SyreVan.Grids.Storage.Grid2.Grids.Serialization;
	using SyreVan.Grids.Storage.Grid3.Common;
	using SyreVan.Grids.Storage.Grid3.Grids;
	using SyreVan.Grids.Storage.PlugIns.ComputerControl;
	using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
	using SyreVan.Grids.Storage.PlugIns.Speech;
	using SyreVan.Grids.Storage.Services;
	using SyreVan.Text.ObjectModel;
	using SyreVan.Text.ObjectModel.Controller;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	public class TypeCommandConverter : CommandConverter
	{
		/// <summary>
		/// Grid 2 ids accepted by OnConvert; any other id reaching it raises an ArgumentException.
		/// </summary>
		public override IEnumerable<string> G2CommandIds
		{
			get
			{
				yield return "type";
				yield return "type.deleteword";
			}
		}

		/// <summary>
		/// Grid 3 ids this converter reports for the reverse direction; OnConvertBack also matches
		/// some commands by their command definition rather than by id.
		/// </summary>
		public override IEnumerable<string> G3CommandIds
		{
			get
			{
				yield return "Action.InsertText";
				yield return "Action.Letter";
				yield return "Action.Number";
				yield return "Action.Punctuation";
				yield return "Action.Space";
				yield return "Action.Enter";
				yield return "Action.DeleteLetter";
				yield return "Action.DeleteSpace";
				yield return "Action.DeleteWord";
				yield return "ComputerControl.Keyboard";
			}
		}

		/// <summary>
		/// Commands are produced lazily, so parameter parsing, image deserialization and sound
		/// loading happen only as the caller enumerates the result.
		/// </summary>
		protected override IEnumerable<Command> OnConvert(Grid2.Common.Command g2Command, CommandConversionContext context)
		{
			if (g2Command.Id == "type.deleteword")
			{
				yield return Command.FromCommandID("Action.DeleteWord");
			}
			else if(g2Command.Id == "type")
			{
				// Define character categories.
				var punctuation = new[] { "{.}", "{,}", "{!}", "{?}", "{:}", "{;}" };
				var space = new[] { "{SPACE}", " " };
				var enter = new[] { "{ENTER}", " " };
				var backspace = new[] { "{BACKSPACE}", "{BS}" };
				var shift = new[] { "{SHIFT}", "{LEFTSHIFT}", "{RIGHTSHIFT}" };
				var control = new[] { "{CONTROL}", "{LEFTCONTROL}", "{RIGHTCONTROL}" };
				var alt = new[] { "{ALT}", "{LEFTALT}", "{RIGHTALT}" };
				// Every control key paired with every backspace form, such as "{LEFTCONTROL}{BS}",
				// giving six combinations; ParseModifiers keeps such a pair together, and
				// ParsePlaceholders returns it whole because it starts with a modifier keyword.
				var deleteWord = control.SelectMany(c => backspace.Select(b => c + b)).ToArray();

				// Get text to type.
				string text = null;
				// Parameter 1 holds the type string; a missing or null value is treated as empty,
				// which yields no typing commands.
				if (g2Command.Parameters.ContainsKey(1))
				{
					text = g2Command.Parameters[1].Value;
				}
				if (text == null)
				{
					text = string.Empty;
				}
				// Non-breaking spaces become ordinary spaces so they are handled like typed
				// spaces, for example when trailing spaces are split off a text run below.
				text = text.Replace('\u00A0', ' ');

				// Suffix?
				bool isSuffix = false;
				// A leading underscore marks the text as a suffix: the underscore is dropped and
				// the preceding space must be removed. The first command that consumes the flag
				// clears it, so only one DeleteSpace or suffix marking is produced; "_" alone
				// yields just the DeleteSpace at the end.
				if (text.Length > 0 && text[0] == '_')
				{
					text = text.Substring(1);
					isSuffix = true;
				}

				// Parse the type string.
				bool usedCellPicture = false;
				// usedCellPicture ensures that only the first text command carries the cell's
				// image; later text runs get none.
				foreach (string wordsInput in TypeCommandParameterParser.ParseModifiers(text))
				{
					foreach (string textString in TypeCommandParameterParser.ParsePlaceholders(wordsInput))
					{
						// A single character becomes a letter or number command only when the cell
						// has no picture; with a picture it falls through to the text branch so
						// the image can be attached.
						if (textString.Length == 1 && (context.G2Picture == null || !context.G2Picture.HasImage))
						{
							// For single characters and placeholders, the suffix is expressed as a
							// DeleteSpace emitted before the command.
							if (isSuffix)
							{
								yield return Command.FromCommandID("Action.DeleteSpace");
								isSuffix = false;
							}

							// The character counts as a number if the number definition lists it;
							// everything else becomes a letter command.
							if (InsertNumberCommandDefinition.Instance.GetCharacters(null).Contains(textString[0]))
							{
								var command = new Command(InsertNumberCommandDefinition.Instance);
								InsertCharacterCommandDefinition.SetCharacter(command.Parameters, textString);
								yield return command;
							}
							else
							{
								var command = new Command(InsertLetterCommandDefinition.Instance);
								InsertCharacterCommandDefinition.SetCharacter(command.Parameters, textString);
								yield return command;
							}

							text = string.Empty;
						}
						else if (textString.StartsWith("{") && textString.Length > 1)
						{
							if (isSuffix)
							{
								yield return Command.FromCommandID("Action.DeleteSpace");
								isSuffix = false;
							}

							// Punctuation is matched exactly, the other lists against upper-cased
							// text. Only a standalone modifier such as "{SHIFT}" maps to a
							// modifier command; a modifier fused with text, like "{SHIFT}a",
							// matches none of the lists and becomes a keyboard key command.
							if (punctuation.Contains(textString))
							{
								var command = new Command(InsertPunctuationCommandDefinition.Instance);
								// The punctuation character sits between the braces, so "{?}"
								// stores "?".
								InsertCharacterCommandDefinition.SetCharacter(command.Parameters, textString.Substring(1, 1));
								yield return command;
							}
							else if (enter.Contains(textString.ToUpper()))
							{
								if (isSuffix)
								{
									yield return Command.FromCommandID("Action.DeleteSpace");
								}
								yield return new Command(InsertEnterCommandDefinition.Instance);
							}
							else if (space.Contains(textString.ToUpper()))
							{
								yield return new Command(InsertSpaceCommandDefinition.Instance);
							}
							else if (shift.Contains(textString.ToUpper()))
							{
								yield return Command.FromCommandID("ComputerControl.Shift");
							}
							else if (alt.Contains(textString.ToUpper()))
							{
								yield return Command.FromCommandID("ComputerControl.Alt");
							}
							else if (control.Contains(textString.ToUpper()))
							{
								yield return Command.FromCommandID("ComputerControl.Control");
							}
							else if (backspace.Contains(textString.ToUpper()))
							{
								yield return Command.FromCommandID("Action.DeleteLetter");
							}
							else if (deleteWord.Contains(textString.ToUpper()))
							{
								yield return Command.FromCommandID("Action.DeleteWord");
							}
							else
							{
								// Any other placeholder, such as "{F1}" or a modifier followed by
								// text, is passed through unchanged as the key string.
								var command = new Command(KeyboardKeyCommandDefinition.Instance);
								KeyboardKeyCommandDefinition.SetKeyString(command.Parameters, textString);
								yield return command;
							}
						}
						else
						{
							// Multi-character runs, and single characters in cells with a picture,
							// each become one text command.
							var command = new Command(InsertTextCommandDefinition.Instance);

							// Set image and grid.
							GridImage image = null;
							if (!usedCellPicture)
							{
								// Parameter 2, when present and non-empty, is a serialized Grid 2
								// image whose files are loaded through the local data serializer;
								// otherwise the cell's own picture is used, which may be null.
								image = g2Command.Parameters.ContainsKey(2) && (string.IsNullOrEmpty(g2Command.Parameters[2].Value) == false)
										? Conversion.Grid2ToGrid3.Grids.GridImageConverter.Convert(GridImageSerializer.Deserialize(g2Command.Parameters[2].Value, context.LocalDataSerializer.LoadFile), context.CellContext.GridContext)
										: context.G2Picture;
								usedCellPicture = true;
							}

							Document words = new Document();
							// Trailing spaces are split into a second text base without the
							// symbol, so "hello  " becomes "hello" carrying the image, followed by
							// two plain spaces.
							string trimmedWords = textString.TrimEnd(' ');
							words.Append(DocumentController.CreateTextBase(trimmedWords, GridImageSymbolConverter.Convert(image)));
							if (trimmedWords.Length < textString.Length)
							{
								words.Append(DocumentController.CreateTextBase(new string(' ', textString.Length - trimmedWords.Length)));
							}

							GrammarCommandDefinition.SetText(command.Parameters, DocumentController.ExtractSignificantChild(words));

							// For text, the suffix is recorded as a part of speech rather than as
							// a separate DeleteSpace command.
							if (isSuffix)
							{
								GrammarCommandDefinition.SetPartOfSpeech(command.Parameters, PartOfSpeech.Suffix);
								isSuffix = false;
							}

							yield return command;
						}
					}
				}

				if (isSuffix)
				{
					// Didn't emit any commands after suffix, so need to emit delete space command to handle it.
					yield return Command.FromCommandID("Action.DeleteSpace");
				}

				// Play audio?
				if (g2Command.Parameters.ContainsKey(3))
				{
					// Parameter 3 names a sound file in local data; it is loaded, converted to MP3
					// by the sound import service and emitted after all typing commands.
					var command = new Command(PlaySoundCommandDefinition.Instance);
					PlaySoundCommandDefinition.SetFileData(command.Parameters, ServiceProvider.CreateService<ISoundImportService>().GetMp3(FileDataConverter.Convert(context.LocalDataSerializer.LoadFile(g2Command.Parameters[3].Value))));
					yield return command;
				}
			}
			else
			{
				throw new ArgumentException("Unexpected command id: " + g2Command.Id);
			}
		}

		/// <summary>
		/// Each recognised Grid 3 command maps to exactly one Grid 2 command; id checks are made
		/// before the command definition checks, and anything unmatched raises an
		/// ArgumentException.
		/// </summary>
		protected override IEnumerable<Grid2.Common.Command> OnConvertBack(Command g3Command)
		{
			if (g3Command.Id == "Action.DeleteSpace")
			{
				// A lone underscore is the suffix marker with no text, which OnConvert turns back
				// into a single DeleteSpace.
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter("_")} };
			}
			else if (g3Command.Id == "Action.DeleteLetter")
			{
				// OnConvert upper-cases placeholders before matching, so this lower-case
				// "{backspace}" parses back to DeleteLetter.
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter("{backspace}") } };
			}
			else if (g3Command.Id == "Action.DeleteWord")
			{
				yield return new Grid2.Common.Command { Id = "type.deleteword" };
			}
			else if (g3Command.CommandDefinition is InsertCharacterCommandDefinition)
			{
				// Get character.
				string text = InsertCharacterCommandDefinition.GetCharacter(g3Command.Parameters);

				// Convert to lower-case.
				text = text.ToLowerInvariant();

				// Surround punctuation characters with brackets.
				if (".,;:?!".Contains(text))
				{
					// This matches the punctuation list in OnConvert, so "?" becomes "{?}" and
					// converts back to a punctuation command, while a letter "A" is stored as "a".
					text = "{" + text + "}";
				}

				// Emit command.
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter(text) } };
			}
			else if (g3Command.CommandDefinition == InsertEnterCommandDefinition.Instance)
			{
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter("{enter}") } };
			}
			else if (g3Command.CommandDefinition == InsertSpaceCommandDefinition.Instance)
			{
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter("{space}") } };
			}
			else if (g3Command.Id == "ComputerControl.Keyboard")
			{
				// The key string is written back as it was stored, so a fused value such as
				// "{SHIFT}a" round-trips verbatim.
				yield return new Grid2.Common.Command { Id = "type", Parameters = { [1] = new Grid2.Common.CommandParameter(KeyboardKeyCommandDefinition.GetKeyString(g3Command.Parameters)) } };
			}
			else if (g3Command.Id == "Action.InsertText")
			{
				var command = new Grid2.Common.Command { Id = "type" };
				// A fresh dictionary is assigned; if the text is null, the command is written with
				// no parameter 1, which OnConvert reads as empty text.
				command.Parameters = new System.Collections.Generic.Dictionary<int, Grid2.Common.CommandParameter>();

				TextBase document = GrammarCommandDefinition.GetText(g3Command.Parameters);
				if (document != null)
				{
					// Suffix text regains its leading underscore, the inverse of the suffix
					// handling in OnConvert.
					if (GrammarCommandDefinition.GetPartOfSpeech(g3Command.Parameters) == PartOfSpeech.Suffix)
					{
						command.Parameters[1] = new Grid2.Common.CommandParameter("_" + document.Text);
					}
					else
					{
						command.Parameters[1] = new Grid2.Common.CommandParameter(document.Text);
					}
				}

				yield return command;
			}
			else
			{
				throw new ArgumentException();
			}
		}
	}

	/// <summary>
	/// Splits Grid 2 type strings in two stages for OnConvert: ParseModifiers first, then
	/// ParsePlaceholders on each of its results.
	/// </summary>
	internal static class TypeCommandParameterParser
	{
		/// <summary>
		/// Modifier placeholders in upper case; both parsers compare them against brace text that
		/// ParseModifiers has already upper-cased.
		/// </summary>
		private static readonly string[] ModifierKeywords = new string[] { "{SHIFT}", "{LEFTSHIFT}", "{RIGHTSHIFT}", "{CONTROL}", "{LEFTCONTROL}", "{RIGHTCONTROL}", "{ALT}", "{LEFTALT}", "{RIGHTALT}" };

		/// <summary>
		/// Walks the input once, copying parts into wip and holding modifier placeholders in
		/// modifierKeywords until the next part arrives, then prefixing them to it and closing the
		/// group. Outside parentheses a modifier binds to the single following character or
		/// placeholder, so "{SHIFT}a bc" gives "{SHIFT}a" and " bc". Inside parentheses it waits
		/// for ")", so "{SHIFT}(ab)" stays one group. Brace placeholders are upper-cased; other
		/// text keeps its case.
		/// </summary>
		public static IEnumerable<string> ParseModifiers(string input)
		{
			// Basic validation.
			if (string.IsNullOrEmpty(input))
			{
				return Enumerable.Empty<string>();
			}

			var result = new List<string>();

			var wip = new StringBuilder();
			var modifierKeywords = new StringBuilder();
			bool isOpeningParenthesisAlreadyParsed = false;
			int pos = 0;
			int length = input.Length;
			while (pos < length)
			{
				// Input:							"(TE{BACKSPACE}ST)"

				// Parse opening parenthesis.
				string part;
				char c = input[pos];
				switch (c)
				{
					case '(':
						{
							isOpeningParenthesisAlreadyParsed = true;
							part = "(";
							++pos;
						}
						break;
					case ')':
						{
							isOpeningParenthesisAlreadyParsed = false;
							part = ")";
							++pos;
						}
						break;
					case '{':
						{
							// The search for "}" starts at pos + 2, so at least one character must
							// sit between the braces and "{}}" reads as the escaped "}". A "{"
							// with no closing brace becomes the escape "{{}", so ParsePlaceholders
							// outputs a literal brace.
							if (pos + 2 <= length)
							{
								int closingBracePos = input.IndexOf('}', pos + 2);
								if (closingBracePos != -1)
								{
									part = input.Substring(pos, closingBracePos - pos + 1).ToUpper();
									if (ModifierKeywords.Contains(part))
									{
										// When a new modifier run starts, text already gathered is
										// flushed first so the modifier does not attach to it:
										// "ab{SHIFT}c" gives "ab" and "{SHIFT}c".
										if (modifierKeywords.Length == 0 && wip.Length > 0)
										{
											result.Add(wip.ToString());
											wip.Clear();
										}
										modifierKeywords.Append(part);
										part = null;
									}

									pos = closingBracePos + 1;
								}
								else
								{
									part = "{{}";
									++pos;
								}
							}
							else
							{
								part = "{{}";
								++pos;
							}
						}
						break;
					default:
						{
							part = c.ToString();
							++pos;
						}
						break;
				}

				// Process part.
				bool added = false;
				if (part != null)
				{
					if (modifierKeywords.Length > 0 && isOpeningParenthesisAlreadyParsed == false)
					{
						// Add modifier keywords immediately, excluding fragments with an opening parenthesis.
						wip.Insert(0, modifierKeywords.ToString());
						modifierKeywords.Clear();
						added = true;
					}
					else if (ModifierKeywords.Contains(part))
					{
						// A modifier keyword on its own should be moved from the current part to ensure it is added along with the immediately-following text.
						added = true;
					}

					wip.Append(part);

					if (added)
					{
						result.Add(wip.ToString());
						wip.Clear();
					}
				}
			}

			if (wip.Length > 0)
			{
				// An unclosed parenthesis at the start of the last group is closed, so "(ab"
				// becomes "(ab)".
				if (wip[0] == '(' && isOpeningParenthesisAlreadyParsed)
				{
					wip.Append(')');
				}

				// Pending modifiers are prefixed to the remaining text; if no text remains they
				// are returned on their own, so "{SHIFT}" yields "{SHIFT}".
				if (modifierKeywords.Length > 0)
				{
					wip.Insert(0, modifierKeywords.ToString());
					modifierKeywords.Clear();
				}

				result.Add(wip.ToString());
				wip.Clear();
			}
			if (modifierKeywords.Length > 0)
			{
				result.Add(modifierKeywords.ToString());
				modifierKeywords.Clear();
			}

			return result;
		}

		/// <summary>
		/// Splits one group into alternating plain runs and brace placeholders, turning escapes
		/// into their literal characters: "ab{ENTER}c{{}d" gives "ab", "{ENTER}" and "c{d". A group
		/// beginning with a modifier is returned whole, which keeps the modifier together with what
		/// follows it.
		/// </summary>
		public static IEnumerable<string> ParsePlaceholders(string input)
		{
			// Basic validation.
			if (string.IsNullOrEmpty(input))
			{
				yield break;
			}

			if (ModifierKeywords.Any(input.StartsWith))
			{
				yield return input;
				yield break;
			}

			int pos = 0;
			int length = input.Length;
			while (pos < length)
			{
				char c = input[pos];

				// Pull out text between opening and closing braces and emit it to caller.
				int nextPos;
				string text;
				if (c == '{' && HasClosingBrace(input, pos, out nextPos))
				{
					text = ExtractTextEnclosedInBraces(input, pos, nextPos);

					if (!IsEscapedCharacter(text))
					{
						// Return text.
						yield return text;

						// Next character.
						pos = nextPos + 1;
						continue;
					}
				}

				// Build a string for character-by-character output.
				var wip = new StringBuilder();
				// The inner loop collects plain characters and escapes until a non-escape
				// placeholder starts, leaving pos on its "{" for the outer loop to emit next.
				do
				{
					c = input[pos];

					// Pull out text between opening and closing braces and add it to the string if it's an escape sequence.
					int nextPos2;
					string text2;
					if (c == '{')
					{
						if (HasClosingBrace(input, pos, out nextPos2))
						{
							text2 = ExtractTextEnclosedInBraces(input, pos, nextPos2);
							if (!IsEscapedCharacter(text2))
							{
								break;
							}
							else
							{
								wip.Append(text2.Substring(1, text2.Length - 2));
								// pos moves to the closing brace, and the loop's ++pos then steps
								// past it.
								pos = nextPos2;
							}
						}
						else
						{
							wip.Append(c.ToString());
						}
					}
					else
					{
						wip.Append(c.ToString());
					}
				} while(++pos < length);

				// Emit characters to caller.
				yield return wip.ToString();
			}
		}

		/// <summary>
		/// Takes the placeholder including both braces and upper-cases it, so "{enter}" and
		/// "{ENTER}" compare equal.
		/// </summary>
		private static string ExtractTextEnclosedInBraces(string input, int pos, int nextPos)
		{
			return input.Substring(pos, nextPos - pos + 1).ToUpper();
		}

		/// <summary>
		/// Looks for "}" from two characters after the "{", requiring non-empty content; nextPos is
		/// -1 when none is found.
		/// </summary>
		private static bool HasClosingBrace(string input, int pos, out int nextPos)
		{
			if (pos + 2 <= input.Length)
			{
				nextPos = input.IndexOf('}', pos + 2);
				return nextPos != -1;
			}

			nextPos = -1;
			return false;
		}

		/// <summary>
		/// Each of these seven escapes stands for the single literal character between its braces.
		/// </summary>
		private static bool IsEscapedCharacter(string input)
		{
			switch (input)
			{
				case "{{}":
				case "{}}":
				case "{[}":
				case "{]}":
				case "{(}":
				case "{)}":
				case "{_}":
					return true;
				default:
					return false;
			}
		}
	}
}
