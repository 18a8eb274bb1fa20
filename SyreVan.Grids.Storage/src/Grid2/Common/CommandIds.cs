/*
 * Holds the fixed set of command identifier strings as public compile-time constants, grouped by
 * area: workspaces, jumps, typing and speech, list navigation, per-application commands, device
 * and mouse control, settings and shutdown. There is no behaviour or state here, only values. In
 * each constant the value is the field name with every underscore turned into a dot, so
 * ecu_gewa_press gives "ecu.gewa.press". Because they are const, the strings are copied into any
 * compiled code that uses them, so a changed value only takes effect where that code is rebuilt.
 */
namespace SyreVan.Grids.Storage.Grid2.Common
{
    /// <summary>
    /// Being static with only const members, the class is never instantiated and is read as
    /// CommandIds.name. All values are lowercase, and since names are unique and map one-to-one
    /// onto values, no two constants share a string.
    /// </summary>
    public static class CommandIds
    {
        /// <summary>
        /// Workspace ids all take the form workspace.&lt;name&gt;, and workspace.default belongs to
        /// the same family as the named ones, so matching on the "workspace." prefix finds all
        /// twenty.
        /// </summary>
        public const string workspace_default = "workspace.default";
        public const string workspace_text = "workspace.text";
        public const string workspace_chat = "workspace.chat";
        public const string workspace_symbolwriter = "workspace.symbolwriter";
        public const string workspace_email = "workspace.email";
        public const string workspace_sms = "workspace.sms";
        public const string workspace_skype = "workspace.skype";
        public const string workspace_contacts = "workspace.contacts";
        public const string workspace_wordprocessor = "workspace.wordprocessor";
        public const string workspace_web = "workspace.web";
        public const string workspace_music = "workspace.music";
        public const string workspace_dvd = "workspace.dvd";
        public const string workspace_calculator = "workspace.calculator";
        public const string workspace_clock = "workspace.clock";
        public const string workspace_settings = "workspace.settings";
        public const string workspace_webcam = "workspace.webcam";
        public const string workspace_photos = "workspace.photos";
        public const string workspace_environmentcontrol = "workspace.environmentcontrol";
        public const string workspace_osk = "workspace.osk";
        public const string workspace_programcontrol = "workspace.programcontrol";

        /// <summary>
        /// This group mixes two prefixes, jump.* and bookmark.*, so bookmark.set and bookmark.clear
        /// sit here by position only and would not be found by a check on the "jump." prefix.
        /// </summary>
        public const string jump_home = "jump.home";
        public const string jump_back = "jump.back";
        public const string jump_to = "jump.to";
        public const string bookmark_set = "bookmark.set";
        public const string bookmark_clear = "bookmark.clear";
        public const string jump_pin = "jump.pin";
        public const string jump_sticky = "jump.sticky";

        /// <summary>
        /// The bare id "type" has no dot and is also the first segment of the type.* ids below,
        /// such as type.deleteword; comparing whole strings keeps them apart, while a starts-with
        /// test on "type" would match both.
        /// </summary>
        public const string type = "type";
        public const string action_speakall = "action.speakall";
        public const string action_speakparagraph = "action.speakparagraph";
        public const string action_speaksentence = "action.speaksentence";
        public const string action_speakword = "action.speakword";
        public const string action_speakselection = "action.speakselection";
        public const string action_speakclipboard = "action.speakclipboard";
        /// <summary>
        /// speaknow is a single-segment id, so unlike the action.speak* ids around it, it does not
        /// start with "action.".
        /// </summary>
        public const string speaknow = "speaknow";
        public const string action_stopspeaking = "action.stopspeaking";
        /// <summary>
        /// type.deleteword sits among the action.* ids but carries the type prefix, so grouping by
        /// prefix puts it with the typing ids rather than here.
        /// </summary>
        public const string type_deleteword = "type.deleteword";
        public const string action_clear = "action.clear";
        public const string action_undo = "action.undo";
        public const string action_print = "action.print";
        public const string action_savephrase = "action.savephrase";
        public const string action_setphrase = "action.setphrase";
        public const string action_storephrase = "action.storephrase";
        public const string action_prevword = "action.prevword";
        public const string action_nextword = "action.nextword";
        public const string action_prevsentence = "action.prevsentence";
        public const string action_nextsentence = "action.nextsentence";
        public const string action_prevparagraph = "action.prevparagraph";
        public const string action_nextparagraph = "action.nextparagraph";
        public const string action_documentstart = "action.documentstart";
        public const string action_documentend = "action.documentend";
        /// <summary>
        /// type.predictthis and type.predictthis2 are separate ids; the trailing 2 is part of the
        /// string, so the two never compare equal.
        /// </summary>
        public const string type_predictthis = "type.predictthis";
        public const string type_predictthis2 = "type.predictthis2";
        public const string type_predictfuzzy = "type.predictfuzzy";
        public const string type_predictspelling = "type.predictspelling";
        public const string type_conjugate = "type.conjugate";
        public const string type_conjugatenow = "type.conjugatenow";
        public const string type_wordlist = "type.wordlist";
        public const string type_random = "type.random";
        public const string type_addword = "type.addword";
        public const string type_removeword = "type.removeword";

