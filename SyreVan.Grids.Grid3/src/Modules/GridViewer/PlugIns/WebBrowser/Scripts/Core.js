// The grid's helpers on every page: element ids the program refers to elements by, walking the document in
// order, memoized elements, highlighting, the focused text field and activating elements.
(function () {
    var nextId = 1;
    var hiddenTags = ['HEAD', 'SCRIPT', 'STYLE', 'NOSCRIPT', 'TEMPLATE', 'TITLE', 'META', 'LINK'];

    Element.prototype._grid_ensureId = function () {
        var id = this.getAttribute('data-grid-id');
        if (!id) {
            id = 'grid-' + (nextId++);
            this.setAttribute('data-grid-id', id);
        }
        return id;
    };

    Document.prototype._grid_getElementById = function (id) {
        return this.querySelector('[data-grid-id="' + id + '"]');
    };

    // One step of a walk: an element found, told to the program by its id.
    function found(node) {
        return { node: node, toJSON: function () { return { ResultType: 'Element', Element: node.nodeType === 1 ? node._grid_ensureId() : node.parentNode._grid_ensureId() }; } };
    }

    function matches(node, nodeType) {
        return nodeType === null || nodeType === undefined || node.nodeType === nodeType;
    }

    function nextInOrder(node, skipChildren) {
        if (!skipChildren && node.firstChild) return node.firstChild;
        while (node) {
            if (node.nextSibling) return node.nextSibling;
            node = node.parentNode;
        }
        return null;
    }

    function previousInOrder(node) {
        if (node.previousSibling) {
            node = node.previousSibling;
            while (node.lastChild) node = node.lastChild;
            return node;
        }
        return node.parentNode;
    }

    // The nodes after this one in document order (its own children first when includeChildren).
    Element.prototype._grid_getNextNodes = function* (nodeType, includeChildren) {
        for (var node = nextInOrder(this, !includeChildren); node; node = nextInOrder(node, false)) {
            if (matches(node, nodeType)) yield found(node);
        }
    };

    // The nodes before this one in document order, nearest first, up to the body.
    Element.prototype._grid_getPreviousNodes = function* (nodeType, includeChildren) {
        for (var node = previousInOrder(this); node && node !== this.ownerDocument.body && node.nodeType !== 9; node = previousInOrder(node)) {
            if (node.nodeType === 1 && node.contains(this)) continue;
            if (matches(node, nodeType)) yield found(node);
        }
    };

    Element.prototype._grid_getSelfAndPreviousNodes = function* (nodeType, includeChildren) {
        if (matches(this, nodeType)) yield found(this);
        yield* this._grid_getPreviousNodes(nodeType, includeChildren);
    };

    Element.prototype._grid_getLastElement = function () {
        var element = this;
        while (element.lastElementChild) element = element.lastElementChild;
        return element;
    };

    Element.prototype._grid_isVisibleOnPage = function () {
        for (var element = this; element; element = element.parentElement) {
            if (hiddenTags.indexOf(element.nodeName) >= 0 || element.hasAttribute('hidden') || element.getAttribute('aria-hidden') === 'true') return false;
            if (element.nodeName === 'INPUT' && (element.getAttribute('type') || '').toLowerCase() === 'hidden') return false;
        }
        return true;
    };

    Element.prototype._grid_getBoundingClientRect = function () {
        var rect = typeof this.getBoundingClientRect === 'function' ? this.getBoundingClientRect() : null;
        return rect ? { X: Math.round(rect.left), Y: Math.round(rect.top), Width: Math.round(rect.width), Height: Math.round(rect.height) } : { X: 0, Y: 0, Width: 0, Height: 0 };
    };

    Element.prototype._grid_ensureDataAttribute = function (name) {
        this.setAttribute('data-' + name, '');
    };

    Element.prototype._grid_highlightElement = function (cssClass) {
        this.classList.add(cssClass);
    };

    Element.prototype._grid_unhighlightElement = function (cssClass) {
        this.classList.remove(cssClass);
    };

    var memoized = {};

    window._grid_setMemoizedElement = function (name, element) {
        memoized[name] = element ? { FrameIdentifier: element.frameIdentifier, ElementID: element.elementId } : null;
    };

    window._grid_getMemoizedElement = function (name) {
        return memoized[name] || null;
    };

    function textField() {
        var element = document.activeElement;
        if (!element) return null;
        if (element.nodeName === 'TEXTAREA' || (element.nodeName === 'INPUT' && ['text', 'search', 'email', 'url', 'tel', 'password', ''].indexOf((element.getAttribute('type') || '').toLowerCase()) >= 0)) return element;
        return null;
    }

    window._grid_getTextContext = function () {
        var field = textField();
        if (!field) return null;
        var text = field.value || '';
        var start = typeof field.selectionStart === 'number' ? field.selectionStart : text.length;
        var end = typeof field.selectionEnd === 'number' ? field.selectionEnd : start;
        return { Text: text, SelectionStart: start, SelectionEnd: end };
    };

    window._grid_clearTextContext = function () {
        var field = textField();
        if (field) field.value = '';
    };

    window._grid_getInitialActiveElement = function () {
        var element = document.querySelector('[autofocus]') || textField();
        return element ? element._grid_ensureId() : null;
    };

    window._grid_activateElement = function (id, action) {
        var element = document._grid_getElementById(id);
        if (element === null) return;
        if (typeof element.focus === 'function') element.focus();
        element.click();
    };
})();
