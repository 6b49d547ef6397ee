/*
 * Holds one log entry, an optional timestamp and its text, both fixed by the constructor.
 */
using System;

namespace MobileClientRAWTest.DataModels
{
    public class LogMessage
    {
        public DateTime? TimeStamp { get; protected set; }
        public String Message { get; protected set; }

        public LogMessage(DateTime? timeStamp, String message)
        {
            this.TimeStamp = timeStamp;
            this.Message = message;
        }
    }
}
