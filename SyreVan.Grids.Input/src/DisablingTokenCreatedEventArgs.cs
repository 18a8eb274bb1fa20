/*
 * Event data that carries an optional access method value; the parameterless constructor leaves it
 * null and nothing sets it afterwards.
 */
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;

namespace SyreVan.Grids.Input
{
	public class DisablingTokenCreatedEventArgs : EventArgs
	{
		public UserAccessMethodType? AccessToIgnoreCancellation { get; }

		public DisablingTokenCreatedEventArgs()
		{
		}

		public DisablingTokenCreatedEventArgs(UserAccessMethodType? accessToIgnoreCancellation)
		{
			AccessToIgnoreCancellation = accessToIgnoreCancellation;
		}
	}
}
