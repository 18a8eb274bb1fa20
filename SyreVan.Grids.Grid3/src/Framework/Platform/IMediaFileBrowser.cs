namespace SyreVan.Grids.Grid3.Framework.Platform
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading.Tasks;
	using SyreVan.ComponentModel;
	using SyreVan.Grids.Storage.PlugIns;

	/// <summary>
	/// Defines a file browser used to search for media associated with a game.
	/// </summary>
	public interface IMediaFileBrowser
	{
		Task<List<IMediaFileResult>> BrowseForFile(ExternalFileType fileType, object parameter, ClosableViewModelBase? parentClosable = null, bool allowMultiple = false);

		/// <summary>
		/// Brings up a dialog to browse for a folder.
		/// </summary>
		/// <param name="initialFolder">The grid's last opened directory, or string.Empty.</param>
		/// <param name="parentClosable">Used on Windows only to get a reference to the parent window that the dialog should belong to.</param>
		/// <returns>The folder the user selected, or <see langword="null"/>, if nothing was selected.</returns>
		Task<string?> BrowseForFolder(string initialFolder, ClosableViewModelBase parentClosable);

		string GetDisplayTextForFolder(string folder);

		void PreviewFile(string fileName);
	}

	/// <summary>
	/// Defines the results returned from a browse dialog - allows users to maintain compatibility across multiple platforms.
	/// Files on local disk <see cref="IMediaFileResult"/> in Windows/Desktop Layouts -> String
	/// Files on iOS -> NSUrl
	/// Files on Android -> Android.URI
	/// </summary>
	public interface IMediaFileResult
	{
		string FileExtension { get; }

		string FileName { get; }

		Stream GetStream();

		long GetFileSize();
	}
}
