namespace SyreVan.Grids.Grid3.Framework.Input
{
	/// <summary>
	/// Defines keyboard input onto a grid. Each key represents a standardised action or command.
	/// </summary>
	public enum InputKey
	{
		NavigateBack = 0, // Navigate back based on local context
		PreviousItem = 1, // Navigate to previous cell or grid
		NextItem = 2, // Navigate to next cell or grid
		SelectAll = 3, // Select all cells
		SelectNone = 4, // Select no cells
		Deselect = 5, // Deselect all selected cells
		Undo = 6, // Undo last editing
		Delete = 7, // Delete selected cells
		FollowJump = 8, // Follow jump destination
		Help = 9, // Display Help
		Rename = 10, // Rename selected cell
		Cut = 11, // Cut selected cells
		Copy = 12, // Copy selected cells
		Paste = 13, // Paste clipboard onto selected cells
		Save = 14, // Save active grid
		OpenPictureBrowser = 15, // Open picture browser
		OpenPictureEditor = 16, // Open picture editor
		RemovePicture = 17, // Remove picture
		OpenSettings = 18, // Open configuration
		ToggleEditing = 19, // Toggle edit mode
		ToggleMenuBar = 20, // Toggle menu bar
		ToggleGridGuide = 21, // Toggles display of the grid content if available
		CreateInsertTextCommand = 22, // Create insert text command
		CreateJumpCommand = 23, // Create jump command
		FindWord = 24, // Launch grid viewer for find a word.
		JumpBack = 25, // Jump back to the last jump
		JumpHome = 26, // Jump to the user's home grid
		GridExplorer = 27, // Opens the Grid Explorer
		PreviousGrid = 28, // Cycles to the previous grid
		NextGrid = 29, // Cycles to the next grid
	}
}
