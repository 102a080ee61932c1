// Stand-in for Mono.Android's Android.Telephony and Android.Provider: the phone's SMS manager puts
// each message in the device's outbox, and received messages arrive as PDUs that SmsMessage
// decodes. The PDU here is the stand-in's own: the sender and the body as length-prefixed UTF-8.
using System;
using System.IO;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Host;

namespace Android.Telephony
{
    public class SmsManager : Java.Lang.Object
    {
        public static SmsManager Default { get; } = new SmsManager();

        public void SendTextMessage(string destinationAddress, string scAddress, string text, PendingIntent sentIntent, PendingIntent deliveryIntent) =>
            Device.Current.SendSms(destinationAddress, text);
    }

    public class SmsMessage : Java.Lang.Object
    {
        SmsMessage(string address, string body)
        {
            OriginatingAddress = address;
            DisplayMessageBody = body;
        }

        public string OriginatingAddress { get; }

        public string DisplayOriginatingAddress => OriginatingAddress;

        public string DisplayMessageBody { get; }

        public static SmsMessage CreateFromPdu(byte[] pdu, string format)
        {
            var reader = new BinaryReader(new MemoryStream(pdu), Encoding.UTF8);
            return new SmsMessage(reader.ReadString(), reader.ReadString());
        }

        internal static byte[] Pdu(string address, string body)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream, Encoding.UTF8);
            writer.Write(address);
            writer.Write(body);
            return stream.ToArray();
        }
    }
}

namespace Android.Provider
{
    public static class Telephony
    {
        public static class Sms
        {
            public static class Intents
            {
                public static Android.Telephony.SmsMessage[] GetMessagesFromIntent(Intent intent) =>
                    ((Java.Lang.Object[])intent.Extras.Get("pdus")).Select(pdu => Android.Telephony.SmsMessage.CreateFromPdu((byte[])pdu, intent.GetStringExtra("format"))).ToArray();
            }
        }
    }
}