        /// <summary>
        /// These generic action.* list and file ids have counterparts with an application prefix
        /// further down, such as action.open and email.open; the strings differ, so each is its own
        /// command even where the last segment is the same.
        /// </summary>
        public const string action_showlist = "action.showlist";
        public const string action_up = "action.up";
        public const string action_down = "action.down";
        public const string action_left = "action.left";
        public const string action_right = "action.right";
        public const string action_new = "action.new";
        public const string action_open = "action.open";
        public const string action_save = "action.save";
        public const string action_delete = "action.delete";
        public const string action_reply = "action.reply";
        public const string action_send = "action.send";
        public const string action_edit = "action.edit";
        public const string action_contacts = "action.contacts";

        public const string chat_up = "chat.up";
        public const string chat_down = "chat.down";
        public const string chat_open = "chat.open";
        public const string chat_save = "chat.save";
        public const string chat_delete = "chat.delete";
        public const string chat_messagelist = "chat.messagelist";

        /// <summary>
        /// The symbolchat.* ids use the prefix "symbolchat", while the matching workspace id is
        /// "workspace.symbolwriter", so the workspace name cannot be derived from the command
        /// prefix here.
        /// </summary>
        public const string symbolchat_showlist = "symbolchat.showlist";
        public const string symbolchat_up = "symbolchat.up";
        public const string symbolchat_down = "symbolchat.down";
        public const string symbolchat_new = "symbolchat.new";
        public const string symbolchat_open = "symbolchat.open";
        public const string symbolchat_save = "symbolchat.save";
        public const string symbolchat_delete = "symbolchat.delete";

        public const string email_showlist = "email.showlist";
        public const string email_up = "email.up";
        public const string email_down = "email.down";
        public const string email_new = "email.new";
        public const string email_open = "email.open";
        public const string email_delete = "email.delete";
        public const string email_reply = "email.reply";
        public const string email_send = "email.send";
        public const string email_edit = "email.edit";
        public const string email_contacts = "email.contacts";

        /// <summary>
        /// The sms prefix covers call, hang-up, DTMF, connection and AT-command ids as well as
        /// message ids, so every id in this block begins with "sms." whatever it acts on.
        /// </summary>
        public const string sms_number = "sms.number";
        public const string sms_call = "sms.call";
        public const string sms_hangup = "sms.hangup";
        public const string sms_showlist = "sms.showlist";
        public const string sms_up = "sms.up";
        public const string sms_down = "sms.down";
        public const string sms_new = "sms.new";
        public const string sms_open = "sms.open";
        public const string sms_delete = "sms.delete";
        public const string sms_reply = "sms.reply";
        public const string sms_send = "sms.send";
        public const string sms_dtmf = "sms.dtmf";
        public const string sms_connect = "sms.connect";
        public const string sms_disconnect = "sms.disconnect";
        public const string sms_atcommand = "sms.atcommand";

