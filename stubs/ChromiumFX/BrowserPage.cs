/*
 * Stand-in for a Chromium browser page (ChromiumFX): one browsing context whose documents are loaded
 * from http(s) and file addresses or given HTML, with their scripts run by AngleSharp's JavaScript
 * engine. Scripts handed in are run in every document; a script's value comes back as the browser's
 * bridge gives it (a string as it is, anything else as JSON). A script that leads to another document
 * (a link clicked) is followed as a navigation once that document has loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Io;
using AngleSharp.Js;
using AngleSharp.Scripting;
using Newtonsoft.Json;

namespace Chromium
{
    public class BrowserPage : IDisposable
    {
        private readonly object _lock = new object();
        private readonly IBrowsingContext _context;
        private readonly Timer _navigationWatch;
        private IDocument _document;
        private int _loading;

        public BrowserPage()
        {
            _context = BrowsingContext.New(Configuration.Default.With(new FileRequester()).With(new DefaultHttpRequester()).WithDefaultLoader().WithJs());
            _navigationWatch = new Timer(_ => FollowNavigation(), null, 100, 100);
        }

        /// <summary>Scripts run in each document as it loads, before it is shown.</summary>
        public IList<string> Scripts { get; } = new List<string>();

        /// <summary>Every script the page was asked to run, in order.</summary>
        public List<string> ScriptsRun { get; } = new List<string>();

        public IDocument Document => _document;

        public Uri Url => _document == null || _document.Url == "about:blank" ? null : new Uri(_document.Url);

        /// <summary>Raised when a script has led to another document.</summary>
        public event EventHandler Navigated;

        public async Task LoadAsync(string url, CancellationToken token = default)
        {
            Interlocked.Increment(ref _loading);
            try
            {
                var document = url == null || url == "about:blank"
                    ? await _context.OpenNewAsync()
                    : await _context.OpenAsync(new Url(url), token);
                Show(document);
            }
            finally
            {
                Interlocked.Decrement(ref _loading);
            }
        }

        public async Task LoadHtmlAsync(string html, string url = null)
        {
            Interlocked.Increment(ref _loading);
            try
            {
                Show(await _context.OpenAsync(r => { r.Content(html ?? string.Empty); if (url != null) r.Address(url); }));
            }
            finally
            {
                Interlocked.Decrement(ref _loading);
            }
        }

        private void Show(IDocument document)
        {
            lock (_lock)
            {
                _document = document;
                foreach (var script in Scripts)
                    Evaluate(script);
            }
        }

        /// <summary>Runs a script; its value as the browser's bridge gives it back (null for none).</summary>
        public string Execute(string script)
        {
            lock (_lock)
            {
                ScriptsRun.Add(script);
                if (_document == null)
                    throw new InvalidOperationException("No page is loaded.");
                return Evaluate("(function (v) { return v === undefined || v === null ? null : typeof v === 'string' ? v : JSON.stringify(v); })((0, eval)(" + JsonConvert.ToString(script) + "))") as string;
            }
        }

        /// <summary>A document that a script led to (a link clicked) is shown once it has loaded.</summary>
        private void FollowNavigation()
        {
            lock (_lock)
            {
                var active = _context.Active;
                if (_loading > 0 || _document == null || active == null || active == _document || active.ReadyState != DocumentReadyState.Complete)
                    return;
                Show(active);
            }
            Navigated?.Invoke(this, EventArgs.Empty);
        }

        private object Evaluate(string script) => _context.GetService<JsScriptingService>().EvaluateScript(_document, script, "text/javascript", null);

        public void Dispose()
        {
            _navigationWatch.Dispose();
            _context.Dispose();
        }

        /// <summary>Reads file: addresses from the disk.</summary>
        private sealed class FileRequester : BaseRequester
        {
            public override bool SupportsProtocol(string protocol) => protocol == "file";

            protected override Task<IResponse> PerformRequestAsync(Request request, CancellationToken cancel)
            {
                var path = new Uri(request.Address.Href).LocalPath;
                IResponse response = File.Exists(path)
                    ? new DefaultResponse { Address = request.Address, StatusCode = System.Net.HttpStatusCode.OK, Content = new MemoryStream(File.ReadAllBytes(path)) }
                    : new DefaultResponse { Address = request.Address, StatusCode = System.Net.HttpStatusCode.NotFound, Content = new MemoryStream() };
                return Task.FromResult(response);
            }
        }
    }
}
