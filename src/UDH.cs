/*
 * Wraps the Acr.UserDialogs confirm and prompt dialogs so callers pass text keys instead of
 * finished text; LangHelper.getLang turns each key into display text. The Cancel button always
 * uses the lng_cancel key, and the returned Tasks complete with the user's choice.
 */
using Acr.UserDialogs;
using System.Threading.Tasks;

namespace SecurityAlarm{


    public class UDH{

        /// <summary>
        /// ConfirmAsync takes the message first and the title second, hence dsc before title; the
        /// result is true for the Yes button.
        /// </summary>
        public static Task<bool> confirm(string title,string dsc){
            return Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(LangHelper.getLang(dsc),LangHelper.getLang(title),LangHelper.getLang(PConst.lng_yes),LangHelper.getLang(PConst.lng_cancel));
        }

        /// <summary>
        /// Unlike confirm, dsc is shown as given, so callers can pass text built at run time; only
        /// the title is looked up.
        /// </summary>
        public static Task<bool> confirmDsc(string title,string dsc){
            return Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(dsc,LangHelper.getLang(title),LangHelper.getLang(PConst.lng_yes),LangHelper.getLang(PConst.lng_cancel));
        }

        /// <summary>
        /// Lets the caller choose the key for the OK button.
        /// </summary>
        public static Task<bool> confirm(string title,string dsc,string ok){
            return Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(LangHelper.getLang(dsc),LangHelper.getLang(title),LangHelper.getLang(ok),LangHelper.getLang(PConst.lng_cancel));
        }

        /// <summary>
        /// Every text in the dialog is looked up by key; inputType only sets the keyboard type.
        /// </summary>
        public static Task<PromptResult> prompt(string title,string dsc,InputType inputType){
            // The PromptResult carries Ok and the typed Text, which ChargeActivity checks and
            // trims.
            return  Acr.UserDialogs.UserDialogs.Instance.PromptAsync(new PromptConfig
            {
                Title               = LangHelper.getLang(title),
                Message             = LangHelper.getLang(dsc),
                OkText              = LangHelper.getLang(PConst.lng_ok),
                CancelText          = LangHelper.getLang(PConst.lng_cancel),
                InputType           = inputType
            });
        }
    }    
}
