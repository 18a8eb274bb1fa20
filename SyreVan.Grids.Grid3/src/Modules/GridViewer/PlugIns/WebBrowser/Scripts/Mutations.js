// Changes to a page are told to the program (its hot spots are found again) when the browser can watch for them.
if (typeof MutationObserver === 'function' && window.gridScriptMessageHandler) {
    new MutationObserver(function () { window.gridScriptMessageHandler.onDocumentMutated(''); })
        .observe(document.documentElement, { childList: true, subtree: true });
}
