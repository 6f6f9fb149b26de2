/*
 * Plain data holder for one firm record: an integer id, nickname, user name, creation time and
 * creator kept as strings, plus integer type and flag values. Each property reads and writes its
 * own private backing field with no checks or conversion, so any value, including null strings, is
 * stored as given.
 */
using System;

namespace TradeClient.Model
{
    public class FirmModel
    {
        private int m_FirmId;

        public int Firmid
        {
            get { return m_FirmId; }
            set { m_FirmId = value; }
        }
        private string m_Nickname;

        public string Nickname
        {
            get { return m_Nickname; }
            set { m_Nickname = value; }
        }
        private string m_Username;

        public string Username
        {
            get { return m_Username; }
            set { m_Username = value; }
        }
        private string m_Createtime;

        public string Createtime
        {
            get { return m_Createtime; }
            set { m_Createtime = value; }
        }
        private string m_Creater;

        public string Creater
        {
            get { return m_Creater; }
            set { m_Creater = value; }
        }
        private int m_Type;

        public int Type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }
        private int m_Ex_flag;

        public int Ex_flag
        {
            get { return m_Ex_flag; }
            set { m_Ex_flag = value; }
        }
    }
}
