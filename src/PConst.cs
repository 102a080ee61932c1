/*
 * Gathers the app's shared values in one place: the database file name, keys for rows in the
 * configs table, numeric limits and a timeout, regular expressions that extract fields from
 * message texts, and string keys for texts and notifications. Every member is a public static
 * field rather than const or readonly, so any code can reassign it at runtime, and every later
 * reader then sees the new value. The class holds no instance state; its constructor is empty and
 * the fields are read through the type name. Several fields share one value, so they refer to the
 * same entry.
 */
using System;
namespace SecurityAlarm
{
    public class PConst
    {
        public PConst()
        {
        }

        //general
        public static string dbname = "ir.tellavan.v500db.db";

        /// <summary>
        /// One second as a TimeSpan; unlike MsgTimeOut below, the unit is fixed by the type.
        /// </summary>
        public static TimeSpan NotifTime = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Fa and En hold the ISO 639-1 codes for Persian and English.
        /// </summary>
        public static string Lang = "lang";
        public static string Fa = "fa";
        public static string En = "en";

        /// <summary>
        /// Keys of configs rows; DBHelper.SeedTables writes the first two with the value "0", but
        /// authPassword is not seeded, so no row exists for it until one is inserted.
        /// </summary>
        public static string isInitialized = "isInitialized";
        public static string isPasswordSecured = "isPasswordSecured";
        public static string authPassword = "authPassword";

        public static string currentSystem = "currentsys";

        //---------configvalues
        public static string currentSystemNumber = "csnumber";
        public static string currentSystemPin = "cspin";
        public static string currentSystemName = "csname";

        public static int maxConnectedSystem = 20;

        /// <summary>
        /// A bare int with no unit attached; the unit is set by whichever code reads it.
        /// </summary>
        public static int MsgTimeOut = 10;


        /// <summary>
        /// Three LB/UB pairs spaced 10 apart: smsUB 11 is above lineLB 10, and lineUB 21 is above
        /// gsmLB 20, so adjacent pairs share values when both ends are included.
        /// </summary>
        public static int smsLB = 0;
        public static int smsUB = 11;

        public static int lineLB = 10;
        public static int lineUB = 21;

        public static int gsmLB = 20;
        public static int gsmUB = 31;

        /// <summary>
        /// Upper-case literals matching the ON/OFF wording that the res_ex_outstat groups can
        /// capture; C# string equality is case-sensitive by default, so "on" would not equal
        /// outstatON.
        /// </summary>
        public static string outstatOFF = "OFF";
        public static string outstatON = "ON";

        public static int UnicodeMax = 16;
        public static int AsciiMax = 62;

        //response constant & Extractor

        public static string res_error = "!!ERORR!!";
        public static string res_remoteDeac = "Deactive Phone Control";
        public static string res_remoteAc = "Active Phone Control";

        /// <summary>
        /// Verbatim strings (@) keep backslashes for the regex engine; anchored at both ends, so
        /// "OK&gt;&gt; new text" yields group 1 "new text" only when nothing precedes OK.
        /// </summary>
        public static string res_ex_changetext = @"^OK>> (.+)$";
        /// <summary>
        /// Two greedy groups: "Phone Number 2 Saved:123" gives group 1 "2" and group 2 "123"; the
        /// first group backs off only as far as the last " Saved:".
        /// </summary>
        public static string res_ex_changeNumber = @"^Phone Number (.+) Saved:(.+)$";//exp2

        /// <summary>
        /// Spacing is literal and uneven: a space follows the first comma but not the second or
        /// third. So "OUT 1: ON, OUT 2: OFF,OUT 3: ON,OUT 4: OFF" gives groups ON, OFF, ON, OFF,
        /// and a text with other spacing does not match at all.
        /// </summary>
        public static string res_ex_outstat = @"^OUT 1: (.+), OUT 2: (.+),OUT 3: (.+),OUT 4: (.+)$";//exp1,exp2,exp3,exp4

        /// <summary>
        /// Group 1 captures the whitespace or line break after "recharge:", so the value groups
        /// start at 2; a doubled quote in a verbatim string is one literal quote. This pattern has
        /// no ^ anchor, so it can match inside longer text, and none of the three charge patterns
        /// ends in $.
        /// </summary>
        public static string res_ex_irancell_charge = @"Results recharge:(\s|\n|\r|\r\n)\+CUSD: (.+),""Sharj anjam shod! Etebar: (.+) Rial";//exp3

        /// <summary>
        /// Anchored at the start; apart from the break in group 1, it captures only group 2, the
        /// text between "+CUSD: " and the comma before the quote.
        /// </summary>
        public static string res_ex_mci_charge = @"^Results recharge:(\s|\n|\r|\r\n)\+CUSD: (.+),""Recharge successful";//exp2

