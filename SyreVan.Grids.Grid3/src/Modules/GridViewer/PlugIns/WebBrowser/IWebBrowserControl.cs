/*
 * Declares the browser control, which is itself an IWebBrowserFrame for the main page and reaches
 * child frames by identifier. It raises events for request filtering, navigation, titles, dialogs,
 * DOM key and mouse input, and security changes. It accepts navigation, zoom, clipboard, keyboard
 * and text-insertion calls. Page loading, HTML loading, zoom reading and initialization can be
 * awaited.
 */
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.ComputerControl.Core.Keyboard;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.EventHandling;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser
{
  public interface IWebBrowserControl : IDisposable, IWebBrowserFrame
  {
    event EventHandler<FilterRequestEventArgs>        FilterRequest;
    event EventHandler<NavigatingEventArgs>           BeforeLoadPage;
    event EventHandler<NavigatingEventArgs>           Navigating;
    event EventHandler                                Navigated;
    event EventHandler                                MainFrameNavigationError;
    event EventHandler<TitleChangedEventArgs>         TitleChanged;
    event EventHandler<JSDialogEventArgs>             JSDialog;
    event EventHandler<DomKeyEventArgs>               DomKeyUp;
    event EventHandler                                DomMouseUp;
    event EventHandler<SecurityStateChangedEventArgs> SecurityStateChanged;

    /// <summary>
    /// Navigate returns nothing to await; LoadPageAsync is the awaitable way to load a url.
    /// </summary>
    void          Navigate(string url);
    Uri           Url { get; }
    void          SetMobileVersion(bool mobileVersion);
    bool          Enabled { get; set; }
    /// <summary>
    /// Zoom is read asynchronously as a float but set synchronously through SetZoom.
    /// </summary>
    Task<float>   GetZoomAsync();
    void          SetZoom(float value);
    bool          GoBack();
    bool          GoForward();
    void          Stop();
    void          SetAttachment(string attachment);
    void          Reload();
    void          ReloadWithBypass();
    Task          CopySelection(string selectedText);
    void          Paste();
    void          SendKeyEvent(KeyEventType eventType, int keyCode, int charCode, ModifierKeys modifiers);

    /// <summary>
    /// Returns ulong identifiers, the same type that GetFrameById takes and that
    /// IWebBrowserFrame.Identifier exposes.
    /// </summary>
    IReadOnlyList<ulong> GetFrameIdentifiers();
    IWebBrowserFrame     GetFrameById(ulong frameId);

    Task LoadPageAsync(string url);
    Task LoadHtmlAsync(string html);
    Task WaitUntilInitializedAsync();

    /// <summary>
    /// A special API to support browsers that don't accept keyboard input
    /// <see cref="IWebBrowserKeySender"/>
    /// </summary>
    /// <param name="input"></param>
    void InsertText(string input);
  }
}
