/*
 * Carries the fields of a termination request as plain settable properties: a trader value, two
 * unsigned type and state codes, and two strings, with no checks and with defaults of zero and
 * null.
 */
using System;
using System.Timers;
using System.Windows;


using ZenraTra;
using System.Windows.Controls;


namespace TradeClient.Model
{
    public class TermReq
    {
        /// <summary>
        /// This is Int64, unlike the UInt32 of the two codes, so the trader value may be negative.
        /// </summary>
        private Int64 mTrader;
        private UInt32 mSign_type;
        private UInt32 mSign_state;
        private String mReason;
        private String mNickpwd;

        public TermReq()
        {
        }

        public Int64 Trader
        {
            get { return mTrader; }
            set { mTrader = value; }
        }

        public UInt32 Sign_type
        {
            get { return mSign_type; }
            set { mSign_type = value; }
        }

        public UInt32 Sign_state
        {
            get { return mSign_state; }
            set { mSign_state = value; }
        }

        public String Reason
        {
            get { return mReason; }
            set { mReason = value; }
        }

        public String Nickpwd
        {
            get { return mNickpwd; }
            set { mNickpwd = value; }
        }
    }
}
