// Stand-in for GsmComm (the GSM modem library; the modem is a device). GsmCommMain keeps every
// message it is sent in App_Data/modem-outbox.txt of the site, one line a message, for a person to read.
using System;
using System.IO;
using System.Text.RegularExpressions;
using GsmComm.PduConverter;

namespace GsmComm.PduConverter
{
    public class SmsSubmitPdu
    {
        public string UserDataText { get; private set; }
        public string DestinationAddress { get; private set; }

        public SmsSubmitPdu(string userDataText, string destinationAddress)
        {
            if (destinationAddress == null || !Regex.IsMatch(destinationAddress, @"^\+?[0-9]+$"))
            {
                throw new ArgumentException("Invalid phone number: " + destinationAddress);
            }
            UserDataText = userDataText;
            DestinationAddress = destinationAddress;
        }
    }
}

namespace GsmComm.GsmCommunication
{
    public class GsmCommMain
    {
        readonly int port, baudRate, timeout;
        bool open;

        public GsmCommMain(int port, int baudRate, int timeout)
        {
            this.port = port;
            this.baudRate = baudRate;
            this.timeout = timeout;
        }

        public void Open() { open = true; }

        public void Close() { open = false; }

        /// <summary>
        /// In this stub it reports only whether Open was called, whereas GsmComm's IsConnected
        /// checks that a device answers.
        /// </summary>
        public bool IsConnected() { return open; }

        public void SendMessage(SmsSubmitPdu pdu)
        {
            if (!open)
            {
                throw new InvalidOperationException("Port COM" + port + " is not open");
            }
            string outbox = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            Directory.CreateDirectory(outbox);
            File.AppendAllText(Path.Combine(outbox, "modem-outbox.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                + " COM" + port + " " + baudRate + " baud, time-out " + timeout + " ms, to " + pdu.DestinationAddress + ": " + pdu.UserDataText + Environment.NewLine);
        }
    }
}
