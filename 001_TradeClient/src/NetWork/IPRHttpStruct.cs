/*
 * Defines the data shapes for a request protocol as nested types and constants. An 8-byte header
 * struct is paired with a matching length constant, and byte-wide request codes fit the header's
 * byte-sized Type field. Plain structs hold the field sets for login, queries, password changes,
 * version checks, wares, contracts and pickups. All twenty-one request codes shown are distinct
 * values, and the class has no methods.
 */
namespace TradeClient.NetWork
{
    public class IPRHttpStruct
    {
        #region Basic
        /// <summary>
        /// Equals the packed size of HEAD: 1 + 1 + 2 + 4 = 8 bytes.
        /// </summary>
        public const byte HEADER_LENGTH = 8;

        /// <summary>
        /// Under default sequential struct layout, flag sits at offset 0, Type at 1, res at 2 and
        /// Length at 4, so natural alignment adds no padding and the size stays 8.
        /// </summary>
        public struct HEAD
        {
            public byte flag;
            public byte Type;
            public ushort res;
            public uint Length;
        }

        /// <summary>
        /// The string fields are references, so this struct has no fixed byte size and must be
        /// serialized field by field, unlike HEAD.
        /// </summary>
        public struct RequestLogin
        {
            public string UserName;
            public string Passwd;
            public int System_type;
        }

        /// <summary>
        /// Each request code is a byte constant, so the compiler rejects any value above 255.
        /// </summary>
        public const byte REQUEST_LOGIN = 2;
		
		/// <summary>
		/// A default instance has Choosed set to false.
		/// </summary>
		public struct RequestMenu
        {
            public bool Choosed;
        }
		
        public const byte REQUESTPACKAGE_CUSTOM_RESET_PASSWD = 0x20;	///> 重设密码

        public const byte REQUESTPACKAGE_ONLINE_WARE = 0x61;	///> 上架物品服务
        public const byte REQUESTPACKAGE_ASSIGN_WARE = 0x35;	///> 上架物品服务
        public const byte REQUESTPACKAGE_SOMEONE_SHARE = 0x62;   ///> 查询某人共享物品服务

        #endregion

        #region 上架查询结构体
        public struct IssueQueryStruct
        {
            public long Deal_num;
            public int State;
            /// <summary>
            /// Unsigned 32-bit times cannot be negative; this struct enforces no ordering between
            /// BeginTime and EndTime.
            /// </summary>
            public uint BeginTime;
            public uint EndTime;
            /// <summary>
            /// Paging values are signed and unchecked here, so zero or negative values pass through
            /// as given.
            /// </summary>
            public int PageIndex;
            public int PageSize;
        }

        #endregion

        #region 物品指派结构体
        public struct WareAssign
        {
            public long Deal_num;
            public uint BeginTime;
            public uint EndTime;
            public int PageIndex;
            public int PageSize;
        }
        #endregion

        #region 传统物品信息
        public const byte IPR_HTTP_REQUESTPACKAGE_WARE_INFO = 0x2A;//查询威客物品信息

        #endregion


        #region 威客服务请求字段

        public const byte REQUESTPACKAGE_WARE_SALE = 0x44;	///> 物品拍卖服务 2-20

        public const byte REQUESTPACKAGE_WARE_ONLINE_CANCEL = 0xcc;	///> 已上架物取消

        public const byte REQUESTPACKAGE_WARE_PEIHAO_LIST = 0x72;   ///> 所有在售配号查询

        public const byte REQUESTPACKAGE_WARE_BOLLAT_INFO = 0x73;   ///> 公告拍卖物品信息

        public const byte REQUESTPACKAGE_WARE_BOLLAT_SUM = 0x74;   ///> 公告拍卖物品信息

        public const byte REQUESTPACKAGE_SYSTEM_MESSAGE = 0xB0;	///> 系统公告           2-19

        public const byte REQUESTPACKAGE_VERSION = 0x5A;	///> 客户端检查版本更新  //2-20
        public const byte HTTP_REQUESTPACKAGE_SERVERS = 0xDF;

        public const byte REQUESTPACKAGE_WARE_PICKUP = 0xBD;    //提货查询

        public const byte REQUESTPACKAGE_WARE_PICKUP_APPLY = 0xBE;  //提货申请        

        /// <summary>
        /// In default(HTTP_MODIFY_PWD) every string is null and every number is zero.
        /// </summary>
        public struct HTTP_MODIFY_PWD                           //用户密码修改2-20
        {
            public long Traderid;
            public string Nickname;
            public string Nickpwd;
            public string Oldpwd;
            public ulong Firmid;
            public int OptType;
        }

        public struct CheckVersion                               //版本更新2-20
        {
            public string OtaVer;
            public long Firmid;
        }

        public struct Trader_Ware                                //2-20
        {
            public int Id;
            public int Activityid;
            public long Traderid;
            public string Ware_id;
            public int Warenum;
            public int Base;
            public int Donate;
            public int Initdate;
            public int Lockcount;
            public int Locked;
            public int Issueprice;
            public int Cont_type;
            public string Nickpwd;
        }

        #region 履单查询

        /// <summary>
        /// Written in decimal, 187 and 188 are 0xBB and 0xBC, next to the pickup codes 0xBD and
        /// 0xBE.
        /// </summary>
        public const byte REQUESTPACKAGE_TRADER_CONTRACT = 187;	///> 履单查询

        public const byte REQUESTPACKAGE_TRADER_CONTRACT_ADD = 188;	///>履单维护添加

        public struct TraderContract
        {
            public int Id;
            public long Traderid;
            public string Username;
            public string Address;
            public string Remark;
            public string Phone;
        }
        #endregion

        #region 合买股权

        /// <summary>
        /// 154 is 0x9A.
        /// </summary>
        public const byte REQUESTPACKAGE_WARE_PACK = 154;	///> 合买包查询

        public struct Ware_pickup
        {
            public string Ware_id;
            public int Pack_id;
            public int Houseid;
            public int Quantity;
            public int Method;
            public long Traderid;
            public int Contactid;
        }
        #endregion

        #region 库存查询
        public const byte REQUESTPACKAGE_WARE_HOUSE = 0xB6;
        #endregion

        #region 所有报表
        /// <summary>
        /// 214 is 0xD6, which is distinct from every other code in this class.
        /// </summary>
        public const byte REQUESTPACKAGE_TRADER_ALL_REPORT = 214;
        #endregion

        #endregion
    }
}
