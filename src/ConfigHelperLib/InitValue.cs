using System;
using System.Collections.Generic;
using System.Text;

namespace ConfigHelperLib
{
    /// <summary>
    /// One entry of an init table, handed over by Form1.parse_list as "key:value,key:value,".
    /// The first field names the entry: two entries are equal when their first fields are.
    /// </summary>
    public class InitValue
    {
        private List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private string mergeError = "";

        public InitValue(string entry)
        {
            string[] parts = entry.Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                // The entry ends in a comma, so its last part is empty.
                if ((i == parts.Length - 1) && (0 == parts[i].Length))
                {
                    break;
                }
                int colon = parts[i].IndexOf(':');
                if (colon < 0)
                {
                    fields.Add(new KeyValuePair<string, string>(parts[i], ""));
                }
                else
                {
                    fields.Add(new KeyValuePair<string, string>(parts[i].Substring(0, colon), parts[i].Substring(colon + 1)));
                }
            }
        }

        /// <summary>
        /// The fields of a, then those of b whose key a lacks. A clobber entry c that gives one of
        /// a's keys another value is a contradiction, reported by getMergeError.
        /// </summary>
        public InitValue(InitValue a, InitValue b, InitValue c)
        {
            fields.AddRange(a.fields);
            foreach (KeyValuePair<string, string> field in b.fields)
            {
                if (null == a.valueOf(field.Key))
                {
                    fields.Add(field);
                }
            }
            if (null != c)
            {
                foreach (KeyValuePair<string, string> field in c.fields)
                {
                    string value = a.valueOf(field.Key);
                    if ((null != value) && (value != field.Value))
                    {
                        mergeError = "Clobber entry " + c.ToString() + " contradicts " + a.ToString() + " in <" + field.Key + ">.";
                        break;
                    }
                }
            }
        }

        private string valueOf(string key)
        {
            foreach (KeyValuePair<string, string> field in fields)
            {
                if (field.Key == key)
                {
                    return field.Value;
                }
            }
            return null;
        }

        private string name()
        {
            return (0 == fields.Count) ? "" : fields[0].Key + ":" + fields[0].Value;
        }

        public string isValid()
        {
            if (0 == fields.Count)
            {
                return "Entry has no field.";
            }
            List<string> keys = new List<string>();
            foreach (KeyValuePair<string, string> field in fields)
            {
                if ((0 == field.Key.Length) || (0 == field.Value.Length))
                {
                    return "Field <" + field.Key + ":" + field.Value + "> has no key or no value.";
                }
                if (keys.Contains(field.Key))
                {
                    return "Key <" + field.Key + "> is given twice.";
                }
                keys.Add(field.Key);
            }
            return "";
        }

        public bool isForce()
        {
            return "true" == valueOf("force");
        }

        public string getMergeError()
        {
            return mergeError;
        }

        public string ToFile()
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i < fields.Count; i++)
            {
                sb.Append((0 == i) ? "" : ",").Append(fields[i].Key).Append(":").Append(fields[i].Value);
            }
            return sb.Append("}").ToString();
        }

        public override string ToString()
        {
            return ToFile();
        }

        public override bool Equals(object obj)
        {
            InitValue other = obj as InitValue;
            return (null != other) && (name() == other.name());
        }

        public override int GetHashCode()
        {
            return name().GetHashCode();
        }
    }
}
