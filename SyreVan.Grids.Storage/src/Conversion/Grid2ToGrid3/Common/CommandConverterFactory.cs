/*
 * Supplies the command converters for the Grid2-to-Grid3 conversion as one lazily built sequence.
 * Plain one-to-one renames use SingleCommandConverter with an old and a new identifier.
 * Identifiers given no new identifier use ObsoleteG2CommandConverter. Every other command has its
 * own converter class, constructed here without arguments. Because the method is an iterator,
 * nothing is built until a caller enumerates the result, and each enumeration constructs fresh
 * instances in the written order. The class keeps no state, so callers need no setup and no
 * particular call order.
 */
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common.CommandConverters;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;

/// <summary>
/// Static and stateless: the only member is the iterator below, so it holds no cache or registry
/// that could be shared or go stale between conversions.
/// </summary>
public static class CommandConverterFactory
{
	/// <summary>
	/// The yield-based body runs only during enumeration, and each new enumeration restarts it from
	/// the top. Enumerating twice therefore yields two separate sets of converter objects, and a
	/// caller that stops early never constructs the later entries. Callers that need a single
	/// shared set should materialise the sequence once, for example with ToList.
	/// </summary>
	public static IEnumerable<CommandConverter> CreateCommandConverters()
	{
		// These first five converter classes take no arguments, so whatever identifiers they
		// recognise and produce is fixed inside their classes, not configured by this list.
		yield return new TypeCommandConverter();
		yield return new AutoCellsCommandConverter();
		yield return new DwellCommandConverter();
		yield return new DtmfCommandConverter();
		yield return new MediaOpenFileConverter();

		// obsolete commands
		yield return new ObsoleteG2CommandConverter("workspace.default");
		yield return new ObsoleteG2CommandConverter("workspace.text");
		yield return new ObsoleteG2CommandConverter("workspace.chat");
		yield return new ObsoleteG2CommandConverter("workspace.symbolwriter");
		yield return new ObsoleteG2CommandConverter("workspace.email");
		yield return new ObsoleteG2CommandConverter("workspace.sms");
		yield return new ObsoleteG2CommandConverter("workspace.skype");
		yield return new ObsoleteG2CommandConverter("workspace.contacts");
		yield return new ObsoleteG2CommandConverter("workspace.wordprocessor");
		yield return new ObsoleteG2CommandConverter("workspace.web");
		yield return new ObsoleteG2CommandConverter("workspace.music");
		yield return new ObsoleteG2CommandConverter("workspace.dvd");
		yield return new ObsoleteG2CommandConverter("workspace.calculator");
		yield return new ObsoleteG2CommandConverter("workspace.clock");
		yield return new ObsoleteG2CommandConverter("workspace.settings");
		yield return new ObsoleteG2CommandConverter("workspace.webcam");
		yield return new ObsoleteG2CommandConverter("workspace.photos");
		yield return new ObsoleteG2CommandConverter("workspace.environmentcontrol");
		yield return new ObsoleteG2CommandConverter("workspace.osk");
		yield return new ObsoleteG2CommandConverter("workspace.programcontrol");

		// Thirteen argument-free GenericAction converters follow, one per action, written in
		// alphabetical order of their class names.
		yield return new GenericActionContactsCommandConverter();
		yield return new GenericActionDeleteCommandConverter();
		yield return new GenericActionDownCommandConverter();
		yield return new GenericActionEditCommandConverter();
		yield return new GenericActionLeftCommandConverter();
		yield return new GenericActionNewCommandConverter();
		yield return new GenericActionOpenCommandConverter();
		yield return new GenericActionReplyCommandConverter();
		yield return new GenericActionRightCommandConverter();
		yield return new GenericActionSaveCommandConverter();
		yield return new GenericActionSendCommandConverter();
		yield return new GenericActionShowListCommandConverter();
		yield return new GenericActionUpCommandConverter();

		// SingleCommandConverter takes the Grid 2 identifier first, in lowercase dotted form, and
		// the Grid 3 identifier second, in dotted PascalCase form. For example, "action.print" is
		// paired with "Action.Print". Most calls pass reportError: false explicitly.
		yield return new SingleCommandConverter("action.print", "Action.Print", reportError: false);

		// These two calls omit reportError and so take the constructor's default for that
		// parameter, unlike most of the list. The same applies to clipboard.copy and action.clear
		// further down.
		yield return new SingleCommandConverter("jump.home", "Jump.Home");
		yield return new SingleCommandConverter("jump.back", "Jump.Back");
		// Grid jumps that carry a target, bookmarks and pins each use their own converter class.
		// The simple jump.home and jump.back commands need only a string pair.
		yield return new JumpToGridCommandConverter();
		yield return new BookmarkCommandConverter();
		yield return new PinCommandConverter();
		// The Grid 3 identifier need not echo the Grid 2 wording. Here "jump.sticky" becomes
		// "Jump.PreventSelfClosing", so each pair has to be read as written rather than inferred
		// from the old name.
		yield return new SingleCommandConverter("jump.sticky", "Jump.PreventSelfClosing", reportError: false);

		// Speak has a dedicated converter, while the other three speech commands here are plain
		// renames into the Speech prefix. Note that "speaknow" has no dotted prefix in Grid 2.
		yield return new SpeakCommandConverter();
		yield return new SingleCommandConverter("action.speakclipboard", "Speech.SpeakClipboard", reportError: false);
		yield return new SingleCommandConverter("speaknow", "Speech.SpeakNow", reportError: false);
		yield return new SingleCommandConverter("action.stopspeaking", "Speech.Stop", reportError: false);

		// The symbol commands have renamed targets, while the two suggestion commands that follow
		// are left without any Grid 3 identifier.
		yield return new SingleCommandConverter("action.nextsymbol", "Action.NextSymbol", reportError: false);
		yield return new SingleCommandConverter("action.clearsymbol", "Action.RemoveSymbol", reportError: false);
		// Obsolete identifiers are interleaved with their feature area rather than kept in one
		// block, so the list order follows topic and not converter kind.
		yield return new ObsoleteG2CommandConverter("action.nextsuggestion");
		yield return new ObsoleteG2CommandConverter("action.clearsuggestion");

		// Clipboard commands move from a "clipboard." prefix to the Action prefix, for example
		// "clipboard.paste" to "Action.Paste".
		yield return new SingleCommandConverter("clipboard.copy", "Action.Copy");
		yield return new SingleCommandConverter("clipboard.paste", "Action.Paste", reportError: false);

		// "action.undo" is paired with "Action.UndoClear", not a generic undo, so the target is
		// narrower than the source name suggests.
		yield return new SingleCommandConverter("action.clear", "Action.Clear");
		yield return new SingleCommandConverter("action.undo", "Action.UndoClear", reportError: false);

		// Phrase storage and phrase setting each use their own argument-free converter class.
		yield return new SaveStorePhraseCommandConverter();
		yield return new SetPhraseCommandConverter();

		// These eight cursor-movement commands keep the Action prefix and only expand the word.
		// For example, "action.prevword" becomes "Action.PreviousWord" and "action.documentstart"
		// becomes "Action.DocumentStart".
		yield return new SingleCommandConverter("action.prevword", "Action.PreviousWord", reportError: false);
		yield return new SingleCommandConverter("action.nextword", "Action.NextWord", reportError: false);
		yield return new SingleCommandConverter("action.prevsentence", "Action.PreviousSentence", reportError: false);
		yield return new SingleCommandConverter("action.nextsentence", "Action.NextSentence", reportError: false);
		yield return new SingleCommandConverter("action.prevparagraph", "Action.PreviousParagraph", reportError: false);
		yield return new SingleCommandConverter("action.nextparagraph", "Action.NextParagraph", reportError: false);
		yield return new SingleCommandConverter("action.documentstart", "Action.DocumentStart", reportError: false);
		yield return new SingleCommandConverter("action.documentend", "Action.DocumentEnd", reportError: false);

		// Prediction commands mix dedicated converters (PredictThis, ChangeWordList,
		// VerbMorphology, TypeRandomPhrase) with renames. The renames move from the "type." prefix
		// into the Prediction prefix.
		yield return new PredictThisCommandConverter();
		yield return new ChangeWordListCommandConverter();
		yield return new SingleCommandConverter("type.predictfuzzy", "Prediction.PredictSoundsLike", reportError: false);
		yield return new SingleCommandConverter("type.predictspelling", "Prediction.PredictSpelledLike", reportError: false);
		yield return new SingleCommandConverter("type.conjugate", "Prediction.PredictConjugations", reportError: false);
		yield return new VerbMorphologyCommandConverter();
		yield return new TypeRandomPhraseCommandConverter();

		// Adding and removing dictionary words move from the "type." prefix into the Action
		// prefix.
		yield return new SingleCommandConverter("type.addword", "Action.AddToDictionary", reportError: false);
		yield return new SingleCommandConverter("type.removeword", "Action.RemoveFromDictionary", reportError: false);

		// In the messaging group, only the call and hang-up commands keep a Grid 3 rename; the
		// other chat, sms and skype identifiers here are registered as obsolete.
		yield return new ObsoleteG2CommandConverter("chat.messagelist");
		yield return new ObsoleteG2CommandConverter("sms.number");
		yield return new SingleCommandConverter("sms.call", "Phone.Call", reportError: false);
		yield return new SingleCommandConverter("sms.hangup", "Phone.HangUp", reportError: false);
		yield return new ObsoleteG2CommandConverter("sms.connect");
		yield return new ObsoleteG2CommandConverter("sms.disconnect");
		yield return new ObsoleteG2CommandConverter("sms.atcommand");
		yield return new ObsoleteG2CommandConverter("skype.call");
		yield return new ObsoleteG2CommandConverter("skype.hangup");
		// Sending to a contact and adding a new contact are handled by their own converter
		// classes.
		yield return new SendToContactCommandConverter();
		yield return new AddNewContactCommandConverter();

		// Text formatting and alignment commands map into the TextEditor prefix. "text.size" alone
		// is given no Grid 3 identifier.
		yield return new SingleCommandConverter("text.bold", "TextEditor.Bold", reportError: false);
		yield return new SingleCommandConverter("text.italic", "TextEditor.Italic", reportError: false);
		yield return new SingleCommandConverter("text.underline", "TextEditor.Underline", reportError: false);
		yield return new SingleCommandConverter("text.alignleft", "TextEditor.AlignLeft", reportError: false);
		yield return new SingleCommandConverter("text.alignright", "TextEditor.AlignRight", reportError: false);
		yield return new SingleCommandConverter("text.aligncentre", "TextEditor.AlignCentre", reportError: false);
		yield return new ObsoleteG2CommandConverter("text.size");

		// Browser commands map into the WebBrowser prefix, and some targets are renamed rather
		// than recased. For example, "browser.nextlink" becomes "WebBrowser.NextElement" and
		// "browser.executelink" becomes "WebBrowser.ActivateElement".
		yield return new SingleCommandConverter("browser.url", "WebBrowser.NavigateUrl", reportError: false);
		yield return new NavigateHomeCommandConverter();
		yield return new SingleCommandConverter("browser.back", "WebBrowser.Back", reportError: false);
		yield return new SingleCommandConverter("browser.forward", "WebBrowser.Forward", reportError: false);
		yield return new SingleCommandConverter("browser.stop", "WebBrowser.Stop", reportError: false);
		yield return new SingleCommandConverter("browser.reload", "WebBrowser.Reload", reportError: false);
		yield return new SingleCommandConverter("browser.nextlink", "WebBrowser.NextElement", reportError: false);
		yield return new SingleCommandConverter("browser.previouslink", "WebBrowser.PreviousElement", reportError: false);
		yield return new SingleCommandConverter("browser.executelink", "WebBrowser.ActivateElement", reportError: false);
		yield return new ObsoleteG2CommandConverter("browser.addressbarfocus");
		yield return new ObsoleteG2CommandConverter("browser.webpagefocus");
		yield return new SingleCommandConverter("browser.zoom", "WebBrowser.Zoom", reportError: false);
		yield return new SingleCommandConverter("browser.zoomin", "WebBrowser.ZoomIn", reportError: false);
		yield return new SingleCommandConverter("browser.zoomout", "WebBrowser.ZoomOut", reportError: false);
		// Page and favourite browser commands, like the home navigation above, each have their own
		// converter class.
		yield return new BrowserPageCommandConverter();
		yield return new BrowserFavouriteCommandConverter();

		// Media commands map into the MusicVideo prefix. "media.back" becomes
		// "MusicVideo.Previous" and "media.rewind" becomes "MusicVideo.FastReverse".
		yield return new SingleCommandConverter("media.play", "MusicVideo.Play", reportError: false);
		yield return new SingleCommandConverter("media.stop", "MusicVideo.Stop", reportError: false);
		yield return new SingleCommandConverter("media.back", "MusicVideo.Previous", reportError: false);
		yield return new SingleCommandConverter("media.next", "MusicVideo.Next", reportError: false);
		yield return new SingleCommandConverter("media.rewind", "MusicVideo.FastReverse", reportError: false);
		yield return new SingleCommandConverter("media.ffwd", "MusicVideo.FastForward", reportError: false);
		yield return new SingleCommandConverter("media.shuffle", "MusicVideo.Shuffle", reportError: false);
		yield return new SingleCommandConverter("media.listall", "MusicVideo.ListAllMusic", reportError: false);
		yield return new SingleCommandConverter("media.listalbums", "MusicVideo.ListAlbums", reportError: false);
		yield return new SingleCommandConverter("media.listartists", "MusicVideo.ListArtists", reportError: false);
		yield return new SingleCommandConverter("media.listplaylists", "MusicVideo.ListPlaylists", reportError: false);
		// Pause and CD listing are given no Grid 3 identifier, even though they sit between media
		// commands that do get one.
		yield return new ObsoleteG2CommandConverter("media.pause");
		yield return new ObsoleteG2CommandConverter("media.listcd");
		yield return new SingleCommandConverter("media.voldownmedia", "MusicVideo.VolumeDown", reportError: false);
		yield return new SingleCommandConverter("media.volupmedia", "MusicVideo.Volumeup", reportError: false);
		yield return new SingleCommandConverter("media.mutemedia", "MusicVideo.Mute", reportError: false);
		yield return new SingleCommandConverter("media.volumemedia", "MusicVideo.SetVolume", reportError: false);
		yield return new ObsoleteG2CommandConverter("media.topmenu");
		yield return new ObsoleteG2CommandConverter("media.titlemenu");
		yield return new ObsoleteG2CommandConverter("media.select");

		// Every midi.* command listed is registered as obsolete, with no Grid 3 identifier.
		yield return new ObsoleteG2CommandConverter("midi.note");
		yield return new ObsoleteG2CommandConverter("midi.noteon");
		yield return new ObsoleteG2CommandConverter("midi.noteoff");
		yield return new ObsoleteG2CommandConverter("midi.aftertouch");
		yield return new ObsoleteG2CommandConverter("midi.controller");
		yield return new ObsoleteG2CommandConverter("midi.program");
		yield return new ObsoleteG2CommandConverter("midi.pressure");
		yield return new ObsoleteG2CommandConverter("midi.out");

		// The five calculator operations are straight renames into the Calculator prefix.
		yield return new SingleCommandConverter("calc.add", "Calculator.Add", reportError: false);
		yield return new SingleCommandConverter("calc.subtract", "Calculator.Subtract", reportError: false);
		yield return new SingleCommandConverter("calc.multiply", "Calculator.Multiply", reportError: false);
		yield return new SingleCommandConverter("calc.divide", "Calculator.Divide", reportError: false);
		yield return new SingleCommandConverter("calc.equals", "Calculator.Equals", reportError: false);

		// Contact field editing maps into the Contacts prefix. "contact.ecu" is paired with a long
		// Grid 3 identifier naming the environment control action queue.
		yield return new SingleCommandConverter("contact.name", "Contacts.EditName", reportError: false);
		yield return new SingleCommandConverter("contact.email", "Contacts.EditEmail", reportError: false);
		yield return new SingleCommandConverter("contact.phone", "Contacts.EditPhone", reportError: false);
		yield return new SingleCommandConverter("contact.ecu", "Contacts.CopyContactToEnvironmentControlActionQueue", reportError: false);

		// The webcam snapshot is grouped with photos and paired with "Photos.Snapshot", so its
		// Grid 3 prefix differs from its Grid 2 one.
		yield return new SingleCommandConverter("webcam.snapshot", "Photos.Snapshot", reportError: false);
		yield return new SingleCommandConverter("photos.previous", "Photos.Previous", reportError: false);
		yield return new SingleCommandConverter("photos.next", "Photos.Next", reportError: false);
		yield return new SingleCommandConverter("photos.setfolder", "Photos.SetFolder", reportError: false);

		// Mouse click, move and glide have their own converter classes. The two speed commands are
		// renames into the ComputerControl prefix.
		yield return new MouseClickCommandConverter();
		yield return new MouseMoveCommandConverter();
		yield return new MouseGlideCommandConverter();
		yield return new SingleCommandConverter("mousespeed.faster", "ComputerControl.MouseSpeedFaster", reportError: false);
		yield return new SingleCommandConverter("mousespeed.slower", "ComputerControl.MouseSpeedSlower", reportError: false);

		// The modifier-key commands move from the "type." prefix into ComputerControl, for example
		// "type.ctrl" to "ComputerControl.Control".
		yield return new SingleCommandConverter("type.capslock", "ComputerControl.CapsLock", reportError: false);
		yield return new SingleCommandConverter("type.ctrl", "ComputerControl.Control", reportError: false);
		yield return new SingleCommandConverter("type.alt", "ComputerControl.Alt", reportError: false);

		// Shift, key presses, keyboard language and run each have a dedicated converter. Only
		// "keyboard.next" is a plain rename.
		yield return new TypeShiftCommandConverter();
		yield return new KeyPressCommandConverter();
		yield return new SingleCommandConverter("keyboard.next", "ComputerControl.NextKeyboard", reportError: false);
		yield return new SetKeyboardLanguageCommandConverter();
		yield return new RunCommandConverter();

		// The osk.* window commands map into ComputerControl names that are not derived from the
		// Grid 2 text. For example, "osk.setfocus" becomes "ComputerControl.FindWindow", so each
		// pair must be read as written.
		yield return new SingleCommandConverter("osk.setfocus", "ComputerControl.FindWindow", reportError: false);
		yield return new SingleCommandConverter("osk.changewindow", "ComputerControl.FlipThroughWindows", reportError: false);
		yield return new SingleCommandConverter("osk.nextwindow", "ComputerControl.PreviousWindow", reportError: false);
		yield return new SingleCommandConverter("osk.previouswindow", "ComputerControl.NextWindow", reportError: false);
		yield return new SingleCommandConverter("osk.maximise", "ComputerControl.MaximiseWindow", reportError: false);
		yield return new SingleCommandConverter("osk.minimise", "ComputerControl.MinimiseWindow", reportError: false);
		yield return new SingleCommandConverter("osk.restore", "ComputerControl.RestoreWindow", reportError: false);
		yield return new SingleCommandConverter("osk.closewindow", "ComputerControl.CloseWindow", reportError: false);
		// Grid alignment, window moves, window and grid sizing, and grid hiding use dedicated
		// converters. Only docking is a plain rename.
		yield return new AlignGridCommandConverter();
		yield return new MoveWindowCommandConverter();
		yield return new WindowSizeCommandConverter();
		yield return new GridSizeCommandConverter();
		yield return new SingleCommandConverter("osk.dock", "ComputerControl.Dock", reportError: false);
		yield return new HideGridCommandConverter();

		// Wait and notify each get an argument-free converter of their own.
		yield return new WaitCommandConverter();

		yield return new NotifyCommandConverter();

		yield return new SingleCommandConverter("beep", "Speech.Beep", reportError: false);
		yield return new SingleCommandConverter("editmode", "Settings.EditMode", reportError: false);

		// Environment control mixes dedicated converters with renames. The receiver converter is
		// the only one in this group that is given its Grid 2 identifier as a constructor
		// argument.
		yield return new ChangeGridSetCommandConverter();
		yield return new DataLoggingCommandConverter();
		yield return new EnvironmentControlActionCommandConverter();
		yield return new SingleCommandConverter("environmentcontrol.remove", "EnvironmentControl.DeleteAction", reportError: false);
		yield return new SingleCommandConverter("environmentcontrol.clear", "EnvironmentControl.Clear", reportError: false);
		yield return new SingleCommandConverter("environmentcontrol.send", "EnvironmentControl.SendQueue", reportError: false);
		yield return new SingleCommandConverter("environmentcontrol.newcontact", "EnvironmentControl.AddContact", reportError: false);
		// This is the only construction of EnvironmentControlReceiverCommandConverter in the list,
		// and it receives its identifier as a string argument, as the obsolete converters do.
		yield return new EnvironmentControlReceiverCommandConverter("environmentcontrol.receiver");

		// Device-specific converters are listed here by class. The three ecu.bjperseo identifiers
		// in between are registered as obsolete.
		yield return new GewaMemoryCommandConverter();
		yield return new LearnableTransmitterCommandConverter();
		yield return new ObsoleteG2CommandConverter("ecu.bjperseo.press");
		yield return new ObsoleteG2CommandConverter("ecu.bjperseo.hold");
		yield return new ObsoleteG2CommandConverter("ecu.bjperseo.glide");
		yield return new ZWaveCommandConverter();
		yield return new EasyWaveCommandConverter();
		yield return new EvoAssistCommandConverter();

		// Every score.* command listed, and "dice", is registered as obsolete, with no Grid 3
		// identifier.
		yield return new ObsoleteG2CommandConverter("score.equals");
		yield return new ObsoleteG2CommandConverter("score.add");
		yield return new ObsoleteG2CommandConverter("score.random");
		yield return new ObsoleteG2CommandConverter("score.date");
		yield return new ObsoleteG2CommandConverter("score.compare.start");
		yield return new ObsoleteG2CommandConverter("score.if.start");
		yield return new ObsoleteG2CommandConverter("dice");

		// Scan speed and eye-gaze dwell map into the Settings prefix. Rest and Windows dwell have
		// their own converters.
		yield return new SingleCommandConverter("scanspeed.faster", "Settings.ScanspeedFaster", reportError: false);
		yield return new SingleCommandConverter("scanspeed.slower", "Settings.ScanspeedSlower", reportError: false);
		yield return new RestCommandConverter();
		yield return new SingleCommandConverter("eyedwell.shorter", "Settings.EyeGazeDwellShorter", reportError: false);
		yield return new SingleCommandConverter("eyedwell.longer", "Settings.EyeGazeDwellLonger", reportError: false);
		// The two calibration targets are written without a dot after "Settings", unlike their
		// neighbours, and are passed through exactly as written.
		yield return new SingleCommandConverter("eyegaze.calibrate", "SettingsCalibrateEyeGaze", reportError: false);
		yield return new SingleCommandConverter("eyegaze.calibrateimprove", "SettingsImproveEyeGazeCalibration", reportError: false);
		yield return new SingleCommandConverter("eyegaze.monitor", "Settings.EyeGazeVideoMonitorToggleCommandId", reportError: false);
		yield return new WindowsDwellCommandConverter();

		// Voice change has a dedicated converter. The rest pair primary-speech commands with
		// Speech.Speech* targets.
		yield return new ChangeVoiceCommandConverter();
		yield return new SingleCommandConverter("action.volume", "Speech.SpeechSetVolume", reportError: false);
		yield return new SingleCommandConverter("action.volup", "Speech.SpeechVolumeUp", reportError: false);
		yield return new SingleCommandConverter("action.voldown", "Speech.SpeechVolumeDown", reportError: false);
		yield return new SingleCommandConverter("action.mute", "Speech.SpeechMute", reportError: false);
		yield return new SingleCommandConverter("primaryspeech.speed.faster", "Speech.SpeechSpeedUp", reportError: false);
		yield return new SingleCommandConverter("primaryspeech.speed.slower", "Speech.SpeechSpeedDown", reportError: false);
		yield return new SingleCommandConverter("primaryspeech.pitch.higher", "Speech.SpeechPitchUp", reportError: false);
		yield return new SingleCommandConverter("primaryspeech.pitch.lower", "Speech.SpeechPitchDown", reportError: false);
		// The identifiers ending in "2" and the secondaryspeech.* ones map to Speech.Auditory*
		// targets. This keeps them apart from the primary-speech targets above, for example
		// "action.volume" versus "action.volume2".
		yield return new SingleCommandConverter("action.volume2", "Speech.AuditorySetVolume", reportError: false);
		yield return new SingleCommandConverter("action.volup2", "Speech.AuditoryVolumeUp", reportError: false);
		yield return new SingleCommandConverter("action.voldown2", "Speech.AuditoryVolumeDown", reportError: false);
		yield return new SingleCommandConverter("action.mute2", "Speech.AuditoryMute", reportError: false);
		yield return new SingleCommandConverter("secondaryspeech.speed.faster", "Speech.AuditorySpeedUp", reportError: false);
		yield return new SingleCommandConverter("secondaryspeech.speed.slower", "Speech.AuditorySpeedDown", reportError: false);
		yield return new SingleCommandConverter("secondaryspeech.pitch.higher", "Speech.AuditoryPitchUp", reportError: false);
		yield return new SingleCommandConverter("secondaryspeech.pitch.lower", "Speech.AuditoryPitchDown", reportError: false);

		// The closing application and system commands all map into the Settings prefix.
		// "shutdown.standby" becomes "Settings.Sleep", and this is the last entry the sequence
		// yields.
		yield return new SingleCommandConverter("gridexplorer", "Settings.GridExplorer", reportError: false);
		yield return new SingleCommandConverter("exit", "Settings.Exit", reportError: false);
		yield return new SingleCommandConverter("shutdown.logoff", "Settings.LogOff", reportError: false);
		yield return new SingleCommandConverter("shutdown.restart", "Settings.Restart", reportError: false);
		yield return new SingleCommandConverter("shutdown.shutdown", "Settings.ShutDown", reportError: false);
		yield return new SingleCommandConverter("shutdown.standby", "Settings.Sleep", reportError: false);
	}
}
