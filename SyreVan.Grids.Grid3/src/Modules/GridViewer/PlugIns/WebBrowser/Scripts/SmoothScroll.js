// Scrolling: the grid scrolls with window.scrollBy and behavior 'smooth', which the browser does itself.
