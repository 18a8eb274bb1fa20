// How the grid's cursors show on a page.
(function () {
    var style = document.createElement('style');
    style.textContent =
        '.grid-highlight-hotspot { outline: 3px solid #f7a600 !important; }' +
        '.grid-highlight-chunk { background-color: rgba(255, 230, 0, 0.35) !important; }' +
        '.grid-highlight-word, .grid-highlight-word-spoken { background-color: #f7a600 !important; color: #000 !important; }';
    (document.head || document.documentElement).appendChild(style);
})();
