/*
 * Bridges SmartEye RPC notifications to .NET events. Each SENotification value keeps one combined
 * EventHandler. The native subscription for a notification is made when its first handler is added
 * and dropped when its last handler is removed. Incoming notifications arrive through a single
 * static callback, which maps the name back to the enum and raises the matching handlers.
 */
using SyreVan.EyeGaze.Desktop.SmartEye.API;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
	public static class SENotifications
	{
		/// <summary>
		/// Pre-filled with a null entry for every enum value, so the indexers below never miss a
		/// key; a null entry means no handlers and no native subscription.
		/// </summary>
		static readonly Dictionary<SENotification, EventHandler> _eventHandlers = Enum.GetValues(typeof(SENotification))
			.OfType<SENotification>()
			.ToDictionary(n => n, n => (EventHandler)null);
		/// <summary>
		/// The same delegate instance is passed to every subscription and stays referenced by this
		/// static field.
		/// </summary>
		static readonly seNotificationCallback _seRpcNotificationCallback = new seNotificationCallback(SeRpcNotificationWrapperCallback);

		public static event EventHandler CalibrationApplied {
			add { AddEventHandler( SENotification.calibrationApplied, value ); }
			remove { RemoveEventHandler( SENotification.calibrationApplied, value ); }
		}

		public static event EventHandler IlluminationModeSet {
			add { AddEventHandler( SENotification.illuminationModeSet, value ); }
			remove { RemoveEventHandler( SENotification.illuminationModeSet, value ); }
		}

		static void AddEventHandler(SENotification notification, EventHandler value) {
			var wasRegistered = _eventHandlers[ notification ] != null;

			var existing = _eventHandlers[ notification ];

			_eventHandlers[ notification ] = existing + value;
			var isRegisteredNow = _eventHandlers[ notification ] != null;

			// Subscribes only when the delegate goes from null to non-null; adding a second
			// handler, or adding null, makes no RPC call.
			if( isRegisteredNow && wasRegistered == false ) {
				var message = "Attach " + notification + " event";
				SEWrapper.SeRpcSubscribeNotification( notification, _seRpcNotificationCallback, message );
			}
		}

		static void RemoveEventHandler(SENotification notification, EventHandler value) {
			var wasRegistered = _eventHandlers[ notification ] != null;

			var existing = _eventHandlers[ notification ];

			_eventHandlers[ notification ] = existing - value;
			var isRegisteredNow = _eventHandlers[ notification ] != null;

			// Mirrors the add path: unsubscribes only when the last handler is gone, so removing a
			// handler that was never added makes no call.
			if( isRegisteredNow == false && wasRegistered ) {
				var message = "Detach " + notification + " event";
				SEWrapper.SeRpcUnsubscribeNotification( notification, message );
			}
		}

		static void SeRpcNotificationWrapperCallback(string notificationName, string notificationParams, IntPtr context) {
			// The incoming name must match an enum member name exactly, since this overload is
			// case-sensitive; handlers get a null sender and empty args.
			if( Enum.TryParse<SENotification>( notificationName, out var notificationId ) ) {
				var eventHandler = _eventHandlers[ notificationId ];
				eventHandler?.Invoke( null, EventArgs.Empty );
				return;
			}

			Logger.Instance.Error( "Failed to parse \""+notificationName+"\" from incoming SeRpcNotificationWrapperCallback" );
		}
	}
}
