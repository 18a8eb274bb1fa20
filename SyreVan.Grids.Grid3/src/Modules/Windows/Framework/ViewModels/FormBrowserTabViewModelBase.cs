/*
 * Turns a browser tab into a form: choosing one or several browser items submits the form instead
 * of opening them. Submit drives a fixed sequence of OnBeforeSubmit, OnSubmit and OnAfterSubmit,
 * which subclasses override. A cancellation source exists only while OnSubmit runs and is guarded
 * by a lock, so CancelSubmit can be called at any time and does nothing outside a submission. An
 * online-grids authentication failure can be turned into a warning on the form that links to the
 * account settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

public abstract class FormBrowserTabViewModelBase : BrowserTabViewModelBase
{
    private readonly object _lockObject = new object();
    private CancellationTokenSource _submitCancellationTokenSource;
    private ICommand _submitCommand;
    private ICommand _openSyreVanAccountCommand;

    protected FormBrowserTabViewModelBase(BrowserWindowViewModelBase window) : base(window)
    {
    }

    /// <summary>
    /// Returns Cancel after submitting, so the chosen item is not handled as a normal selection;
    /// the multi-item overload below does the same.
    /// </summary>
    [SuppressMessage("Style", "VSTHRD200:Use \"Async\" suffix for async methods", Justification = "...")]
    internal sealed override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
    {
        await Submit();
        return BrowserItemChosenResult.Cancel;
    }

    internal override async Task<BrowserItemChosenResult> BrowserItemsChosen(IList<SearchResultViewModelBase> results)
    {
        await Submit();
        return BrowserItemChosenResult.Cancel;
    }

    protected internal async Task Submit()
    {
        bool shouldContinue = false;

        // OnBeforeSubmit runs inside the form's error handling; if it throws, shouldContinue stays
        // false and nothing is submitted.
        await Form.DoWithErrorHandling(async () => { shouldContinue = await OnBeforeSubmit(); });

        if (!shouldContinue)
            return;

        // The source is created just before OnSubmit so that CancelSubmit can cancel its token
        // while the action runs.
        lock (_lockObject)
            _submitCancellationTokenSource = new CancellationTokenSource();

        try
        {
            await Form.DoAsyncAction(Form.SubmitProgressStyle, () => OnSubmit(_submitCancellationTokenSource.Token),
                DisableNavigation);
        }
        finally
        {
            // Cleared in finally so that after success, failure or cancellation CancelSubmit finds
            // null and has nothing to cancel.
            lock (_lockObject)
                _submitCancellationTokenSource = null;
        }

        // Reached only when DoAsyncAction returns without an exception escaping it.
        await OnAfterSubmit();
    }

    protected abstract Task OnSubmit(CancellationToken cancellationToken);

    protected void CancelSubmit()
    {
        lock (_lockObject)
        {
            if (_submitCancellationTokenSource != null) _submitCancellationTokenSource.Cancel();
        }
    }

    protected virtual Task<bool> OnBeforeSubmit()
    {
        return Task.FromResult(true);
    }

    protected virtual Task OnAfterSubmit()
    {
        return Task.CompletedTask;
    }

    // Command for saving the current content of the form
    public ICommand SubmitCommand => _submitCommand ??= new DelegateCommand(() => { Window.OkCommand.Execute(null); },
        () => IsOKEnabled).WithNotifier(this, AddDisposable, x => x.IsOKEnabled);

    /// <summary>
    /// Opens the account settings for this tab's window; the authentication warning below offers
    /// this command as its link.
    /// </summary>
    public ICommand OpenSyreVanAccountCommand => _openSyreVanAccountCommand ??=
        new RelayCommand(async () =>
        {
            await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowLorladexAccountSettings(Window);
        });

    protected bool HandleOnlineGridsAuthenticationError(Exception exception)
    {
        // Returns false unless the unwrapped exception is a Grid3Exception for an online-grids
        // bundle sync error whose inner ApiException reports that authentication is required; true
        // tells the caller the error has been shown to the user.
        Grid3Exception grid3Exception = exception.Unwrap() as Grid3Exception;

        if (grid3Exception?.ErrorCode != Grid3ErrorCode.OnlineGridsBundleSynchronizationError)
            return false;
        ApiException apiException = (ApiException)grid3Exception.InnerException;
        if (apiException.ErrorCode != ApiErrorCode.AuthenticationRequired)
            return false;
        // The status message and the user's invalid-password flag and error text are all set on
        // the UI thread.
        InvokeOnUIThread(() =>
        {
            Form.SetStatusSubmissionResponse(FormSubmissionResponseSeverity.Warning,
                StringTranslator.T("Your Lorladex account email and/or password were not recognised.", "Grid Player Window"),
                OpenSyreVanAccountCommand,
                StringTranslator.T("Click here to review your account credentials.", "Grid Player Window"));
            GridApp.User.HasInvalidSyreVanPassword = true;
            GridApp.User.SyreVanAccountError = apiException.Message;
        });
        return true;
    }
}
