// The cursors' searches: the first node of a walk that passes a test, as a result the program reads.
(function () {
    window._grid_cursors_findElement = function (nodes, predicate) {
        for (var result of nodes) {
            if (result.node.nodeType === 1 && predicate(result.node)) return result.toJSON();
        }
        return null;
    };

    window._grid_cursors_findWord = function (nodes, predicate, direction) {
        for (var result of nodes) {
            var node = result.node;
            if (node.nodeType === 1 && node.hasAttribute('data-grid-word-index') && predicate(node)) return result.toJSON();
        }
        return null;
    };
})();
