/*
 * Builds a fixed, ordered catalogue of command categories once, when the type is first used, and
 * returns single entries through one read-only property per category. The static constructor
 * creates every entry and registers each one through a local helper. The helper stamps the entry's
 * sort position and stores it under its string identifier. Child entries get their parent as a
 * constructor argument, and the constructor fetches that parent through the same public
 * properties, so a parent must be registered before any of its children. Private identifier
 * constants tie each property to exactly one dictionary key, and nothing in the class writes to
 * the dictionary after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage;
using SyreVan.Translation;
using SyreVan.Grids.Commands;

namespace SyreVan.Grids.Storage.Grid3.Common
{
	public static class CommandCategories
	{
		/// <summary>
		/// Maps each category identifier string to its single CommandCategory instance. Only the
		/// static constructor fills it; All and every named property read it. A key that was never
		/// registered shows up as a KeyNotFoundException from the property that asks for it.
		/// </summary>
		private static Dictionary<string, CommandCategory> _commandCategories;

		/// <summary>
		/// Runs once, before the first access to any member. Any exception here is wrapped in a
		/// TypeInitializationException, and the class stays unusable afterwards; examples are a
		/// duplicate identifier or a parent read before it is registered. Each StringTranslator.T
		/// call and the PlatformUtility.AppName read below happen only at this moment and are not
		/// re-run later.
		/// </summary>
		static CommandCategories()
		{
			// Must be assigned before the first add call and before any parent property is read
			// below, since both go through this field.
			_commandCategories = new Dictionary<string, CommandCategory>();

			// SortOrder is set from Count before Add runs, so each category gets its position in
			// the sequence of add calls: the first receives 0, the second 1, and so on.
			Action<CommandCategory> add = delegate(CommandCategory c)
			{
				// ReallyUseful goes into an empty dictionary and gets 0, Actions gets 1, Chat 2
				// and WordList 3. Moving any add line renumbers every category after it.
				c.SortOrder = _commandCategories.Count();
                // Dictionary.Add rejects a repeated identifier with an ArgumentException, so no
                // two categories can share a key. Display names are not checked and may repeat.
                _commandCategories.Add(c.ID, c);
			};

			// Top-level entries use the five-argument form with a colour, an icon file name and a
			// flag. This first entry is the only one that passes false for the flag, and it holds
			// SortOrder 0.
			add.Invoke(new CommandCategory(ReallyUsefulCategoryId, StringTranslator.T("Favourites", "Command Categories"), CommandColors.Valencia, "question.wmf", false));

			// The "Actions" entry registered here is what WorkspaceActions returns. It must come
			// before the seven child lines that follow, because each of them reads
			// WorkspaceActions; putting it after them would throw during type initialisation.
			add.Invoke(new CommandCategory(ActionsCategoryId, StringTranslator.T("Chat and writing", "Command Categories"), CommandColors.Valencia, "sentence.wmf", true));
			// Child entries pass their parent first, and the parent link comes only from that
			// argument, not from the identifier text. Here the identifier constant also serves as
			// the source text for the translator, so changing its value changes both the key and
			// the text sent for translation.
			add.Invoke(new CommandCategory(WorkspaceActions, ChatCategoryId, StringTranslator.T(ChatCategoryId, "Command Categories"), CommandColors.Mariner));
			add.Invoke(new CommandCategory(WorkspaceActions, WordListCategoryId, StringTranslator.T("Word list", "Command Categories"), CommandColors.Mariner));
			// Prediction is registered before AutoContent, so it gets SortOrder 4 and AutoContent
			// gets 5, the reverse of the order their properties are declared in.
			add.Invoke(new CommandCategory(WorkspaceActions, AutoContentPredictionCategoryId, StringTranslator.T("Prediction", "Command Categories"), CommandColors.Mariner));
			add.Invoke(new CommandCategory(WorkspaceActions, AutoContentCategoryId, StringTranslator.T("Auto content", "Command Categories"), CommandColors.Mariner));
			add.Invoke(new CommandCategory(WorkspaceActions, ActionsEditingCategoryId, StringTranslator.T("Editing", "Command Categories"), CommandColors.Mariner));
			add.Invoke(new CommandCategory(WorkspaceActions, VerbsCategoryId, StringTranslator.T(VerbsCategoryId, "Command Categories"), CommandColors.Mariner));
			add.Invoke(new CommandCategory(WorkspaceActions, NounsCategoryId, StringTranslator.T(NounsCategoryId, "Command Categories"), CommandColors.Mariner));

			// Navigation has SortOrder 9 and no children; the next group starts at 10 with
			// Recordings.
			add.Invoke(new CommandCategory(NavigationCategoryId, StringTranslator.T("Jumps", "Command Categories"), CommandColors.Mariner, "jump_home.wmf", true));

            // Recordings must precede MessageBanking, whose parent is read through the Recordings
            // property on the next line.
            add.Invoke(new CommandCategory(RecordingsCategoryId, StringTranslator.T(RecordingsCategoryId, "Command Categories"), CommandColors.Sun, "recording.wmf", true));
            // MessageBanking's identifier has no "Recordings" prefix, unlike Phone_Log or
            // Sms_Workspace. Lookups use only the exact key string, so the two naming styles work
            // the same.
            add.Invoke(new CommandCategory(Recordings, MessageBankingCategoryId, StringTranslator.T("Message banking", "Command Categories"), CommandColors.Mariner));

			add.Invoke(new CommandCategory(PhotosCameraCategoryId, StringTranslator.T("Camera and photos", "Command Categories"), CommandColors.NeonCarrot, "camera.wmf", true));
			// Children of PhotosCamera, ClockTimer, WebBrowser and the later groups use the
			// three-argument form with no colour. The Actions children and MessageBanking pass
			// Mariner explicitly. What the shorter form uses instead is decided by
			// CommandCategory, not here.
			add.Invoke(new CommandCategory(PhotosCamera, CameraCategoryId, StringTranslator.T(CameraCategoryId, "Command Categories")));
			add.Invoke(new CommandCategory(PhotosCamera, PhotosCategoryId, StringTranslator.T(PhotosCategoryId, "Command Categories")));

			// MusicVideoSound, like Calculator, Navigation, Contacts, Symoji, Whiteboard and
			// ReallyUseful, has no child entry naming it as parent.
			add.Invoke(new CommandCategory(MusicVideoSoundCategoryId, StringTranslator.T("Music and video", "Command Categories"), CommandColors.Sun, "music.wmf", true));

			add.Invoke(new CommandCategory(CalculatorCategoryId, StringTranslator.T(CalculatorCategoryId, "Command Categories"), CommandColors.Turbo, "calculator.wmf", true));

			add.Invoke(new CommandCategory(ClockTimerCategoryId, StringTranslator.T("Clock and timer", "Command Categories"), CommandColors.TerraCotta, "clock.wmf", true));
			add.Invoke(new CommandCategory(ClockTimer, ClockCategoryId, StringTranslator.T(ClockCategoryId, "Command Categories")));
			add.Invoke(new CommandCategory(ClockTimer, TimerCategoryId, StringTranslator.T(TimerCategoryId, "Command Categories")));

			add.Invoke(new CommandCategory(WebBrowserCategoryId, StringTranslator.T("Web browser", "Command Categories"), CommandColors.IronGray, "world.wmf", true));
			// The browser children are added as address, view, links, favourites, accessible
			// websites, so their SortOrder values run 21 to 25 after the parent's 20. The
			// properties below declare them in a different order.
			add.Invoke(new CommandCategory(WebBrowser, WebBrowserAddressCategoryId, StringTranslator.T("Web address and search", "Command Categories")));
			add.Invoke(new CommandCategory(WebBrowser, WebBrowserViewCategoryId, StringTranslator.T("Web page view", "Command Categories")));
			add.Invoke(new CommandCategory(WebBrowser, WebBrowserLinksCategoryId, StringTranslator.T("Web page links", "Command Categories")));
			add.Invoke(new CommandCategory(WebBrowser, WebBrowserFavouritesCategoryId, StringTranslator.T("Web favourites", "Command Categories")));
			add.Invoke(new CommandCategory(WebBrowser, WebBrowserAccessibleWebsitesCategoryId, StringTranslator.T("Accessible websites", "Command Categories")));

			add.Invoke(new CommandCategory(WordProcessorCategoryId, StringTranslator.T("Word processor", "Command Categories"), CommandColors.Mariner, "text_1.wmf", true));
			add.Invoke(new CommandCategory(WordProcessor, WordProcessorDocumentsCategoryId, StringTranslator.T("Documents", "Command Categories")));

			add.Invoke(new CommandCategory(PhoneCategoryId, StringTranslator.T(PhoneCategoryId, "Command Categories"), CommandColors.ChateauGreen, "phone_up.wmf", true));
			add.Invoke(new CommandCategory(Phone, PhoneLogCategoryId, StringTranslator.T("Phone call log", "Command Categories")));

			add.Invoke(new CommandCategory(SmsCategoryId, StringTranslator.T("SMS", "Command Categories"), CommandColors.MountainMeadow, "sms-message.wmf", true));
			// Sms is 30 and Sms_Workspace 31, just as Email and Email_Workspace follow as 32 and
			// 33; each parent directly precedes its single child.
			add.Invoke(new CommandCategory(Sms, SmsWorkspaceCategoryId, StringTranslator.T("Compose SMS", "Command Categories")));

			add.Invoke(new CommandCategory(EmailCategoryId, StringTranslator.T(EmailCategoryId, "Command Categories"), CommandColors.PersianGreen, "mail.wmf", true));
			add.Invoke(new CommandCategory(Email, EmailWorkspaceCategoryId, StringTranslator.T("Compose email", "Command Categories")));

			add.Invoke(new CommandCategory(ContactsCategoryId, StringTranslator.T("Contacts editor", "Command Categories"), CommandColors.CuriousBlue, "contact.wmf", true));

			add.Invoke(new CommandCategory(SymojiCategoryId, StringTranslator.T(SymojiCategoryId, "Command Categories"), CommandColors.OrangePeel, "symoji.wmf", true));

			// This icon name ends in .emf where the other top-level entries use .wmf. This class
			// only hands the string to the constructor.
			add.Invoke(new CommandCategory(WhiteboardCategoryId, StringTranslator.T(WhiteboardCategoryId, "Command Categories"), CommandColors.Seafoam, "whiteboard.emf", true));

			add.Invoke(new CommandCategory(InteractiveLearningCategoryId, StringTranslator.T("Interactive learning", "Command Categories"), CommandColors.Fern, "apple.wmf", true));
			add.Invoke(new CommandCategory(InteractiveLearning, InteractiveLearningActivationCategoryId, StringTranslator.T("Activation", "Command Categories")));

			add.Invoke(new CommandCategory(ComputerControlCategoryId, StringTranslator.T("Computer control", "Command Categories"), CommandColors.PictonBlue, "laptop.wmf", true));
			add.Invoke(new CommandCategory(ComputerControl, ComputerControlProgramsControlCategoryId, StringTranslator.T("Programs", "Command Categories")));
			add.Invoke(new CommandCategory(ComputerControl, ComputerControlKeyboardControlCategoryId, StringTranslator.T("Keyboard control", "Command Categories")));
			add.Invoke(new CommandCategory(ComputerControl, ComputerControlMouseControlCategoryId, StringTranslator.T("Mouse control", "Command Categories")));
            // DirectMouse is labelled "Dwell mouse control" and IndirectMouse "Immediate mouse
            // control". Only the label is translated; the key stays exactly as written in the
            // constant.
            add.Invoke(new CommandCategory(ComputerControl, ComputerControlDirectMouseControlCategoryId, StringTranslator.T("Dwell mouse control", "Command Categories")));
            add.Invoke(new CommandCategory(ComputerControl, ComputerControlIndirectMouseControlCategoryId, StringTranslator.T("Immediate mouse control", "Command Categories")));
            add.Invoke(new CommandCategory(ComputerControl, ComputerControlGlideMouseControlCategoryId, StringTranslator.T("Glide mouse", "Command Categories")));
            add.Invoke(new CommandCategory(ComputerControl, ComputerControlWindowsControlCategoryId, StringTranslator.T("Window control", "Command Categories")));
			// The nine ComputerControl children take SortOrder 40 to 48 in this line order.
			// Keyboard comes second here, though its property is declared after the three mouse
			// variants.
			add.Invoke(new CommandCategory(ComputerControl, ComputerControlGridWindowControlCategoryId, StringTranslator.T("Grid window control", "Command Categories")));
			add.Invoke(new CommandCategory(ComputerControl, ComputerControlPowerControlCategoryId, StringTranslator.T("Power", "Command Categories")));

			add.Invoke(new CommandCategory(EnvironmentControlCategoryId, StringTranslator.T("Environment control", "Command Categories"), CommandColors.Wisteria, "ecu.wmf", true));
			add.Invoke(new CommandCategory(EnvironmentControl, EnvironmentControlAccessoryCategoryId, StringTranslator.T("Accessory control", "Command Categories")));
			add.Invoke(new CommandCategory(EnvironmentControl, EnvironmentControlAccessorySelectionCategoryId, StringTranslator.T("Accessory selection", "Command Categories")));
			add.Invoke(new CommandCategory(EnvironmentControl, EnvironmentControlQueueCategoryId, StringTranslator.T("Queued actions", "Command Categories")));
			// This child reuses its parent's label "Environment control" but is a separate entry
			// under EnvironmentControl_Custom. Only the identifiers have to differ.
			add.Invoke(new CommandCategory(EnvironmentControl, EnvironmentControlCustomCategoryId, StringTranslator.T("Environment control", "Command Categories")));

			add.Invoke(new CommandCategory(SpeechCategoryId, StringTranslator.T("Speech settings", "Command Categories"), CommandColors.Chambray, "speak_all.wmf", true));
			add.Invoke(new CommandCategory(Speech, SpeechPublicVoiceCategoryId, StringTranslator.T("Speaking", "Command Categories")));
			add.Invoke(new CommandCategory(Speech, SpeechPrivateVoiceCategoryId, StringTranslator.T("Audio feedback", "Command Categories")));

			add.Invoke(new CommandCategory(AccessCategoryId, StringTranslator.T("Access settings", "Command Categories"), CommandColors.AlmondFrost, "touch.wmf", true));
			add.Invoke(new CommandCategory(Access, AccessPointerCategoryId, StringTranslator.T("Pointer", "Command Categories")));
			add.Invoke(new CommandCategory(Access, AccessTouchCategoryId, StringTranslator.T("Touch", "Command Categories")));
			add.Invoke(new CommandCategory(Access, AccessEyeGazeCategoryId, StringTranslator.T("Eye gaze", "Command Categories")));
			add.Invoke(new CommandCategory(Access, AccessSwitchesCategoryId, StringTranslator.T("Switches", "Command Categories")));
			add.Invoke(new CommandCategory(Access, AccessVoiceCategoryId, StringTranslator.T("Voice", "Command Categories")));

			// The label is built in two steps. First the "{0} settings" pattern is translated,
			// then PlatformUtility.AppName is substituted into it. A translation without {0}
			// silently drops the name, and one with an index above {0} makes string.Format throw a
			// FormatException during type initialisation.
			add.Invoke(new CommandCategory(Grid3CategoryId, string.Format(StringTranslator.T("{0} settings", "Command Categories"), PlatformUtility.AppName), CommandColors.Chambray, "grid3.wmf", true));
			// This is the last registration, so Grid3_Device carries the highest SortOrder, 64,
			// among the 65 entries.
			add.Invoke(new CommandCategory(Grid3, Grid3DeviceCategoryId, StringTranslator.T("Device settings", "Command Categories")));
		}

		/// <summary>
		/// Returns every registered category, children included, as the dictionary's value
		/// collection without copying it. Callers that need the intended sequence should order by
		/// SortOrder instead of relying on dictionary enumeration order.
		/// </summary>
		public static IEnumerable<CommandCategory> All
		{
			get
			{
				return _commandCategories.Values;
			}
		}

		/// <summary>
		/// Each named property is a plain indexer lookup on its identifier constant and returns the
		/// same instance on every call. The static constructor registers every key these properties
		/// use, so none of them throws once the type is initialised.
		/// </summary>
		public static CommandCategory Chat
		{
			get
			{
				return _commandCategories[ChatCategoryId];
			}
		}

		/// <summary>
		/// Returns the "Actions" entry, which is the parent of the chat, word list, prediction,
		/// auto content, editing, verbs and nouns categories. The constructor calls this getter
		/// while building those children.
		/// </summary>
		public static CommandCategory WorkspaceActions
		{
			get
			{
				return _commandCategories[ActionsCategoryId];
			}
		}

		/// <summary>
		/// The property name and the key differ: WorkspaceEditing reads "ActionsEditing", so
		/// searching for the key by the property name will not find it.
		/// </summary>
		public static CommandCategory WorkspaceEditing
		{
			get
			{
				return _commandCategories[ActionsEditingCategoryId];
			}
		}

		public static CommandCategory AutoContent
		{
			get
			{
				return _commandCategories[AutoContentCategoryId];
			}
		}

		public static CommandCategory AutoContentPrediction
		{
			get
			{
				return _commandCategories[AutoContentPredictionCategoryId];
			}
		}

		public static CommandCategory WordList
		{
			get
			{
				return _commandCategories[WordListCategoryId];
			}
		}

		public static CommandCategory Verbs
		{
			get
			{
				return _commandCategories[VerbsCategoryId];
			}
		}

		public static CommandCategory Nouns
		{
			get
			{
				return _commandCategories[NounsCategoryId];
			}
		}

		public static CommandCategory Navigation
		{
			get
			{
				return _commandCategories[NavigationCategoryId];
			}
		}

		public static CommandCategory WordProcessor
		{
			get
			{
				return _commandCategories[WordProcessorCategoryId];
			}
		}

		public static CommandCategory WordProcessorDocuments
		{
			get
			{
				return _commandCategories[WordProcessorDocumentsCategoryId];
			}
		}

		/// <summary>
		/// The constructor reads this getter as the parent for Camera and Photos; PhotosCamera's
		/// own key is "PhotosCamera".
		/// </summary>
		public static CommandCategory PhotosCamera
		{
			get
			{
				return _commandCategories[PhotosCameraCategoryId];
			}
		}

		public static CommandCategory Photos
		{
			get
			{
				return _commandCategories[PhotosCategoryId];
			}
		}

		public static CommandCategory Camera
		{
			get
			{
				return _commandCategories[CameraCategoryId];
			}
		}

		/// <summary>
		/// MusicVideo reads the "MusicVideoSound" key, whose value carries an extra word the
		/// property name lacks.
		/// </summary>
		public static CommandCategory MusicVideo
		{
			get
			{
				return _commandCategories[MusicVideoSoundCategoryId];
			}
		}

		public static CommandCategory ClockTimer
		{
			get
			{
				return _commandCategories[ClockTimerCategoryId];
			}
		}

		public static CommandCategory Clock
		{
			get
			{
				return _commandCategories[ClockCategoryId];
			}
		}

		public static CommandCategory Timer
		{
			get
			{
				return _commandCategories[TimerCategoryId];
			}
		}

		public static CommandCategory WebBrowser
		{
			get
			{
				return _commandCategories[WebBrowserCategoryId];
			}
		}

		public static CommandCategory WebBrowserView
		{
			get
			{
				return _commandCategories[WebBrowserViewCategoryId];
			}
		}

		public static CommandCategory WebBrowserAddress
		{
			get
			{
				return _commandCategories[WebBrowserAddressCategoryId];
			}
		}

		public static CommandCategory WebBrowserLinks
		{
			get
			{
				return _commandCategories[WebBrowserLinksCategoryId];
			}
		}

		public static CommandCategory WebBrowserFavourites
		{
			get
			{
				return _commandCategories[WebBrowserFavouritesCategoryId];
			}
		}

		public static CommandCategory WebBrowserAccessibleWebsites
		{
			get
			{
				return _commandCategories[WebBrowserAccessibleWebsitesCategoryId];
			}
		}

		public static CommandCategory Calculator
		{
			get
			{
				return _commandCategories[CalculatorCategoryId];
			}
		}

		public static CommandCategory Phone
		{
			get
			{
				return _commandCategories[PhoneCategoryId];
			}
		}

		public static CommandCategory PhoneLog
		{
			get
			{
				return _commandCategories[PhoneLogCategoryId];
			}
		}

		public static CommandCategory Sms
		{
			get
			{
				return _commandCategories[SmsCategoryId];
			}
		}

		public static CommandCategory SmsWorkspace
		{
			get
			{
				return _commandCategories[SmsWorkspaceCategoryId];
			}
		}

		public static CommandCategory Email
		{
			get
			{
				return _commandCategories[EmailCategoryId];
			}
		}

		public static CommandCategory EmailWorkspace
		{
			get
			{
				return _commandCategories[EmailWorkspaceCategoryId];
			}
		}

		public static CommandCategory Contacts
		{
			get
			{
				return _commandCategories[ContactsCategoryId];
			}
		}

		/// <summary>
		/// The constructor reads this getter nine times, as the parent argument for every entry in
		/// the ComputerControl group.
		/// </summary>
		public static CommandCategory ComputerControl
		{
			get
			{
				return _commandCategories[ComputerControlCategoryId];
			}
		}

		public static CommandCategory ComputerControlPrograms
		{
			get
			{
				return _commandCategories[ComputerControlProgramsControlCategoryId];
			}
		}

		public static CommandCategory ComputerControlMouse
		{
			get
			{
				return _commandCategories[ComputerControlMouseControlCategoryId];
			}
		}

        public static CommandCategory ComputerControlDirectMouse
        {
            get
            {
                return _commandCategories[ComputerControlDirectMouseControlCategoryId];
            }
        }

        public static CommandCategory ComputerControlIndirectMouse
        {
            get
            {
                return _commandCategories[ComputerControlIndirectMouseControlCategoryId];
            }
        }

        public static CommandCategory ComputerControlGlideMouse
        {
            get
            {
                return _commandCategories[ComputerControlGlideMouseControlCategoryId];
            }
        }

		public static CommandCategory ComputerControlKeyboard
		{
			get
			{
				return _commandCategories[ComputerControlKeyboardControlCategoryId];
			}
		}

        /// <summary>
        /// The property and constant names are plural, but the key value is singular,
        /// "ComputerControl_WindowControl". Only the value matters for lookups.
        /// </summary>
        public static CommandCategory ComputerControlWindows
        {
            get
            {
                return _commandCategories[ComputerControlWindowsControlCategoryId];
            }
        }

		public static CommandCategory ComputerControlGridWindow
		{
			get
			{
				return _commandCategories[ComputerControlGridWindowControlCategoryId];
			}
		}

		public static CommandCategory ComputerControlPower
		{
			get
			{
				return _commandCategories[ComputerControlPowerControlCategoryId];
			}
		}

		public static CommandCategory EnvironmentControl
		{
			get
			{
				return _commandCategories[EnvironmentControlCategoryId];
			}
		}

		/// <summary>
		/// The naming order is flipped relative to the key: AccessoryEnvironmentControl returns
		/// "EnvironmentControl_Accessory", and CustomEnvironmentControl further down returns
		/// "EnvironmentControl_Custom".
		/// </summary>
		public static CommandCategory AccessoryEnvironmentControl
		{
			get
			{
				return _commandCategories[EnvironmentControlAccessoryCategoryId];
			}
		}

		public static CommandCategory AccessorySelectionEnvironmentControl
		{
			get
			{
				return _commandCategories[EnvironmentControlAccessorySelectionCategoryId];
			}
		}

		public static CommandCategory EnvironmentControlQueue
		{
			get
			{
				return _commandCategories[EnvironmentControlQueueCategoryId];
			}
		}

		public static CommandCategory CustomEnvironmentControl
		{
			get
			{
				return _commandCategories[EnvironmentControlCustomCategoryId];
			}
		}

		public static CommandCategory Speech
		{
			get
			{
				return _commandCategories[SpeechCategoryId];
			}
		}

		public static CommandCategory SpeechPublicVoice
		{
			get
			{
				return _commandCategories[SpeechPublicVoiceCategoryId];
			}
		}

		public static CommandCategory SpeechPrivateVoice
		{
			get
			{
				return _commandCategories[SpeechPrivateVoiceCategoryId];
			}
		}

		/// <summary>
		/// The constructor reads this getter as the parent for the five Access entries: pointer,
		/// touch, eye gaze, switches and voice.
		/// </summary>
		public static CommandCategory Access
		{
			get
			{
				return _commandCategories[AccessCategoryId];
			}
		}

		public static CommandCategory AccessPointer
		{
			get
			{
				return _commandCategories[AccessPointerCategoryId];
			}
		}

		public static CommandCategory AccessTouch
		{
			get
			{
				return _commandCategories[AccessTouchCategoryId];
			}
		}

		public static CommandCategory AccessEyeGaze
		{
			get
			{
				return _commandCategories[AccessEyeGazeCategoryId];
			}
		}

		public static CommandCategory AccessSwitches
		{
			get
			{
				return _commandCategories[AccessSwitchesCategoryId];
			}
		}

		public static CommandCategory AccessVoice
		{
			get
			{
				return _commandCategories[AccessVoiceCategoryId];
			}
		}

		public static CommandCategory Grid3
		{
			get
			{
				return _commandCategories[Grid3CategoryId];
			}
		}

		public static CommandCategory Grid3Device
		{
			get
			{
				return _commandCategories[Grid3DeviceCategoryId];
			}
		}

		/// <summary>
		/// ReallyUseful is the entry labelled "Favourites". It is separate from
		/// WebBrowserFavourites, which is a child of WebBrowser with its own key.
		/// </summary>
		public static CommandCategory ReallyUseful
		{
			get
			{
				return _commandCategories[ReallyUsefulCategoryId];
			}
		}

        public static CommandCategory InteractiveLearning
        {
            get
            {
                return _commandCategories[InteractiveLearningCategoryId];
            }
        }

        public static CommandCategory InteractiveLearningActivation
        {
            get
            {
                return _commandCategories[InteractiveLearningActivationCategoryId];
            }
        }

        /// <summary>
        /// The constructor reads this getter as the parent argument when it registers
        /// MessageBanking.
        /// </summary>
        public static CommandCategory Recordings
        {
            get
            {
                return _commandCategories[RecordingsCategoryId];
            }
        }

        public static CommandCategory MessageBanking
        {
            get
            {
                return _commandCategories[MessageBankingCategoryId];
            }
        }

        public static CommandCategory Symoji
        {
            get
            {
                return _commandCategories[SymojiCategoryId];
            }
        }

        public static CommandCategory Whiteboard
        {
            get
            {
                return _commandCategories[WhiteboardCategoryId];
            }
        }

		/// <summary>
		/// These constants are compile-time values, so declaring them after the static constructor
		/// that uses them has no effect. The string value, not the constant name, is the dictionary
		/// key, and every value must be unique or Add throws during initialisation.
		/// </summary>
		private const string ChatCategoryId = "Chat";

		/// <summary>
		/// "Actions" is the key behind WorkspaceActions. Its editing child is "ActionsEditing",
		/// with no underscore separator like the one used in WebBrowser_View.
		/// </summary>
		private const string ActionsCategoryId = "Actions";
		private const string ActionsEditingCategoryId = "ActionsEditing";

		private const string AutoContentCategoryId = "AutoContent";
		private const string AutoContentPredictionCategoryId = "AutoContentPrediction";

		private const string WordListCategoryId = "WordList";

		private const string NavigationCategoryId = "Navigation";

		private const string WordProcessorCategoryId = "WordProcessor";
		private const string WordProcessorDocumentsCategoryId = "WordProcessorDocuments";

		private const string VerbsCategoryId = "Verbs";

		private const string NounsCategoryId = "Nouns";

		private const string PhotosCameraCategoryId = "PhotosCamera";
		private const string PhotosCategoryId = "Photos";
		private const string CameraCategoryId = "Camera";

		private const string MusicVideoSoundCategoryId = "MusicVideoSound";

		private const string ClockTimerCategoryId = "ClockTimer";
		private const string ClockCategoryId = "Clock";
		private const string TimerCategoryId = "Timer";

		private const string WebBrowserCategoryId = "WebBrowser";
		/// <summary>
		/// The browser children follow a Parent_Child pattern with an underscore. Nothing in this
		/// class parses that pattern; parent links come only from the constructor argument.
		/// </summary>
		private const string WebBrowserViewCategoryId = "WebBrowser_View";
		private const string WebBrowserAddressCategoryId = "WebBrowser_Address";
		private const string WebBrowserLinksCategoryId = "WebBrowser_Links";
		private const string WebBrowserFavouritesCategoryId = "WebBrowser_Favourites";
		private const string WebBrowserAccessibleWebsitesCategoryId = "WebBrowser_AccessibleWebsites";

		private const string CalculatorCategoryId = "Calculator";

		private const string PhoneCategoryId = "Phone";
		private const string PhoneLogCategoryId = "Phone_Log";

		private const string SmsCategoryId = "Sms";
		private const string SmsWorkspaceCategoryId = "Sms_Workspace";

		private const string EmailCategoryId = "Email";
		private const string EmailWorkspaceCategoryId = "Email_Workspace";

		private const string ContactsCategoryId = "Contacts";

		private const string SpeechCategoryId = "Speech";

		private const string AccessCategoryId = "Access";
		private const string AccessPointerCategoryId = "Access_Pointer";
		private const string AccessTouchCategoryId = "Access_Touch";
		private const string AccessEyeGazeCategoryId = "Access_EyeGaze";
		private const string AccessSwitchesCategoryId = "Access_Switches";
		private const string AccessVoiceCategoryId = "Access_Voice";

		/// <summary>
		/// These keys belong to the Speech group, though they are declared after the Access keys;
		/// the declaration order here has no effect on SortOrder, which follows only the add calls.
		/// </summary>
		private const string SpeechPublicVoiceCategoryId = "Speech_Public";
		private const string SpeechPrivateVoiceCategoryId = "Speech_Private";

		private const string ComputerControlCategoryId = "ComputerControl";
		private const string ComputerControlProgramsControlCategoryId = "ComputerControl_Programs";
		private const string ComputerControlMouseControlCategoryId = "ComputerControl_MouseControl";
        private const string ComputerControlDirectMouseControlCategoryId = "ComputerControl_DirectMouseControl";
        private const string ComputerControlIndirectMouseControlCategoryId = "ComputerControl_IndirectMouseControl";
        private const string ComputerControlGlideMouseControlCategoryId = "ComputerControl_GlideMouseControl";
		private const string ComputerControlKeyboardControlCategoryId = "ComputerControl_KeyboardControl";
		private const string ComputerControlWindowsControlCategoryId = "ComputerControl_WindowControl";
		private const string ComputerControlGridWindowControlCategoryId = "ComputerControl_GridWindowControl";
		private const string ComputerControlPowerControlCategoryId = "ComputerControl_Power";

		private const string EnvironmentControlCategoryId = "EnvironmentControl";
		private const string EnvironmentControlAccessoryCategoryId = "EnvironmentControl_Accessory";
		private const string EnvironmentControlAccessorySelectionCategoryId = "EnvironmentControl_AccessorySelection";
		private const string EnvironmentControlQueueCategoryId = "EnvironmentControl_Queue";
		private const string EnvironmentControlCustomCategoryId = "EnvironmentControl_Custom";

		/// <summary>
		/// Grid3 is the key behind the label built from PlatformUtility.AppName, and its single
		/// child is Grid3_Device.
		/// </summary>
		private const string Grid3CategoryId = "Grid3";
		private const string Grid3DeviceCategoryId = "Grid3_Device";

		private const string ReallyUsefulCategoryId = "ReallyUseful";

        /// <summary>
        /// InteractiveLearning and InteractiveLearning_Activation are registered as 37 and 38,
        /// between Whiteboard and ComputerControl.
        /// </summary>
        private const string InteractiveLearningCategoryId = "InteractiveLearning";
        private const string InteractiveLearningActivationCategoryId = "InteractiveLearning_Activation";

        private const string RecordingsCategoryId = "Recordings";
        private const string MessageBankingCategoryId = "MessageBanking";

        private const string SymojiCategoryId = "Symoji";

        private const string WhiteboardCategoryId = "Whiteboard";
	}
}