        public const string skype_showlist = "skype.showlist";
        public const string skype_up = "skype.up";
        public const string skype_down = "skype.down";
        public const string skype_call = "skype.call";
        public const string skype_hangup = "skype.hangup";
        public const string skype_open = "skype.open";
        public const string skype_send = "skype.send";

        public const string contacts_showlist = "contacts.showlist";
        public const string contacts_up = "contacts.up";
        public const string contacts_down = "contacts.down";
        public const string contacts_new = "contacts.new";
        public const string contacts_open = "contacts.open";
        public const string contacts_save = "contacts.save";
        public const string contacts_delete = "contacts.delete";
        /// <summary>
        /// contact.sendto and contact.addnew use the singular prefix "contact", unlike the
        /// contacts.* ids just above; they share it with contact.name, contact.email, contact.phone
        /// and contact.ecu further down.
        /// </summary>
        public const string contact_sendto = "contact.sendto";
        public const string contact_addnew = "contact.addnew";

        /// <summary>
        /// Spellings such as "aligncentre" here and "favourite", "maximise" and "minimise" below
        /// are the literal ids; changing the spelling changes the string and so the command it
        /// names.
        /// </summary>
        public const string text_bold = "text.bold";
        public const string text_italic = "text.italic";
        public const string text_underline = "text.underline";
        public const string text_alignleft = "text.alignleft";
        public const string text_alignright = "text.alignright";
        public const string text_aligncentre = "text.aligncentre";
        public const string text_size = "text.size";
        public const string text_showlist = "text.showlist";
        public const string text_up = "text.up";
        public const string text_down = "text.down";
        public const string text_new = "text.new";
        public const string text_open = "text.open";
        public const string text_save = "text.save";
        public const string text_delete = "text.delete";

        public const string browser_home = "browser.home";
        public const string browser_url = "browser.url";
        public const string browser_back = "browser.back";
        public const string browser_forward = "browser.forward";
        public const string browser_stop = "browser.stop";
        public const string browser_reload = "browser.reload";
        public const string browser_nextlink = "browser.nextlink";
        public const string browser_previouslink = "browser.previouslink";
        public const string browser_executelink = "browser.executelink";
        public const string browser_favourite = "browser.favourite";
        public const string browser_addressbarfocus = "browser.addressbarfocus";
        public const string browser_webpagefocus = "browser.webpagefocus";
        public const string browser_zoom = "browser.zoom";
        public const string browser_zoomin = "browser.zoomin";
        public const string browser_zoomout = "browser.zoomout";
        public const string browser_up = "browser.up";
        public const string browser_down = "browser.down";
        public const string browser_left = "browser.left";
        public const string browser_right = "browser.right";
        public const string browser_pageup = "browser.pageup";
        public const string browser_pagedown = "browser.pagedown";
        public const string browser_pageleft = "browser.pageleft";
        public const string browser_pageright = "browser.pageright";

        /// <summary>
        /// media.volumemedia, media.volupmedia, media.voldownmedia and media.mutemedia are distinct
        /// from the action.volume* ids further down; the two sets share no prefix.
        /// </summary>
        public const string media_play = "media.play";
        public const string media_pause = "media.pause";
        public const string media_stop = "media.stop";
        public const string media_back = "media.back";
        public const string media_next = "media.next";
        public const string media_rewind = "media.rewind";
        public const string media_ffwd = "media.ffwd";
        public const string media_shuffle = "media.shuffle";
        public const string media_listall = "media.listall";
        public const string media_listalbums = "media.listalbums";
        public const string media_listartists = "media.listartists";
        public const string media_listplaylists = "media.listplaylists";
        public const string media_listcd = "media.listcd";
        public const string media_up = "media.up";
        public const string media_down = "media.down";
        public const string media_left = "media.left";
        public const string media_right = "media.right";
        public const string media_volumemedia = "media.volumemedia";
        public const string media_volupmedia = "media.volupmedia";
        public const string media_voldownmedia = "media.voldownmedia";
        public const string media_mutemedia = "media.mutemedia";
        public const string media_topmenu = "media.topmenu";
        public const string media_titlemenu = "media.titlemenu";
        public const string media_select = "media.select";
        public const string media_openfile = "media.openfile";
        /// <summary>
        /// playnow, like speaknow, is a single-segment id with no group prefix.
        /// </summary>
        public const string playnow = "playnow";

