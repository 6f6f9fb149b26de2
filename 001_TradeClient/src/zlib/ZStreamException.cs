/*
 * Signals zlib stream errors as an IOException, with or without a message.
 */
using System;

namespace zlib
{
    [Serializable]
    public class ZStreamException : System.IO.IOException
    {
        public ZStreamException()
            : base()
        {
        }
        public ZStreamException(String s)
            : base(s)
        {
        }
    }
}
