/*
 * Describes one stock-into-warehouse entry that DataContract serialization can carry, with each
 * stored property marked as a data member. It also covers the warehouse name, location name and
 * maximum location count. Two computed, unserialised properties read the same Ex_flag value in
 * different ways to produce status labels.
 */
using System;
using System.Runtime.Serialization;

namespace TradeClient.Model
{
    [Serializable]
    [DataContract]
    public class NewWareToHouse
    {
        int id;
        /// <summary>
        /// With no Name given, the serialized member names are the property names as written, for
        /// example Houseid and Ex_flag.
        /// </summary>
        [DataMemberAttribute]
        public int Id { get => id; set => id = value; }
        int quantity;
        [DataMemberAttribute]
        public int Quantity { get => quantity; set => quantity = value; }
        int houseId;
        [DataMemberAttribute]
        public int Houseid { get => houseId; set => houseId = value; }
        int locId;
        [DataMemberAttribute]
        public int Locid { get => locId; set => locId = value; }
        long traderId;
        [DataMemberAttribute]
        public long Traderid { get => traderId; set => traderId = value; }
        int exFlag;
        [DataMemberAttribute]
        public int Ex_flag { get => exFlag; set => exFlag = value; }
        public string Ex_flag_Display
        {
            get
            {
                // Codes 0, 1 and 2 map to three review-state labels, and any other value shows as
                // an empty string.
                switch (Ex_flag)
                {
                    case 0:
                        return "未审核";
                    case 1:
                        return "已审核";
                    case 2:
                        return "已拒绝";
                    default:
                        return "";
                }
                }
        }
        string date;
        [DataMemberAttribute]
        public string Date { get => date; set => date = value; }
        string creator;
        [DataMemberAttribute]
        public string Creator { get => creator; set => creator = value; }
        string name;
        [DataMemberAttribute]
        public string Name { get => name; set => name = value; }
        public string Ex_flag_Package_Display
        {
            get
            {
                // Only flag 1 gives "无效". Every other value, including 0 and 2, gives "有效", which
                // differs from how Ex_flag_Display reads the same codes.
                if(Ex_flag == 1)
                    return "无效";
                else
                     return "有效";
            }
        }
        string houseName;
        [DataMemberAttribute]
        public string Hname { get => houseName; set => houseName = value; }
        int maxLoc;
        [DataMemberAttribute]
        public int Max_loc { get => maxLoc; set => maxLoc = value; }
        int locationId;
        /// <summary>
        /// This has its own backing field and is set apart from Locid, so the two can hold
        /// different values.
        /// </summary>
        [DataMemberAttribute]
        public int Loc_id { get => locationId; set => locationId = value; }
        string locName;
        [DataMemberAttribute]
        public string Loc_name { get => locName; set => locName = value; }
    }
}
