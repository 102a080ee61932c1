/*
 * Builds command text for the current alarm system and queues it. Each public method forms a body
 * from a prefix, the session's PIN and any arguments, and SendSMS stores that body in SMSQueue
 * under the current system id, then starts SendService. The PIN and system id are read from
 * SessionManager on every call, so a command goes to whichever system is current at that moment.
 */
using Android.App;
using Android.Content;

namespace SecurityAlarm{
    public class SmsService{
        /// <summary>
        /// SendService is started only after the insert completes, so the body is already queued
        /// when the service starts.
        /// </summary>
        async static void SendSMS(string body)
        {
            SessionManager sm=new SessionManager();

            SMSQueue sms;

            sms = new SMSQueue(body, sm.GetCurrentSID());

            await sms.insert();

            var intent = new Intent(Application.Context, typeof(SendService));
            Application.Context.StartService(intent);
        }

        public static void GetBalance(){
            SendSMS("*"+GetPin());
        }

        public static void Recharge(string pin){
            SendSMS("#"+GetPin()+pin);
        }

        public static string GetPin(){
            SessionManager sm=new SessionManager();
            return sm.GetCurrentSPin();
        }

        /// <summary>
        /// The id is padded to two digits: 3 becomes "03" and 12 stays "12", so id 3 gives "E" +
        /// PIN + "03" + num.
        /// </summary>
        public static void SetNumber(int id,string num){
            string nid=id.ToString();
            if(nid.Length==1){
                nid="0"+nid;
            }
            SendSMS("E"+GetPin()+nid+num);
        }

        public static void SetSmsText(string code,string text){
            SendSMS(code+GetPin()+text);
        }

        public static void OutMsg(int n){
            SendSMS(n.ToString()+GetPin());
        }

        /// <summary>
        /// Same as OutMsg with "L" between the number and the PIN; n = 2 gives "2L" + PIN.
        /// </summary>
        public static void PermanentOutMsg(int n){
            SendSMS(n.ToString()+"L"+GetPin());
        }
        
        public static void Arm(){
            SendSMS("5"+GetPin());
        }

        public static void Disarm(){
            SendSMS("6"+GetPin());
        }

        public static void Outstat(){
            SendSMS("B"+GetPin());
        }

        public static void TogglePhoneCall(){
            SendSMS("7"+GetPin());
        }

        public static void ChangePin(string newPin){
            SendSMS("0"+GetPin()+newPin);
        }

        public static void Rearm(){
            SendSMS("F"+GetPin());
        }
    }
}
