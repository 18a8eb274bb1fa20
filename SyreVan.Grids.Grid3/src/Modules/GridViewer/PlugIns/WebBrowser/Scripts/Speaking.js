// Speaking a page: its chunks (the blocks of text read at once), the words in them, and the text to speak
// with the place of each word in it.
(function () {
    var blockTags = ['P', 'LI', 'H1', 'H2', 'H3', 'H4', 'H5', 'H6', 'BLOCKQUOTE', 'PRE', 'TD', 'TH', 'DT', 'DD', 'FIGCAPTION', 'CAPTION', 'LEGEND', 'LABEL', 'BUTTON', 'A', 'DIV', 'SECTION', 'ARTICLE', 'BODY'];

    var inlineChunkTags = ['A', 'BUTTON', 'LABEL'];

    function hasOwnText(element) {
        for (var child = element.firstChild; child; child = child.nextSibling) {
            if (child.nodeType === 3 && child.data.trim() !== '') return true;
        }
        return false;
    }

    function isChunk(element) {
        return blockTags.indexOf(element.nodeName) >= 0 && element._grid_isVisibleOnPage() && element.textContent.trim() !== '' &&
            (hasOwnText(element) || element.nodeName !== 'DIV' && element.nodeName !== 'SECTION' && element.nodeName !== 'ARTICLE' && element.nodeName !== 'BODY');
    }

    Element.prototype._grid_getOrCreateContainingChunk = function () {
        for (var element = this; element; element = element.parentElement) {
            if (isChunk(element)) return element._grid_ensureId();
        }
        return this.ownerDocument.body._grid_ensureId();
    };

    window._grid_findOrCreateChunk = function (nodes, predicate) {
        for (var result of nodes) {
            var node = result.node;
            if (node.nodeType === 1 && isChunk(node) && predicate(node)) {
                // A chunk inside a chunk already read (a link in a paragraph) is not read again.
                var outer = node.parentElement;
                while (outer && !isChunk(outer)) outer = outer.parentElement;
                if (outer && outer.nodeName !== 'BODY' && outer.contains(node) && outer !== node && isChunk(outer) && outer.hasAttribute('data-grid-chunk')) continue;
                return result.toJSON();
            }
        }
        return null;
    };

    // Each word of the text becomes an element of its own, once.
    Element.prototype._grid_createWords = function () {
        var walker = this.ownerDocument.createTreeWalker(this, 4);
        var texts = [];
        while (walker.nextNode()) {
            var node = walker.currentNode;
            if (node.parentElement && !node.parentElement.hasAttribute('data-grid-word-index') && node.parentElement._grid_isVisibleOnPage() && node.data.trim() !== '') texts.push(node);
        }
        texts.forEach(function (node) {
            var parts = node.data.split(/(\s+)/);
            var parent = node.parentNode;
            parts.forEach(function (part) {
                if (part === '') return;
                if (/^\s+$/.test(part)) {
                    parent.insertBefore(node.ownerDocument.createTextNode(part), node);
                } else {
                    var word = node.ownerDocument.createElement('span');
                    word.setAttribute('data-grid-word-index', '');
                    word.textContent = part;
                    parent.insertBefore(word, node);
                }
            });
            parent.removeChild(node);
        });
    };

    // The words in order, joined by spaces, blocks ending in a full stop where they have none; each word's
    // element by where it starts in the text, and the end of the text last.
    Element.prototype._grid_getSpeakingContext = function () {
        var words = this.hasAttribute('data-grid-word-index') ? [this] : Array.from(this.querySelectorAll('[data-grid-word-index]')).filter(function (w) { return w._grid_isVisibleOnPage(); });
        var text = '';
        var mappings = [];
        var lastChunk = null;
        words.forEach(function (word) {
            var chunk = word.parentElement;
            while (chunk && (!isChunk(chunk) || inlineChunkTags.indexOf(chunk.nodeName) >= 0)) chunk = chunk.parentElement;
            if (text !== '') {
                if (chunk !== lastChunk && !/[.!?:;]$/.test(text)) text += '.';
                if (chunk !== lastChunk || !/^[.,!?:;]+$/.test(word.textContent)) text += ' ';
            }
            lastChunk = chunk;
            mappings.push({ Index: text.length, Id: word._grid_ensureId() });
            text += word.textContent;
        });
        if (mappings.length) mappings.push({ Index: text.length, Id: mappings[mappings.length - 1].Id });
        return { SpeakableText: text, Mappings: mappings };
    };
})();