        /// <summary>
        /// Here a space comes before the quote, and group 3 holds the text between "You recharged "
        /// and " Rials".
        /// </summary>
        public static string res_ex_rightel_charge = @"^Results recharge:(\s|\n|\r|\r\n)\+CUSD: (.+), ""You recharged (.+) Rials successfully";//exp3

        /// <summary>
        /// With no $ anchor, text may follow "Rial"; "Your balance is 5000 Rial" gives group 1
        /// "5000".
        /// </summary>
        public static string res_ex_balance_mci = @"^Your balance is (.+) Rial";//exp1

        /// <summary>
        /// The closing dot is a regex wildcard, so one more character of any kind must follow Rial;
        /// the space after the colon keeps it out of group 1.
        /// </summary>
        public static string res_ex_balance_irancell = @"^Account balance inquiry: ""Etebar: (.+) Rial.";//exp1

        /// <summary>
        /// With no space after the colon, group 1 also captures the leading space, giving " 5000",
        /// and no character is required after Rial.
        /// </summary>
        public static string res_ex_balance_rightel = @"^Account balance inquiry: ""Etebar:(.+) Rial";//exp1

        /// <summary>
        /// The ^ anchor keeps this from matching "RESET OUT 2", which the next pattern handles;
        /// "SET OUT 2" gives group 1 "2".
        /// </summary>
        public static string res_ex_psetout = @"^SET OUT (.+)$";//exp1

        public static string res_ex_presetout = @"^RESET OUT (.+)$";//exp1

        //request constant & extractor

        public static string req_ex_setsms = @"^([A-Z]{2})[0-9]{4}(.+)$";//exp1,exp2

        /// <summary>
        /// Group 1 runs to the end of the line because . does not match a newline by default; with
        /// no $ anchor, nothing is required after it.
        /// </summary>
        public static string req_ex_changepass = @"^OK >>> New Password:(.+)";

        /// <summary>
        /// No groups: a match only tests that the whole text equals this sentence, and the &gt;
        /// characters are literal.
        /// </summary>
        public static string req_ex_stopalarmrearm = @"^Stop Alarm >> Device Is Arm Again$";

        // Language keys

        public static string lng_home = "home";
        /// <summary>
        /// Everything from here on is a key string: only the value matters at runtime, so renaming
        /// a field changes nothing, while editing a value changes what any lookup using it finds.
        /// </summary>
        public static string lng_error = "error";
        public static string lng_success = "success";
        //auth pass
        public static string lng_authorizeCaption = "authorizeCaption";
        public static string lng_authorizeBtn = "authorizeBtn";

        public static string lng_authFailedEmpty = "authFailedEmpty";
        public static string lng_authFailedWrong = "authFailedWrong";

        public static string lng_langSetted = "langSetted";

        public static string lng_setLang = "setLang";
        //generals

        public static string lng_ok = "ok";

        public static string lng_yes = "yes";
        public static string lng_cancel = "cancel";

        public static string lng_getBalance = "getBalance";

        public static string lng_sure = "sure";


        public static string lng_chargecode = "chargecode";

        public static string lng_chargecodedsc = "chargecodedsc";


        public static string lng_smsnumber = "smsnumber";
        public static string lng_smsnumbercaption = "smsnumbercaption";

        public static string lng_linenumber = "linenumber";
        public static string lng_linenumbercaption = "linenumbercaption";


        public static string lng_gsmnumber = "gsmnumber";
        public static string lng_gsmnumbercaption = "gsmnumbercaption";


        /// <summary>
        /// These values begin with "smstext" while the field names do not, so searching the source
        /// for a value will not turn up its field name.
        /// </summary>
        public static string lng_SystemARM = "smstextSystemARM";
        public static string lng_SystemDISARM = "smstextSystemDISARM";

        public static string lng_SetOUT1 = "smstextSetOUT1";
        public static string lng_ResetOUT1 = "smstextResetOUT1";

        public static string lng_SetOUT2 = "smstextSetOUT2";
        public static string lng_ResetOUT2 = "smstextResetOUT2";

        public static string lng_SetOUT3 = "smstextSetOUT3";
        public static string lng_ResetOUT3 = "smstextResetOUT3";

        public static string lng_SetOUT4 = "smstextSetOUT4";
        public static string lng_ResetOUT4 = "smstextResetOUT4";

        public static string lng_PowerDisconnected = "smstextPowerDisconnected";
        public static string lng_PowerConnected = "smstextPowerConnected";

        public static string lng_LINEDisconnected = "smstextLINEDisconnected";

        public static string lng_Alarm = "smstextAlarm";

