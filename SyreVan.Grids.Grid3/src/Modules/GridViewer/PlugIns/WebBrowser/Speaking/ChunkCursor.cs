/*
 * Drives read-aloud of web page text, one chunk at a time. ChunkCursor moves a chunk-level cursor
 * through the page by running page-side JavaScript helpers, and it creates chunks when none exist
 * yet. ChunkSpeaker takes a chunk and has Wordifier split it into word elements. It then fetches a
 * ChunkSpeakingContext that holds the text to speak and an index-to-element map, and speaks that
 * text. On each speech progress report it hands control to the UI thread to move the word
 * highlight. ChunkSpeakingContext turns the page's JSON into a sorted map, so a spoken index can
 * be resolved to a word element.
 */
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using FormsEyeGaze;
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoCorrect;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.WebAddress;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Threading;
using SyreVan.Services;
using SyreVan.Grids.Storage;
using System.Linq;
using Newtonsoft.Json;
using AngleSharp;
using System.Collections.Generic;
using SyreVan.Text;
using SyreVan.Text.ObjectModel;
using SyreVan.Grids.Grid3.Framework.PhraseDatabase.DataModel.Interfaces;


namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.Speaking
{
	class ChunkCursor : ElementCursorBase
	{
		protected override string ElementDataAttributeName => "grid-chunk";

		protected override string CurrentElementDataAttributeName => "grid-current-chunk";

		protected override string HighlightCssClass => "grid-highlight-chunk";

		/// <summary>
		/// 1 is the DOM ELEMENT_NODE constant.
		/// </summary>
		protected override int? NodeType { get; } = 1;  // ELEMENT_NODE

		public ChunkCursor(IWebBrowserControl browser)
			: base(browser)
		{
		}

		/// <summary>
		/// Forward and backward moves both call the page helper that finds the next chunk, or
		/// creates one, from the nodes that getNodesFunc yields and that predicate accepts. The
		/// heading directions instead search for an existing element.
		/// </summary>
		protected override async Task<FindElementResult> FindElementAsync(IWebBrowserFrame startFrame,
			string getNodesFunc, string predicate, CursorDirection direction)
		{
			switch (direction)
			{
                case CursorDirection.Forwards:
	            case CursorDirection.Backward:
		            return await startFrame.EvaluateJavaScriptAsync<FindElementResult>(
			            $"window._grid_findOrCreateChunk({getNodesFunc}, {predicate})");
                // Both heading directions use the same test: the node name must be H1 to H6, and
                // the caller's predicate must also accept the node.
                case CursorDirection.ForwardsToHeading1:
                case CursorDirection.ForwardsToHeading2:
                    return await startFrame.EvaluateJavaScriptAsync<FindElementResult>(
                        $"window._grid_cursors_findElement({getNodesFunc}" +
                        $", x => /^H[1-6]$/.test(x.nodeName) && ({predicate})(x))");
                default:
	                throw new ArgumentOutOfRangeException(nameof(direction));
            }
		}

		/// <summary>
		/// Asks the page for the chunk around the given element, creating it if there is none, and
		/// then makes that chunk current.
		/// </summary>
		public async Task MoveToChunkContainingAsync(HtmlElementReference element)
		{
			var chunkElement = await Browser.GetElementReferenceAsync(
				element,
				$"document._grid_getElementById('{element.ElementID}')._grid_getOrCreateContainingChunk()");
			await UpdateCurrentAsync(chunkElement);
		}
	}

	/// <summary>
	/// Speaks a chunk and keeps the spoken-word highlight in step with the speech engine's progress
	/// reports.
	/// </summary>
	class ChunkSpeaker
	{
		readonly IWebBrowserControl _browser;
		readonly ISpeechService _speechService;

		ChunkSpeakingContext _speakingContext;

		/// <summary>
		/// Set by Stop, so the end-of-speech callback can tell a stop from a natural finish.
		/// </summary>
		bool _stopped;

		public ChunkSpeaker (IWebBrowserControl browser, ISpeechService speechService)
		{
			_browser = browser;
			_speechService = speechService;
		}

		public async Task SpeakAsync (HtmlElementReference elementToSpeak, UserLanguageSettings.UserLanguage language, Func<Task> finishedCallback = null)
		{
			// Cleared first, so a stop from an earlier utterance doesn't suppress this one's
			// finished callback.
			_stopped = false;

			// With no element nothing is spoken, and finishedCallback is not called.
			if (elementToSpeak == null)
			{
				return;
			}

			// Words are created before the speaking context is read, so the context sees the chunk
			// already split into words.
			await Wordifier.CreateWordsAsync(_browser, elementToSpeak);
			_speakingContext = await ChunkSpeakingContext.FromChunkAsync(_browser, elementToSpeak);

			var stringToBeRead = _speakingContext.SpeakableText;

			// Each progress report is handed to the UI thread through the dispatcher before the
			// highlight is touched.
			_speechService.Speak(
				stringToBeRead,
				language,
				(index, end) =>
				{
					ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(
	                    async () =>
	                    {
		                    try
		                    {
								// A null index marks the end of speech. The highlight is moved to
								// no element, and finishedCallback runs only if Stop wasn't called
								// since SpeakAsync began.
								if (index == null)
								{
									await UpdateCurrentAsync(null);
	                                if (!_stopped && finishedCallback != null)
			                            await finishedCallback();
									return;
								}
								// The index is looked up in the context's sorted map. An index
								// with no matching range gives null, which is passed on as at the
								// end of speech.
								var element = _speakingContext.GetElementForWordIndex(index.Value);
								await UpdateCurrentAsync(element);
		                    }
		                    catch (JavaScriptExecutionException e)
		                    {
			                    Logger.Instance.Warn($"ChunkSpeaker.SpeakAsync:: Error executing JavaScript: {e}");
		                    }
		                    catch (AggregateException e)
		                    {
			                    if (ExceptionHelper.Unwrap(e) is JavaScriptExecutionException)
			                    {
				                    Logger.Instance.Warn($"ChunkSpeaker.SpeakAsync:: Error executing JavaScript: {e}");
			                    }
		                    }
		                    catch (Exception e)
		                    {
							    Logger.Instance.Warn($"ChunkSpeaker.SpeakAsync:: Error: {e}");
							    throw;
		                    }
	                    });
				});
		}

        /// <summary>
        /// Reads the previously highlighted element, stores the new one under the same key, then
        /// has HighlightManager switch the highlight from old to new. The read must come before the
        /// write, or the old element would be lost.
        /// </summary>
        async Task UpdateCurrentAsync (HtmlElementReference element)
		{
			var currentElement = await _browser.GetMemoizedElementAsync("sensory-current-spoken-word");
			await _browser.SetMemoizedElementAsync("sensory-current-spoken-word", element);
			await HighlightManager.HighlightElementAsync(_browser, currentElement, element, "grid-highlight-word-spoken");
		}

		/// <summary>
		/// Stops the engine and records the stop, so the end-of-speech callback skips
		/// finishedCallback.
		/// </summary>
		public void Stop ()
		{
			_speechService.StopSpeaking();
			_stopped = true;
		}

		/// <summary>
		/// Speaks plain text with no word highlighting and no finished callback.
		/// </summary>
		internal void Speak (string stringToBeRead, UserLanguageSettings.UserLanguage language)
		{
			_speechService.Speak(
				stringToBeRead,
				language);
		}
	}

	/// <summary>
	/// Holds a chunk's speakable text and a map from text index to a word element, built from JSON
	/// that the page returns.
	/// </summary>
	public class ChunkSpeakingContext
	{
		class JsonSpeakingContext
		{
			public string SpeakableText
			{ get; set; }
			public JsonElementMapping[] Mappings
			{ get; set; }
		}

		class JsonElementMapping
		{
			public int Index
			{ get; set; }
			public string Id
			{ get; set; }
		}

		/// <summary>
		/// Keys are the mapping indices in ascending order. Values reference elements in the
		/// chunk's frame.
		/// </summary>
		readonly SortedDictionary<int, HtmlElementReference> _mappings;

		public string SpeakableText
		{ get; private set; }

		public static async Task<ChunkSpeakingContext> FromChunkAsync (IWebBrowserControl webBrowser, HtmlElementReference chunk)
		{
			// Runs _grid_getSpeakingContext on the chunk element and wraps the deserialized
			// result.
			var jsonContextMappings = await webBrowser.ExecuteElementFunctionAsync<JsonSpeakingContext>(chunk, "_grid_getSpeakingContext()");

			return new ChunkSpeakingContext(chunk, jsonContextMappings);
		}

		ChunkSpeakingContext (HtmlElementReference chunk, JsonSpeakingContext jsonSpeakingContext)
		{
			_mappings = new SortedDictionary<int, HtmlElementReference>();
			// A null result or a null mapping array gives an empty map and empty text. If two
			// mappings share an index, the later one wins.
			foreach (var m in jsonSpeakingContext?.Mappings ?? Array.Empty<JsonElementMapping>())
			{
				_mappings[m.Index] = new HtmlElementReference(chunk.FrameIdentifier, m.Id);
			}

			SpeakableText = jsonSpeakingContext?.SpeakableText ?? string.Empty;
		}

		/// <summary>
		/// Pairs each key with the next and returns the element of the first pair whose range a to
		/// b, inclusive, contains wordIndex. With keys 0, 6 and 12, index 7 matches (6, 12) and
		/// gives the element at 6, while index 6 matches (0, 6) first and gives the element at 0.
		/// An index past the last key gives null, and so does any index when there are fewer than
		/// two keys.
		/// </summary>
		public HtmlElementReference GetElementForWordIndex (int wordIndex)
		{
			return _mappings.Keys
				.Zip(_mappings.Keys.Skip(1), (a, b) => new { a, b })
				.Where (x => x.a <= wordIndex && x.b >= wordIndex)
				.Select (x => _mappings[x.a])
				.FirstOrDefault();
		}
	}
}
