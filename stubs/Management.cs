// WMI 的替身：没有 WMI 的系统（Mono 的 System.Management 不能查询）上代替 System.Management 编入库中。
// 只有 Security.HaveRight 调用的成员；Win32_Processor 的查询从本机的 /proc/cpuinfo 读取。
using System;
using System.Collections.Generic;
using System.IO;
namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private string query;
        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }
        //每个物理处理器一个对象：Manufacturer、Name、SerialNumber
        public List<ManagementObject> Get()
        {
            if (query.IndexOf("Win32_Processor", StringComparison.OrdinalIgnoreCase) < 0)
            {
                throw new NotSupportedException("替身只支持Win32_Processor：" + query);
            }
            List<ManagementObject> result = new List<ManagementObject>();
            List<string> physicalIds = new List<string>();
            string serial = string.Empty;
            foreach (string block in File.ReadAllText("/proc/cpuinfo").Split(new string[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                Dictionary<string, string> fields = new Dictionary<string, string>();
                foreach (string line in block.Split('\n'))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0) fields[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
                if (fields.ContainsKey("Serial")) serial = fields["Serial"];
                if (!fields.ContainsKey("processor")) continue;
                string physicalId = fields.ContainsKey("physical id") ? fields["physical id"] : "0";
                if (physicalIds.Contains(physicalId)) continue;
                physicalIds.Add(physicalId);
                ManagementObject cpu = new ManagementObject();
                cpu.properties["Manufacturer"] = Field(fields, "vendor_id", "CPU implementer");
                cpu.properties["Name"] = Field(fields, "model name", "CPU part");
                result.Add(cpu);
            }
            foreach (ManagementObject cpu in result) cpu.properties["SerialNumber"] = serial;
            return result;
        }
        private static string Field(Dictionary<string, string> fields, string name, string armName)
        {
            if (fields.ContainsKey(name)) return fields[name];
            return fields.ContainsKey(armName) ? fields[armName] : string.Empty;
        }
    }

    public class ManagementObject
    {
        internal Dictionary<string, object> properties = new Dictionary<string, object>();
        public object this[string propertyName]
        {
            get
            {
                if (!properties.ContainsKey(propertyName)) throw new KeyNotFoundException("Not found");
                return properties[propertyName];
            }
        }
    }
}