        public static string lng_RemoteControlArmed = "smstextRemoteControlArmed";
        public static string lng_RemoteControlDisarmed = "smstextRemoteControlDisrmed";

        public static string lng_updateBtn = "updatebtn";
        public static string lng_setBtn = "setbtn";
        public static string lng_numberUpdateDsc = "numberupdatedsc";

        //connectsystem

        public static string lng_connectsystemLblName = "connectsystemlblname";
        public static string lng_connectsystemLblCode = "connectsystemlblcode";
        public static string lng_connectsystemLblTel = "connectsystemlbltel";
        public static string lng_connectsystemCaption = "connectsystemcaption";

        public static string lng_connectsystemNameEmpty = "connectsystemnameempty";
        public static string lng_connectsystemCodeEmpty = "connectsystemcodeempty";
        public static string lng_connectsystemCodeFour = "connectsystemcodefour";
        public static string lng_connectsystemTelEmpty = "connectsystemtelempty";
        public static string lng_connectsystemTelNotValid = "connectsystemtelnotvalid";

        public static string lng_connectsystemTitle = "connectsystemtitle";
        public static string lng_connectedsystemEmpty = "connectedsystemempty";
        /// <summary>
        /// The values systemsuretitle and systemsuredsc do not follow these field names, so search
        /// by value when tracing them.
        /// </summary>
        public static string lng_ConenctedSystemSureTitle = "systemsuretitle";
        public static string lng_ConenctedSystemSureDsc = "systemsuredsc";

        public static string lng_connectsystemfailed = "connectsystemfailed";
        public static string lng_connectsystemsuc = "connectsystemsuc";
        public static string lng_register = "register";

        public static string lng_connectsystemdeletesuc = "connectsystemdeletesuc";
        public static string lng_tryagain = "tryagain";

        public static string lng_connectedsystemTitle = "connectedsystemtitle";
        public static string lng_ConenctedSystemActiveSureDsc = "connectedsystemactivesure";
        public static string lng_connectsystemactivesuc = "connectsystemactivesuc";

        public static string lng_minimumconnectedsystem = "minimumconnectedsystem";

        public static string lng_reachMaxConnectedSystem = "reachmaxconnectedsystem";

        public static string lng_delete = "delete";
        public static string lng_edit = "edit";

        public static string lng_connectsystemEditCaption = "connectsystemEditCaption";
        public static string lng_connectsystemEditTitle = "connectsystemedittitle";

        public static string lng_update = "update";
        public static string lng_connectsystemEditsuc = "connectsystemEditsuc";

        public static string lng_smstextEmpty = "smstextEmpty";
        public static string lng_smstextTooLong = "smstextTooLong";

        public static string lng_registerNumber = "registerNumber";


        public static string lng_activeCS = "activecs";

        public static string lng_lastCharge = "lastcharge";

        public static string lng_smsupdated = "smsupdated";

        public static string lng_controlTitle = "controltitle";

        /// <summary>
        /// Four fields in this group, plus lng_reqsent below, all hold "reqsent" and so reach one
        /// entry; giving one a new value splits it off without touching the others.
        /// </summary>
        public static string lng_cpoutmsg = "reqsent";
        public static string lng_cpoutmsgperm = "reqsent";
        public static string lng_cparm = "cparm";
        public static string lng_cpdisarm = "cpdisarm";
        public static string lng_cpoutstat = "reqsent";
        public static string lng_cptogglepc = "reqsent";

        public static string lng_reqsent = "reqsent";


        public static string lng_firstSetupTitle = "firstsetuptitle";

        public static string lng_disable = "disable";
        public static string lng_enable = "enable";

        public static string lng_secPass = "secpass";
        public static string lng_secCon = "seccon";

        public static string lng_disablepass = "dispas";

        public static string lng_mismatch = "mismatch";
        public static string lng_paslimit = "paslimit";

        public static string lng_passwordsetted = "passwordsetted";
        public static string lng_passwordprodisabled = "passwordprodisabled";
        public static string lng_passwordproenabled = "passwordproenabled";

        public static string lng_passwordTitle = "passwordtitle";
        public static string lng_passwordnotsettedyet = "passwordnotsettedyet";

        public static string lng_warning = "warning";

        public static string lng_ppascaption = "ppcaption";


        public static string lng_skip = "skip";

        public static string lng_setlng = "setlng";

        public static string lng_settings = "settings";

        public static string lng_charge = "charge";


        public static string lng_smstextTitle = "smstexttitle";



        //notif


        public static string lng_notif_Alarm = "notifAlarm";
        /// <summary>
        /// Notification keys come in groups that share a suffix; the first four groups have a main
        /// key and a ti key, and later groups add a tl key.
        /// </summary>
        public static string lng_notif_ti_Alarm = "notifTAlarm";

