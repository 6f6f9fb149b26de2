using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace TradeClient.Utils
{
    /// <summary>
    /// INI 配置文件读写（[SECTION] 与 KEY=VALUE 行）。相对路径放在程序目录下。
    /// </summary>
    public class IniFileConfig
    {
        private string path;

        public IniFileConfig(string path)
        {
            this.path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }

        /// <summary>
        /// 没有该项时返回空串
        /// </summary>
        public string IniReadValue(string section, string key)
        {
            string value;
            return Read().TryGetValue(section + "\n" + key, out value) ? value : "";
        }

        public void IniWriteValue(string section, string key, string value)
        {
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
            int sectionLine = lines.FindIndex(l => l.Trim() == "[" + section + "]");
            if (sectionLine < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + value);
            }
            else
            {
                int i = sectionLine + 1;
                for (; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
                {
                    int eq = lines[i].IndexOf('=');
                    if (eq > 0 && lines[i].Substring(0, eq).Trim() == key)
                    {
                        lines[i] = key + "=" + value;
                        break;
                    }
                }
                if (i == lines.Count || lines[i].TrimStart().StartsWith("["))
                {
                    lines.Insert(i, key + "=" + value);
                }
            }
            File.WriteAllLines(path, lines, Encoding.UTF8);
        }

        private Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(path))
            {
                return values;
            }
            string section = "";
            foreach (string raw in File.ReadAllLines(path, Encoding.UTF8))
            {
                string line = raw.Trim();
                int eq = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (eq > 0)
                {
                    values[section + "\n" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            return values;
        }
    }
}
