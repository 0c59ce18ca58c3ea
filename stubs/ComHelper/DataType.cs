// Stand-in for ComHelper's property-list types: plain CLR values in a string-keyed dictionary and a
// list, read and written by handing on to the NuGet package plist-cil.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using P = Claunia.PropertyList;

namespace ComHelper.DataType
{
    public enum NSPropertyListFormat
    {
        Xml,
        Binary,
        NSPropertyListXMLFormat_v1_0 = Xml
    }

    /// <summary>
    /// A plist dictionary. Values are string, bool, long, double, byte[], DateTime, NSDictionary or
    /// NSArray; the indexer gives null for a missing key.
    /// </summary>
    public class NSDictionary : Dictionary<string, object>
    {
        public new object this[string key]
        {
            get { object value; return base.TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }

        /// <summary>The value as T (numbers converted between types), or def when missing or of another kind.</summary>
        public T TryGetValue<T>(string key, T def)
        {
            object value = this[key];
            if (value is T)
                return (T)value;
            if (value == null || typeof(T) == typeof(string) || !(value is IConvertible) || !(typeof(IConvertible).IsAssignableFrom(typeof(T))))
                return def;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return def;
            }
        }

        public string TryGetString(string key, string def = null)
        {
            object value = this[key];
            if (value is string || value is bool || value is long || value is double)
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return def;
        }

        public NSDictionary TryGetDict(string key, NSDictionary def = null)
        {
            return this[key] as NSDictionary ?? def;
        }

        public NSArray TryGetArray(string key, NSArray def)
        {
            return this[key] as NSArray ?? def;
        }

        /// <summary>A date or a number of seconds since 1970 as whole seconds; 0 when missing.</summary>
        public long TryGetDateLong(string key)
        {
            object value = this[key];
            if (value is DateTime)
                return (long)((DateTime)value).ToUniversalTime().Subtract(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
            return TryGetValue(key, 0L);
        }

        public static NSDictionary FromData(byte[] data, NSPropertyListFormat format)
        {
            return NSPropertyList.FromData(data, format).Root as NSDictionary;
        }

        public static NSDictionary FromFile(string path, NSPropertyListFormat format = NSPropertyListFormat.Xml)
        {
            return FromData(File.ReadAllBytes(path), format);
        }
    }

    public class NSArray : List<object>
    {
    }

    /// <summary>A parsed property list: Root is its top value.</summary>
    public class NSPropertyList
    {
        public object Root { get; private set; }

        /// <summary>Parses XML or binary plist data (the parser tells them apart).</summary>
        public static NSPropertyList FromData(byte[] data, NSPropertyListFormat format)
        {
            return new NSPropertyList { Root = PListConvert.FromNS(P.PropertyListParser.Parse(data)) };
        }
    }

    public static class PListConvert
    {
        /// <summary>The dictionary as XML plist bytes (UTF-8).</summary>
        public static byte[] ToPlist(NSDictionary dic)
        {
            return Encoding.UTF8.GetBytes(ToNS(dic).ToXmlPropertyList());
        }

        internal static object FromNS(P.NSObject obj)
        {
            if (obj is P.NSDictionary)
            {
                var dic = new NSDictionary();
                foreach (var pair in (P.NSDictionary)obj)
                    dic[pair.Key] = FromNS(pair.Value);
                return dic;
            }
            if (obj is P.NSArray)
            {
                var array = new NSArray();
                array.AddRange(((P.NSArray)obj).Select(FromNS));
                return array;
            }
            if (obj is P.NSNumber)
            {
                var number = (P.NSNumber)obj;
                if (number.isBoolean()) return number.ToBool();
                if (number.isInteger()) return number.ToLong();
                return number.ToDouble();
            }
            if (obj is P.NSString) return ((P.NSString)obj).Content;
            if (obj is P.NSData) return ((P.NSData)obj).Bytes;
            if (obj is P.NSDate) return ((P.NSDate)obj).Date;
            return null;
        }

        internal static P.NSObject ToNS(object value)
        {
            if (value is NSDictionary)
            {
                var dic = new P.NSDictionary();
                foreach (var pair in (NSDictionary)value)
                    dic.Add(pair.Key, ToNS(pair.Value));
                return dic;
            }
            if (value is NSArray)
                return new P.NSArray(((NSArray)value).Select(ToNS).ToArray());
            if (value is bool) return new P.NSNumber((bool)value);
            if (value is int || value is long) return new P.NSNumber(Convert.ToInt64(value));
            if (value is double || value is float) return new P.NSNumber(Convert.ToDouble(value));
            if (value is byte[]) return new P.NSData((byte[])value);
            if (value is DateTime) return new P.NSDate((DateTime)value);
            return new P.NSString(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }

    public static class BitUtils
    {
        /// <summary>Index of the first occurrence of pattern in data at or after start, or -1.</summary>
        public static int FindIndex(byte[] data, byte[] pattern, int start)
        {
            for (int i = Math.Max(0, start); i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
