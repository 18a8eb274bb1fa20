/*
 * On touch, highlighting follows the pointer only while it is pressed: it starts at the press and
 * is cleared on release.
 */
namespace SyreVan.Grids.Input.Processors.Pointer.HighlightingStrategies
{
    public class TouchHighlightingStrategy : ScreenHighlightingStrategy
    {
        private bool _isDown;

        public override void Move()
        {
            if (_isDown)
            {
                OnHighlightCurrentTarget();
            }
        }

        public override void Down()
        {
            _isDown = true;
            OnHighlightCurrentTarget();
        }

        public override void Up()
        {
            _isDown = false;
            OnClearHighlight();
        }
    }
}