        /// <summary>
        /// "midi.note" is the opening part of both "midi.noteon" and "midi.noteoff", so only a
        /// whole-string comparison tells the three apart.
        /// </summary>
        public const string midi_note = "midi.note";
        public const string midi_noteon = "midi.noteon";
        public const string midi_noteoff = "midi.noteoff";
        public const string midi_aftertouch = "midi.aftertouch";
        public const string midi_controller = "midi.controller";
        public const string midi_program = "midi.program";
        public const string midi_pressure = "midi.pressure";
        public const string midi_out = "midi.out";

        public const string calc_add = "calc.add";
        public const string calc_subtract = "calc.subtract";
        public const string calc_multiply = "calc.multiply";
        public const string calc_divide = "calc.divide";
        public const string calc_equals = "calc.equals";

        /// <summary>
        /// These ids share the "contact." prefix with contact.sendto and contact.addnew above, so
        /// grouping by the first segment puts all six together, apart from the contacts.* ids.
        /// </summary>
        public const string contact_name = "contact.name";
        public const string contact_email = "contact.email";
        public const string contact_phone = "contact.phone";
        public const string contact_ecu = "contact.ecu";

        public const string webcam_snapshot = "webcam.snapshot";

        public const string photos_previous = "photos.previous";
        public const string photos_next = "photos.next";
        public const string photos_setfolder = "photos.setfolder";

        public const string mouse_leftclick = "mouse.leftclick";
        public const string mouse_rightclick = "mouse.rightclick";
        public const string mouse_doubleclick = "mouse.doubleclick";
        public const string mouse_drag = "mouse.drag";
        public const string mouse_move = "mouse.move";
        public const string mouse_radar = "mouse.radar";
        public const string mouse_scan = "mouse.scan";
        public const string mouse_restdwell = "mouse.restdwell";

        /// <summary>
        /// These type.* ids continue the typing family; a unicode variant such as
        /// type.unicodekeydown is one segment after "type.", not a sub-group of type.keydown, and
        /// compares unequal to it.
        /// </summary>
        public const string type_capslock = "type.capslock";
        public const string type_ctrl = "type.ctrl";
        public const string type_alt = "type.alt";
        public const string type_shift = "type.shift";
        public const string type_shiftlock = "type.shiftlock";
        public const string type_clearshift = "type.clearshift";
        public const string type_keydown = "type.keydown";
        public const string type_keyup = "type.keyup";
        public const string type_keypress = "type.keypress";
        public const string type_unicodekeydown = "type.unicodekeydown";
        public const string type_unicodekeyup = "type.unicodekeyup";
        public const string type_unicodekeypress = "type.unicodekeypress";

        /// <summary>
        /// run is a single-segment id with no dot.
        /// </summary>
        public const string run = "run";

        public const string osk_setfocus = "osk.setfocus";
        public const string osk_changewindow = "osk.changewindow";
        public const string osk_nextwindow = "osk.nextwindow";
        public const string osk_previouswindow = "osk.previouswindow";
        public const string osk_maximise = "osk.maximise";
        public const string osk_minimise = "osk.minimise";
        public const string osk_restore = "osk.restore";
        public const string osk_closewindow = "osk.closewindow";
        /// <summary>
        /// grid.align, grid.windowmove and grid.windowsize sit inside the osk block but carry the
        /// grid prefix; grid.windowmove and osk.windowmove differ only in that prefix and are
        /// separate ids.
        /// </summary>
        public const string grid_align = "grid.align";
        public const string grid_windowmove = "grid.windowmove";
        public const string grid_windowsize = "grid.windowsize";
        public const string osk_dock = "osk.dock";
        public const string osk_windowmove = "osk.windowmove";
        public const string osk_windowsize = "osk.windowsize";
        public const string osk_hide = "osk.hide";

