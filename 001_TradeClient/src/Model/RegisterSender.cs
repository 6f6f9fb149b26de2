/*
 * Extends the registration fields with a bank account name and type, and serialises everything for
 * a registration request.
 */
using System.Text;
using LitJson;
using TradeClient.NetWork;
using TradeClient.Utils;

namespace TradeClient.Model
{
    /// <summary>
    /// 注册信息（IPRCommunication.RegFieldBase 加上银行账户名称和类型）
    /// </summary>
    public class RegisterSender : IPRCommunication.RegFieldBase
    {
        public string Reg_BankAccountName { get; set; }

        public int Reg_BankAccountType { get; set; }

        public string Description()
        {
            return ObjectDumper.DescriptionDebugObject(this);
        }

        /// <summary>
        /// 各字段与登录名 Reg_username 组成的 JSON（UTF-8）
        /// </summary>
        public byte[] ToJsonBytes(string userName)
        {
            // The object is serialised with LitJson and parsed back so an extra Reg_username key
            // can be set before encoding; any key already of that name is overwritten.
            JsonData json = JsonMapper.ToObject(JsonMapper.ToJson(this));
            json["Reg_username"] = userName;
            return Encoding.UTF8.GetBytes(json.ToJson());
        }
    }

    /// <summary>
    /// 实名注册信息
    /// </summary>
    public class RegisterRealSender : RegisterSender
    {
    }
}
