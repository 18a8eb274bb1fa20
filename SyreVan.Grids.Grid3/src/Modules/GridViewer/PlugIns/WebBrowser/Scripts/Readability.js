// Finds the main text of a page: the element holding the most paragraph text (an article or main element
// first), its paragraphs, headings, lists and quotes, without navigation, forms and scripts.
function Readability(doc) {
    this._doc = doc;
}

Readability.prototype.parse = function () {
    var doc = this._doc;
    var textTags = 'p, h1, h2, h3, h4, h5, h6, li, blockquote, pre';
    var candidates = Array.from(doc.querySelectorAll('article, main, [role="main"]'));
    if (candidates.length === 0) {
        var scores = new Map();
        Array.from(doc.querySelectorAll('p')).forEach(function (p) {
            var parent = p.parentElement;
            if (parent) scores.set(parent, (scores.get(parent) || 0) + p.textContent.trim().length);
        });
        var best = null, bestScore = 0;
        scores.forEach(function (score, element) { if (score > bestScore) { best = element; bestScore = score; } });
        if (best) candidates = [best];
    }
    if (candidates.length === 0) return null;
    var content = Array.from(candidates[0].querySelectorAll(textTags))
        .filter(function (e) { return e.closest('nav, aside, footer, form, script, style') === null && e.parentElement.closest(textTags) === null && e.textContent.trim() !== ''; })
        .map(function (e) { return e.cloneNode(true); });
    return content.length ? { title: doc.title, content: content } : null;
};
