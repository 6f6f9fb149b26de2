// Stand-in for the HTTP server (ports 85, 86 and 9000), for local runs only: line load, version check, the /app/tcrun
// requests by their code, SMS codes (written to this console instead of sent), deposits and withdrawals, and the
// few pages the client shows in its browser windows. A /app/tcrun body is Base64 text of the 8-byte IPRHttpStruct.HEAD,
// a prefix ("", "TC", "search") and JSON; the answer is that HEAD with the request's code, then JSON.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LitJson;
using TradeClient.Model;
using TradeClient.NetWork;
using TradeClient.Utils;

namespace StubServers
{
    public static class HttpStub
    {
        /// <summary>
        /// --update 给出时，版本应答报这个版本，更新包为该目录打成的 zip
        /// </summary>
        public static string UpdateVersion;
        public static string UpdateDir;

        private static Dictionary<string, string> smsCodes = new Dictionary<string, string>();
        private static Random random = new Random();

        private class Answer
        {
            public int Status = 200;
            public string Type = "application/octet-stream";
            public byte[] Body;
        }

        public static void Listen(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            TcpStub.Background(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    TcpStub.Background(() => Serve(client));
                }
            });
        }

        private static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    MemoryStream head = new MemoryStream();
                    while (!head.ToArray().Skip((int)Math.Max(0, head.Length - 4)).SequenceEqual(new byte[] { 13, 10, 13, 10 }))
                    {
                        int b = stream.ReadByte();
                        if (b < 0)
                        {
                            return;
                        }
                        head.WriteByte((byte)b);
                    }
                    string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                    Dictionary<string, string> headers = lines.Skip(1).Where(l => l.Contains(':'))
                        .ToDictionary(l => l.Substring(0, l.IndexOf(':')).Trim().ToLowerInvariant(), l => l.Substring(l.IndexOf(':') + 1).Trim());
                    if (headers.ContainsKey("expect"))
                    {
                        stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    }
                    byte[] body = new byte[headers.ContainsKey("content-length") ? int.Parse(headers["content-length"]) : 0];
                    for (int read = 0; read < body.Length;)
                    {
                        int n = stream.Read(body, read, body.Length - read);
                        if (n <= 0)
                        {
                            return;
                        }
                        read += n;
                    }
                    string target = lines[0].Split(' ')[1];
                    string path = target.Split('?')[0];
                    Dictionary<string, string> query = Form(target.Contains('?') ? target.Substring(target.IndexOf('?') + 1) : "");
                    Answer answer;
                    lock (Program.Lock)
                    {
                        answer = Route(path, query, body, headers.ContainsKey("host") ? headers["host"] : "127.0.0.1");
                    }
                    string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + answer.Status + (answer.Status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: " + answer.Type
                        + "\r\nContent-Length: " + answer.Body.Length + "\r\nX-Real-IP: " + ip + "\r\nConnection: close\r\n\r\n"));
                    stream.Write(answer.Body);
                }
            }
            catch (Exception e)
            {
                Program.Log("HTTP 出错：" + e.Message);
            }
        }

        private static Dictionary<string, string> Form(string text)
        {
            return text.Split('&').Where(p => p.Contains('=')).ToDictionary(p => WebUtility.UrlDecode(p.Substring(0, p.IndexOf('='))), p => WebUtility.UrlDecode(p.Substring(p.IndexOf('=') + 1)));
        }

        private static Answer Route(string path, Dictionary<string, string> query, byte[] body, string host)
        {
            if (path == "/app/querymaxconn")
            {
                JsonData lines = JsonArray(Program.Data.Lines.Select(line => Obj("message", line, "currConn", TradeServer.Count, "maxConn", Program.Data.MaxConn)));
                return new Answer { Type = "application/json", Body = Encoding.UTF8.GetBytes(lines.ToJson()) };
            }
            if (path == "/sendsms" || path == "/verifycode")
            {
                Dictionary<string, string> form = Form(Encoding.UTF8.GetString(body));
                string phone = form.ContainsKey("phone") ? form["phone"] : "";
                if (path == "/verifycode")
                {
                    bool ok = form.ContainsKey("code") && SmsCodeMatches(phone, form["code"]);
                    return Packet(0, ok ? Obj("SuccMsg", "验证通过") : Obj("ErrMsg", "验证码不正确"));
                }
                if (phone.Length != 11 || !phone.All(char.IsDigit))
                {
                    return Packet(0, Obj("ErrMsg", "手机号不正确"));
                }
                smsCodes[phone] = random.Next(100000, 1000000).ToString();
                Program.Log("短信验证码 → " + phone + "：" + smsCodes[phone]);
                return Packet(0, Obj("SuccMsg", "验证码已发送"));
            }
            if (path == "/app/tcrun" || path == "/pay/newpos" || path == "/kftpay/pay_to_bank_account")
            {
                byte[] packet = Convert.FromBase64String(Encoding.ASCII.GetString(body).Trim());
                IPRHttpStruct.HEAD head = (IPRHttpStruct.HEAD)IPRUtil.BytesToStruct(packet, typeof(IPRHttpStruct.HEAD));
                int start = Array.FindIndex(packet, IPRHttpStruct.HEADER_LENGTH, b => b == '{' || b == '[');
                JsonData req = start < 0 ? Obj() : JsonMapper.ToObject(Encoding.UTF8.GetString(packet, start, packet.Length - start));
                if (path == "/app/tcrun")
                {
                    string prefix = Encoding.ASCII.GetString(packet, IPRHttpStruct.HEADER_LENGTH, (start < 0 ? packet.Length : start) - IPRHttpStruct.HEADER_LENGTH);
                    return Packet(head.Type, TcRun.Handle(head.Type, prefix, req));
                }
                return InOut(head.Type, req, path == "/pay/newpos", host);
            }
            if (path == "/pay/result")
            {
                Flow flow = Exchange.Flows.Find(f => f.Serial.ToString() == (query.ContainsKey("serial") ? query["serial"] : ""));
                return Page("入金", flow == null ? "没有这笔入金" : "入金流水 " + flow.Serial + "：" + Exchange.Yuan(flow.Amount) + " 元，已到账（" + flow.Serial_time + "）");
            }
            if (path == "/app/renderKindEditor")
            {
                NewSysMsg notice = Program.Data.Notices.Find(n => n.Id.ToString() == (query.ContainsKey("id") ? query["id"] : ""));
                return notice == null ? Page("系统公告", "没有这条公告") : Page(notice.Title, notice.Create_time + "<br/>" + WebUtility.HtmlEncode(notice.Summary));
            }
            if (path == "/app/webreg" || path == "/app/firstlogin")
            {
                return Page(path == "/app/webreg" ? "开户申请" : "忘记密码", "本机模拟服务器没有网页开户和找回密码，请用客户端的注册窗口开户。");
            }
            if (UpdateDir != null && path == UpdatePath())
            {
                MemoryStream zip = new MemoryStream();
                ZipFile.CreateFromDirectory(UpdateDir, zip);
                return new Answer { Type = "application/zip", Body = zip.ToArray() };
            }
            return new Answer { Status = 404, Type = "text/plain", Body = Encoding.UTF8.GetBytes("not found") };
        }

        public static string UpdatePath()
        {
            return "/update/TradeClient_" + UpdateVersion + ".zip";
        }

        /// <summary>
        /// 入金（答支付结果页地址）和出金：核对资金密码、签约状态和可用资金后记账，推送消息
        /// </summary>
        private static Answer InOut(byte type, JsonData req, bool deposit, string host)
        {
            User user = Exchange.FindUser(Num(req, "Trader"));
            long amount = Num(req, "Amount");
            string err = user == null ? "交易账户不存在" : Str(req, "Nickpwd") != user.FundHash ? "资金密码不正确" : user.Sign_type != 1 ? "尚未签约银行"
                : amount <= 0 ? "金额不正确" : !deposit && amount > user.Money - user.Frozen ? "可用资金不足" : null;
            if (err != null)
            {
                return Packet(type, Obj("ErrMsg", err));
            }
            Flow flow = new Flow
            {
                Serial = Exchange.NextSerial(), In_or_out = deposit ? 0 : 1, Serial_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), Amount = amount,
                Trader = user.Traderid, Account_name = Str(user.Info, "Account_name"), Account_no = Str(req, "Account_no"), Date = Program.Today
            };
            Exchange.Flows.Add(flow);
            user.Money += deposit ? amount : -amount;
            if (deposit)
            {
                user.InMoney += amount;
            }
            else
            {
                user.OutMoney += amount;
            }
            TradeServer.PushMessage(user.Traderid, (deposit ? "入金 " : "出金 ") + Exchange.Yuan(amount) + (deposit ? " 元已到账" : " 元已转出") + "，流水号 " + flow.Serial);
            if (deposit)
            {
                return new Answer { Type = "text/plain", Body = Encoding.UTF8.GetBytes("http://" + host + "/pay/result?serial=" + flow.Serial) };
            }
            return Packet(type, Obj("SuccMsg", "出金 " + Exchange.Yuan(amount) + " 元已受理，流水号 " + flow.Serial));
        }

        private static Answer Packet(byte type, JsonData json)
        {
            byte[] data = Encoding.UTF8.GetBytes(json.ToJson());
            IPRHttpStruct.HEAD head = new IPRHttpStruct.HEAD { Type = type, Length = (uint)(IPRHttpStruct.HEADER_LENGTH + data.Length) };
            return new Answer { Body = IPRUtil.StructToBytes(head).Concat(data).ToArray() };
        }

        private static Answer Page(string title, string html)
        {
            return new Answer
            {
                Type = "text/html; charset=utf-8",
                Body = Encoding.UTF8.GetBytes("<html><head><meta charset=\"utf-8\"><title>" + title + "</title></head><body><h3>" + title + "</h3><p>" + html + "</p></body></html>")
            };
        }

        /// <summary>
        /// JSON 对象：键、值成对给出；值为 JsonData 或 int、long、bool、string，其余先转成 JSON
        /// </summary>
        public static JsonData Obj(params object[] pairs)
        {
            JsonData json = new JsonData();
            json.SetJsonType(JsonType.Object);
            return Put(json, pairs);
        }

        public static JsonData Put(JsonData json, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                object value = pairs[i + 1];
                json[(string)pairs[i]] = value is JsonData ? (JsonData)value : value is IEnumerable<JsonData> ? JsonArray((IEnumerable<JsonData>)value)
                    : value is int || value is long || value is bool || value is string ? new JsonData(value) : Json(value);
            }
            return json;
        }

        private static JsonData JsonArray(IEnumerable<JsonData> items)
        {
            JsonData array = new JsonData();
            array.SetJsonType(JsonType.Array);
            foreach (JsonData item in items)
            {
                array.Add(item);
            }
            return array;
        }

        public static JsonData Json(object value)
        {
            return JsonMapper.ToObject(JsonMapper.ToJson(value));
        }

        public static bool SmsCodeMatches(string phone, string code)
        {
            return smsCodes.ContainsKey(phone) && smsCodes[phone] == code;
        }

        public static string Str(JsonData json, string key)
        {
            return json.IsObject && json.Keys.Contains(key) && json[key] != null ? json[key].ToString() : "";
        }

        public static long Num(JsonData json, string key)
        {
            long value;
            return long.TryParse(Str(json, key), out value) ? value : 0;
        }
    }
}
