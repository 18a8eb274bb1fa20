// Hot spots: the elements on a page that can be activated (links, buttons, form fields), their texts and ids.
(function () {
    var hotSpotSelector = 'a[href], button, input:not([type="hidden"]), select, textarea, [onclick], [role="button"], [role="link"], [tabindex]:not([tabindex="-1"])';

    Element.prototype._grid_isHotSpot = function () {
        return this.matches(hotSpotSelector);
    };

    function text(element) {
        return (element.getAttribute('aria-label') || element.getAttribute('alt') || element.getAttribute('title') || element.textContent || element.value || element.getAttribute('placeholder') || '').replace(/\s+/g, ' ').trim();
    }

    Element.prototype._grid_getHotSpotAutoContentText = function () {
        return text(this);
    };

    Element.prototype._grid_getHotSpotAuditoryFeedbackText = function () {
        var label = text(this);
        if (this.nodeName === 'SELECT') return window._grid_translations['Dropdown:'] + ' ' + label;
        if (this.nodeName === 'TEXTAREA' || this.nodeName === 'INPUT') return window._grid_translations['Text:'] + ' ' + label;
        return label || window._grid_translations['(Image)'];
    };

    Element.prototype._grid_getFirstHotSpot = function () {
        var element = this._grid_isHotSpot() ? this : this.querySelector(hotSpotSelector);
        return element ? element._grid_ensureId() : null;
    };

    Element.prototype._grid_containsHotSpot = function () {
        return this._grid_isHotSpot() || this.querySelector(hotSpotSelector) !== null;
    };

    function visibleHotSpots(root) {
        return Array.from(root.querySelectorAll(hotSpotSelector)).filter(function (e) { return e._grid_isVisibleOnPage(); });
    }

    window._grid_ensureHotSpotIds = function () {
        visibleHotSpots(document).forEach(function (e) { e._grid_ensureId(); });
    };

    function describe(element, textOf) {
        return { ElementID: element._grid_ensureId(), Text: textOf ? textOf(element) : text(element), Bounds: element._grid_getBoundingClientRect() };
    }

    // A grid may pick its hot spots itself: a selector function and a text function of its own.
    window._grid_getHotSpots = function (selector, textSelector) {
        var elements = typeof selector === 'function' ? Array.from(selector() || []) : visibleHotSpots(document);
        return elements.map(function (e) { return describe(e, typeof textSelector === 'function' ? textSelector : null); });
    };

    window._grid_getFocusedElementHotSpots = function () {
        var element = document.activeElement;
        if (!element || element === document.body || !element._grid_isHotSpot()) return null;
        return [describe(element, null)];
    };
})();
