/*
 * Holds two message strings from a signing termination, one for success and one for error; both
 * stay null until a caller sets them.
 */
using System;


namespace TradeClient.Model
{
    public class SigningTerminationResult
    {
        private String mSuccMsg;
        private String mErrMsg;

        public SigningTerminationResult()
        {

        }

        public String SuccMsg
        {
            get { return mSuccMsg; }
            set { mSuccMsg = value; }
        }

        public String ErrMsg
        {
            get { return mErrMsg; }
            set { mErrMsg = value; }
        }
    }
}
