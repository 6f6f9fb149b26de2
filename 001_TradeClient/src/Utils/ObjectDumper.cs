using System.Reflection;
using System.Text;

namespace TradeClient.Utils
{
    public static class ObjectDumper
    {
        /// <summary>
        /// 列出对象的字段和属性值，供日志使用，如 "{StartTime=930;SectMin=120}"
        /// </summary>
        public static string DescriptionDebugObject(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            StringBuilder builder = new StringBuilder("{");
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                builder.Append(field.Name).Append('=').Append(field.GetValue(obj)).Append(';');
            }
            foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0)
                {
                    builder.Append(property.Name).Append('=').Append(property.GetValue(obj)).Append(';');
                }
            }
            return builder.ToString().TrimEnd(';') + "}";
        }
    }
}