        public const string clipboard_copy = "clipboard.copy";
        public const string clipboard_paste = "clipboard.paste";

        /// <summary>
        /// wait, postinfo, beep, editmode and changeuser are single-segment ids, as are type,
        /// speaknow, playnow, run, dice, gridexplorer and exit, so splitting on the first dot gives
        /// no group for them.
        /// </summary>
        public const string wait = "wait";

        public const string postinfo = "postinfo";

        public const string beep = "beep";

        public const string editmode = "editmode";

        public const string changeuser = "changeuser";

        /// <summary>
        /// Start and end are two separate ids rather than one id with a state argument.
        /// </summary>
        public const string nudge_start = "nudge.start";
        public const string nudge_end = "nudge.end";

        /// <summary>
        /// toggle, off and on are three separate ids, so switching to a known state and flipping
        /// the current one use different strings.
        /// </summary>
        public const string datalog_toggle = "datalog.toggle";
        public const string datalog_off = "datalog.off";
        public const string datalog_on = "datalog.on";

        public const string keyboard_next = "keyboard.next";
        public const string keyboard_select = "keyboard.select";

        /// <summary>
        /// This block uses two prefixes, "environmentcontrol" for the list and send ids and "ecu"
        /// for the device-specific ids, so both must be checked to pick out every id in it.
        /// </summary>
        public const string environmentcontrol_add = "environmentcontrol.add";
        public const string environmentcontrol_remove = "environmentcontrol.remove";
        public const string environmentcontrol_clear = "environmentcontrol.clear";
        public const string environmentcontrol_send = "environmentcontrol.send";
        public const string environmentcontrol_sendnow = "environmentcontrol.sendnow";
        public const string environmentcontrol_newcontact = "environmentcontrol.newcontact";
        public const string environmentcontrol_receiver = "environmentcontrol.receiver";
        public const string ecu_press = "ecu.press";
        public const string ecu_hold = "ecu.hold";
        public const string ecu_glide = "ecu.glide";
        /// <summary>
        /// Some ecu ids have three segments: splitting "ecu.gewa.press" on the first dot gives
        /// "ecu" and "gewa.press". By contrast ecu.gewalinkpress has only two segments, so the gewa
        /// and gewalink ids do not nest.
        /// </summary>
        public const string ecu_gewa_press = "ecu.gewa.press";
        public const string ecu_gewa_glide = "ecu.gewa.glide";
        public const string ecu_gewalinkpress = "ecu.gewalinkpress";
        public const string ecu_gewalinkhold = "ecu.gewalinkhold";
        public const string ecu_gewalinkglide = "ecu.gewalinkglide";
        public const string ecu_custom = "ecu.custom";
        public const string ecu_tira = "ecu.tira";
        public const string ecu_tirahold = "ecu.tirahold";
        public const string ecu_uuirt = "ecu.uuirt";
        public const string ecu_uuirthold = "ecu.uuirthold";
        /// <summary>
        /// ecu.bjperseo.* and ecu.zwave.* follow the same three-segment form, with the device
        /// family in the middle and the operation last.
        /// </summary>
        public const string ecu_bjperseo_press = "ecu.bjperseo.press";
        public const string ecu_bjperseo_hold = "ecu.bjperseo.hold";
        public const string ecu_bjperseo_glide = "ecu.bjperseo.glide";
        public const string ecu_zwave_allon = "ecu.zwave.allon";
        public const string ecu_zwave_alloff = "ecu.zwave.alloff";
        public const string ecu_zwave_deviceon = "ecu.zwave.deviceon";
        public const string ecu_zwave_deviceoff = "ecu.zwave.deviceoff";
        public const string ecu_zwave_devicelevel = "ecu.zwave.devicelevel";
        public const string ecu_easywave = "ecu.easywave";
        public const string ecu_evoassist = "ecu.evoassist";
        public const string ecu_irtrans = "ecu.irtrans";

