/*
 * Throws a deliberate exception when the viewer moves to a grid whose name exactly matches a fixed
 * trigger string, so that crash handling can be exercised on demand.
 * DeliberateCrashPlugInDefinition creates the plug-in, and OnGridChanged, its only override, makes
 * the check. The thrown TestingException is filled with values of several kinds so that anything
 * reading it meets them all.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Input.Grids;
using SyreVan.Grids.Input.Partitioning;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.DeliberateCrash
{
	public class DeliberateCrashPlugIn : PlugInBase
	{
		#region TestingException

		/// <summary>
		/// Carries properties of several kinds, including one whose getter always throws, so code
		/// that reads an exception's public properties meets strings, numbers, booleans, nested
		/// objects and a failing getter.
		/// </summary>
		public class TestingException : Exception
		{
			public TestingException(string message) : base(message) { }

			public string StringProperty
			{
				get;
				set;
			}
			public int IntProperty
			{
				get;
				set;
			}
			public double DoubleProperty
			{
				get;
				set;
			}
			public bool BoolProperty
			{
				get;
				set;
			}
			public object ObjectProperty
			{
				get;
				set;
			}

			/// <summary>
			/// Has no setter and throws on every read, so any reader of this property must cope
			/// with a getter that fails.
			/// </summary>
			public object ObjectPropertyThatThrows
			{
				get
				{
					throw new Exception("Property that throws");
				}
			}
		}
		#endregion TestingException

		private const string _deliberateCrashTriggerName = "E942F630-E892-441F-B94A-4FEDB236BD6C";

		#region Constructors

		public DeliberateCrashPlugIn(DeliberateCrashPlugInDefinition definition, GridViewer gridViewer)
			: base(definition, gridViewer)
		{
		}
		#endregion Constructors

		#region PlugInBase Overrides
		protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
		{
			// String == is an ordinal, case-sensitive comparison, so only a grid named exactly
			// like the trigger constant causes the crash.
			if (this.GridViewer.Grid.Name == _deliberateCrashTriggerName)
			{
				// ObjectProperty nests seven anonymous objects through Inner. The Data dictionary
				// gets a string key, an int key and an anonymous-object key.
				// ObjectPropertyThatThrows is left to throw when read.
				throw new TestingException("Deliberate crash, please ignore")
				{
					StringProperty = "Hello",
					BoolProperty = true,
					ObjectProperty = new
					{
						Message = "Help!",
						Inner = new
						{
							Message = "Help!",
							Inner = new
							{
								Message = "Help!",
								Inner = new
								{
									Message = "Help!",
									Inner = new
									{
										Message = "Help!",
										Inner = new
										{
											Message = "Help!",
											Inner = new { Message = "Help!" }
										}
									}
								}
							}
						}
					},
					DoubleProperty = 2.0,
					IntProperty = 120,
					Data =
					{
						{ "string key", "string value" },
						{ 1, new { PropertyName = "property value" } },
						{ new { PropertyName = "property value" }, true }
					}
				};
			}
		}
		#endregion PlugInBase Overrides
	}
}
