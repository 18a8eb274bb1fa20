/*
 * Lists the kinds of incompatibility a grid set report can raise. Each member carries its report
 * text through a Translate attribute in the "Grid Set Report" context. The texts leave
 * placeholders, {0} and {1}, for the particular name or limit, to be filled in when the message is
 * built.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings;

public enum IncompatibilityType
{
	[Translate("Licensed grid sets cannot be sent to Grid Player", context: "Grid Set Report")]
	LicensedGridSetNotSupportedOnGridPlayer,

	[Translate("Licensed grid sets may not be supported on iPad", context: "Grid Set Report")]
	LicensedGridSetNotSupportedOnIPad,

	/// <summary>
	/// This text and the one for GridSetSizeExceeded use {1} with no {0}, so the limit must come in
	/// the second format slot.
	/// </summary>
	[Translate("Number of grids exceeds {1} limit", context: "Grid Set Report")]
	GridCountExceeded,

	[Translate("Grid set exceeds {1} limit", context: "Grid Set Report")]
	GridSetSizeExceeded,

	[Translate("Grid commands other than {0} are not supported", context: "Grid Set Report")]
	GridCommandNotSupported,

	[Translate("{0} symbols cannot be sent to Grid Player", context: "Grid Set Report")]
	SymbolLibraryNotSupportedOnGridPlayer,

	[Translate("{0} symbols are not supported on iPad", context: "Grid Set Report")]
	SymbolLibraryNotSupportedOnIPad,

	[Translate("{0} file exceeds {1} limit", context: "Grid Set Report")]
	FileSizeExceeded,

	[Translate("Computer control grids are not supported", context: "Grid Set Report")]
	ComputerControlNotSupported,

	/// <summary>
	/// CommandWorkspaceNotSupported, AutoContentNotSupportedBecauseWorkplacePageNotSupported and
	/// AutoContentWorkspaceNotSupported share this exact text. A reader of the report cannot tell
	/// them apart, so only the member distinguishes them.
	/// </summary>
	[Translate("{0} will not work because the writing area is not supported", context: "Grid Set Report")]
	CommandWorkspaceNotSupported,

	/// <summary>
	/// CellContentNotSupported has the same text as this member.
	/// </summary>
	[Translate("{0} cell is not supported", context: "Grid Set Report")]
	CellNotSupported,
	
	[Translate("{0} command is not supported", context: "Grid Set Report")]
	CommandNotSupported,

	[Translate("Auto content commands are not supported", context: "Grid Set Report")]
	AutoContentCommandNotSupported,
	
	[Translate("Grammar commands are not supported", context: "Grid Set Report")]
	GrammarCommandsNotSupported,

	[Translate("{0} will not work because the writing area is not supported", context: "Grid Set Report")]
	AutoContentNotSupportedBecauseWorkplacePageNotSupported,

	[Translate("{0} will not work because the writing area is not supported", context: "Grid Set Report")]
	AutoContentWorkspaceNotSupported,

	[Translate("{0} cell is not supported", context: "Grid Set Report")]
	CellContentNotSupported,

	[Translate("{0} is not supported", context: "Grid Set Report")]
	WorkspacePageNotSupported
}