        /// <summary>
        /// score.compare.start and score.if.start have three segments, unlike the other score ids,
        /// and the final "start" is part of the literal string.
        /// </summary>
        public const string score_equals = "score.equals";
        public const string score_add = "score.add";
        public const string score_random = "score.random";
        public const string score_date = "score.date";
        public const string score_compare_start = "score.compare.start";
        public const string score_if_start = "score.if.start";

        public const string dice = "dice";

        /// <summary>
        /// These adjustment ids come in pairs, faster/slower or shorter/longer, with one id for
        /// each direction and no shared id that takes a direction.
        /// </summary>
        public const string scanspeed_faster = "scanspeed.faster";
        public const string scanspeed_slower = "scanspeed.slower";
        public const string mousespeed_faster = "mousespeed.faster";
        public const string mousespeed_slower = "mousespeed.slower";
        public const string mousedwell_shorter = "mousedwell.shorter";
        public const string mousedwell_longer = "mousedwell.longer";
        public const string eyedwell_shorter = "eyedwell.shorter";
        public const string eyedwell_longer = "eyedwell.longer";
        public const string eyegaze_calibrate = "eyegaze.calibrate";
        public const string eyegaze_calibrateimprove = "eyegaze.calibrateimprove";
        public const string eyegaze_monitor = "eyegaze.monitor";
        public const string windowsdwell_shorter = "windowsdwell.shorter";
        public const string windowsdwell_longer = "windowsdwell.longer";

        /// <summary>
        /// The volume and speech ids form two parallel sets. The first uses the primaryspeech
        /// prefix and action.volume, action.volup, action.voldown and action.mute with no suffix;
        /// the second uses secondaryspeech and the same action ids with a trailing 2, such as
        /// action.volume2.
        /// </summary>
        public const string action_volume = "action.volume";
        public const string action_volup = "action.volup";
        public const string action_voldown = "action.voldown";
        public const string action_mute = "action.mute";
        public const string primaryspeech_voice = "primaryspeech.voice";
        public const string primaryspeech_speed_faster = "primaryspeech.speed.faster";
        public const string primaryspeech_speed_slower = "primaryspeech.speed.slower";
        public const string primaryspeech_pitch_higher = "primaryspeech.pitch.higher";
        public const string primaryspeech_pitch_lower = "primaryspeech.pitch.lower";

        public const string action_volume2 = "action.volume2";
        public const string action_volup2 = "action.volup2";
        public const string action_voldown2 = "action.voldown2";
        public const string action_mute2 = "action.mute2";
        public const string secondaryspeech_voice = "secondaryspeech.voice";
        public const string secondaryspeech_speed_faster = "secondaryspeech.speed.faster";
        public const string secondaryspeech_speed_slower = "secondaryspeech.speed.slower";
        public const string secondaryspeech_pitch_higher = "secondaryspeech.pitch.higher";
        public const string secondaryspeech_pitch_lower = "secondaryspeech.pitch.lower";

        /// <summary>
        /// autocells.nextpage and autocells.previouspage use their own prefix, while the symbol and
        /// suggestion ids that follow use "action.".
        /// </summary>
        public const string autocells_nextpage = "autocells.nextpage";
        public const string autocells_previouspage = "autocells.previouspage";
        public const string action_nextsymbol = "action.nextsymbol";
        public const string action_clearsymbol = "action.clearsymbol";
        public const string action_nextsuggestion = "action.nextsuggestion";
        public const string action_clearsuggestion = "action.clearsuggestion";

        public const string gridexplorer = "gridexplorer";

        /// <summary>
        /// exit is a single-segment id, apart from the four shutdown.* ids; shutdown.shutdown
        /// repeats the word in both segments and is still one whole id.
        /// </summary>
        public const string exit = "exit";
        public const string shutdown_logoff = "shutdown.logoff";
        public const string shutdown_restart = "shutdown.restart";
        public const string shutdown_shutdown = "shutdown.shutdown";
        public const string shutdown_standby = "shutdown.standby";

    }
}
