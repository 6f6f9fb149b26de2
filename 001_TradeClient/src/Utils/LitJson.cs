/*
 * Parses JSON text into a tree of MyJsonData nodes and writes such a tree back to JSON.
 * MyJsonMapper.ToObject hands LitJson a factory that creates a MyJsonData for every node, so the
 * cast of the result holds. MyJsonData.ToJson walks the tree through the recursive WriteJson with
 * the writer's validation off, and caches the first result.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TradeClient.Utils
{
    /// <summary>
    /// 扩展JSON映射，解析结果为MyJsonData
    /// </summary>
    class MyJsonMapper : LitJson.JsonMapper
    {
        /// <summary>
        /// Factory 
        /// </summary>
        private static LitJson.WrapperFactory wrapperFactory;

        public static MyJsonData ToObject(string json)
        {
            return (MyJsonData)LitJson.JsonMapper.ToWrapper(
                new LitJson.WrapperFactory(()=> { return new MyJsonData(); }), json);
        }

    }
    /// <summary>
    /// 返回的数据格式
    /// </summary>
    class MyJsonData : LitJson.JsonData
    {
        private string json;

        /// <summary>
        /// Checks the node kinds in a fixed order and writes the first match; a null node is
        /// written as an empty string value, and a node of none of the listed kinds writes nothing.
        /// </summary>
        static void WriteJson(LitJson.IJsonWrapper obj, LitJson.JsonWriter writer)
        {
            if (obj == null)
            {
                writer.Write("");
                return;
            }

            if (obj.IsString)
            {
                writer.Write(obj.GetString());
                return;
            }

            if (obj.IsBoolean)
            {
                writer.Write(obj.GetBoolean());
                return;
            }

            if (obj.IsDouble)
            {
                writer.Write(obj.GetDouble());
                return;
            }

            if (obj.IsInt)
            {
                writer.Write(obj.GetInt());
                return;
            }

            if (obj.IsLong)
            {
                writer.Write(obj.GetLong());
                return;
            }
            if (obj.IsArray)
            {
                writer.WriteArrayStart();
                foreach (LitJson.JsonData elem in (IEnumerable)obj)
                    WriteJson(elem, writer);
                writer.WriteArrayEnd();

                return;
            }

            if (obj.IsObject)
            {
                writer.WriteObjectStart();

                // Object keys are cast to string and values to JsonData before recursing into each
                // value.
                foreach (DictionaryEntry entry in ((System.Collections.IDictionary)obj))
                {
                    writer.WritePropertyName((string)entry.Key);
                    WriteJson((LitJson.JsonData)entry.Value, writer);
                }
                writer.WriteObjectEnd();

                return;
            }
        }

        public string ToJson()
        {
            // Once built, the cached text is returned as is, so edits to the tree after the first
            // call do not show in later results.
            if (json != null)
                return json;

            StringWriter sw = new StringWriter();
            LitJson.JsonWriter writer = new LitJson.JsonWriter(sw);
            writer.Validate = false;

            WriteJson(this, writer);
            json = sw.ToString();
            return json;
        }

    }

}
