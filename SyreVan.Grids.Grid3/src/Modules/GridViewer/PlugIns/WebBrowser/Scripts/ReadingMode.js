// Reading mode: the page's main text alone, in the grid's font, size and colours.
window._grid_enableReadingMode = function (fontFamily, fontSize, backgroundColor, fontColor, webFontUrl) {
    if (typeof Readability !== 'function') return false;
    var article = new Readability(document).parse();
    if (!article || !article.content) return false;
    var body = document.body;
    while (body.firstChild) body.removeChild(body.firstChild);
    var style = document.createElement('style');
    style.textContent = (webFontUrl ? "@font-face { font-family: '" + fontFamily + "'; src: url('" + webFontUrl + "'); } " : '') +
        "body { font-family: '" + fontFamily + "'; font-size: " + fontSize + 'pt; background: ' + backgroundColor + '; color: ' + fontColor + '; }';
    body.appendChild(style);
    if (article.title) {
        var title = document.createElement('h1');
        title.textContent = article.title;
        body.appendChild(title);
    }
    article.content.forEach(function (element) { body.appendChild(element); });
    return true;
};
