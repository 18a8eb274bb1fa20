/*
 * Defines one shared command that points music and video cells at a folder of videos. Besides what
 * the folder base class supplies, it adds a "playwait" parameter that holds a CommandExecutionType
 * (default SynchronousSingleActivationNonBlocking), which controls how playback waits. The static
 * accessors read and write that parameter.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.MediaPlayer.AutoContentCells;
using SyreVan.Translation;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.PlugIns.MediaPlayer.CommandDefinitions
{
	public class SetVideoFolderCommandDefinition : SetFolderCommandDefinitionBase
	{
		/// <summary>
		/// Protected so subclasses can refer to it; it must match the key used in
		/// FolderParameterDefinitions.
		/// </summary>
		protected const String PlayWaitParameterKey = "playwait";

		private static SetVideoFolderCommandDefinition _instance;
		public static SetVideoFolderCommandDefinition Instance
		{
			get
			{
				return _instance ??= new SetVideoFolderCommandDefinition();
			}
		}

		private SetVideoFolderCommandDefinition() { }

		public static CommandExecutionType GetPlayWait(ParameterDictionary parameters)
		{
			return (CommandExecutionType)parameters[PlayWaitParameterKey].Value;  // if this is not of type CommandExecutionType, give an exception
		}

		/// <summary>
		/// Stores the enum value as it is, and GetPlayWait casts it back.
		/// </summary>
		public static void SetPlayWait(ParameterDictionary parameters, CommandExecutionType value)
		{
			parameters[PlayWaitParameterKey].Value = value;
		}

		/// <summary>
		/// Sealed; this adds only the wait parameter, and the folder parameters come from the base
		/// class.
		/// </summary>
		protected sealed override IEnumerable<ParameterDefinition> FolderParameterDefinitions
		{
			get
			{
				yield return new WaitParameterDefinition(PlayWaitParameterKey, CommandExecutionType.SynchronousSingleActivationNonBlocking);
			}
		}


		public override string ID { get => "MusicVideo.SetVideoFolder"; }

		public override string DisplayName => "Videos folder".T( "Media Player");

		public override string DisplayShortDescription => "Display videos from a folder on your computer.".T( "Media Player");

		public override string DisplayDescription => "Display videos from a folder on your computer in music and video auto content cells.".T("Media Player");

		public override CommandCategory Category => CommandCategories.MusicVideo;

		/// <summary>
		/// Places this command after those with lower sort indexes, such as 21 or 14.
		/// </summary>
		public override int SortIndex => 38;

		protected sealed override IEnumerable<String> GetSymbolReferences(String language)
		{
			yield return "folder_video.wmf";
		}
	}
}