        public static string lng_notif_ACON = "notifACON";
        public static string lng_notif_ti_ACON = "notifTACON";

        public static string lng_notif_ACOff = "notifACOff";
        public static string lng_notif_ti_ACOff = "notifTACOff";

        public static string lng_notif_LineDc = "notifLineDc";
        public static string lng_notif_ti_LineDc = "notifTLineDc";

        public static string lng_notif_tl_balance = "notifTlBalance";
        public static string lng_notif_balance = "notifBalance";
        public static string lng_notif_ti_balance = "notifTcBalance";

        public static string lng_notif_tl_recharge = "notifTlRecharge";
        public static string lng_notif_recharge = "notifRecharge";
        /// <summary>
        /// Same value as lng_notif_recharge above, so both fields reach one entry.
        /// </summary>
        public static string lng_notif_ti_recharge = "notifRecharge";

        public static string lng_notif_tl_setmsgError = "notifTlSetmsgError";
        public static string lng_notif_setmsgError = "notifSetmsgError";
        public static string lng_notif_ti_setmsgError = "notifTiSetmsgError";

        public static string lng_notif_tl_setmsg = "notifTlSetmsg";
        public static string lng_notif_setmsg = "notifSetmsg";
        public static string lng_notif_ti_setmsg = "notifTiSetmsg";

        public static string lng_notif_tl_outstat = "notifTlOutstat";
        public static string lng_notif_outstat = "notifOutstat";
        public static string lng_notif_ti_outstat = "notifTiOutstat";

        public static string lng_notif_tl_setnumber = "notifTlSetnumber";
        public static string lng_notif_setnumber = "notifSetnumber";
        public static string lng_notif_ti_setnumber = "notifTiSetnumber";

        public static string lng_notif_tl_arm = "notifTlArm";
        public static string lng_notif_arm = "notifArm";
        public static string lng_notif_ti_arm = "notifTiArm";

        public static string lng_notif_tl_disarm = "notifTlDisarm";
        public static string lng_notif_disarm = "notifDisarm";
        public static string lng_notif_ti_disarm = "notifTiDisarm";

        public static string lng_notif_tl_tp = "notifTlTp";
        public static string lng_notif_tp = "notifTp";
        public static string lng_notif_ti_tp = "notifTiTp";

        public static string lng_notif_tl_setout = "notifTlSetout";
        public static string lng_notif_setout = "notifSetout";
        public static string lng_notif_ti_setout = "notifTiSetout";

        public static string lng_notif_tl_psetout = "notifTlPsetout";
        public static string lng_notif_psetout = "notifPsetout";
        public static string lng_notif_ti_psetout = "notifTiPsetout";

        public static string lng_notif_tl_resetout = "notifTlResetout";
        public static string lng_notif_resetout = "notifResetout";
        public static string lng_notif_ti_resetout = "notifTiResetout";

        public static string lng_notif_tl_presetout = "notifTlPresetout";
        public static string lng_notif_presetout = "notifPresetout";
        public static string lng_notif_ti_presetout = "notifTiPresetout";

        public static string lng_NoBalance = "nobalance";
        public static string lng_Currency = "currency";
        /// <summary>
        /// Unlike its neighbours, Balance lacks the lng_ prefix, but it likewise holds only a key
        /// string.
        /// </summary>
        public static string Balance = "balance";


        public static string lng_SelectSystem = "selectsystem";

        public static string lng_connectedsystemchangepassword = "changecspass";

        public static string lng_OldPinLbl = "OldPinLbl";
        public static string lng_NewPinLbl = "NewPinLbl";
        public static string lng_ConPinLbl = "ConPinLbl";

        public static string lng_savePin = "savePin";

        public static string lng_requesthasbeensent = "requesthasbeensent";

        /// <summary>
        /// These two pairs have tl and main keys but no ti key, and their values do not start with
        /// notif, unlike the triples above.
        /// </summary>
        public static string lng_notif_tl_changepassword = "cstchangepassword";
        public static string lng_notif_changepassword = "cschangepassword";

        public static string lng_notif_tl_stoprearm = "tstoprearm";
        public static string lng_notif_stoprearm = "stoprearm";

        /// <summary>
        /// Holds only a key; no length or other rule is stored here.
        /// </summary>
        public static string lng_pinlen = "pinlen";

        public static string lng_newpinmismatch = "newpinmismatch";

        public static string lng_currentpinnotmatched = "currentpinnotmatched";
        public static string lng_samepin = "newpincurrentpinissame";
        public static string lng_pinrequired = "pinisrequired";

        public static string lng_pinnum = "pinnum";
        public static string lng_pinmatch = "pinmatch";

    }
}
