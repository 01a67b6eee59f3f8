using System;
using System.Globalization;

namespace CCSAdaptor
{
    /// <summary>
    /// Texts of a register value in each radix. FromStringToULong reads back every text these give
    /// but the binary one, which FromBinStringToULong reads: "0x0000001F" hex, "00000001Fh" TI hex,
    /// "31" decimal, "037" octal, and a 32-bit float that always has a '.' or an exponent ("1.0").
    /// </summary>
    public class BaseConverter
    {
        public static ulong FromStringToULong(string Value)
        {
            Value = Value.Trim();
            if (Value.StartsWith("0x") || Value.StartsWith("0X"))
            {
                return Convert.ToUInt64(Value.Substring(2), 16);
            }
            if (Value.EndsWith("h") || Value.EndsWith("H"))
            {
                return Convert.ToUInt64(Value.Substring(0, Value.Length - 1), 16);
            }
            if (Value.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0 || Value == "NaN" || Value.EndsWith("Infinity"))
            {
                float floatValue = float.Parse(Value, CultureInfo.InvariantCulture);
                return BitConverter.ToUInt32(BitConverter.GetBytes(floatValue), 0);
            }
            if (Value.Length > 1 && Value[0] == '0')
            {
                return Convert.ToUInt64(Value.Substring(1), 8);
            }
            return ulong.Parse(Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// An empty text is 0, as a bit string whose leading zeros were trimmed.
        /// </summary>
        public static ulong FromBinStringToULong(string Value)
        {
            Value = Value.Trim();
            return (Value.Length == 0) ? 0 : Convert.ToUInt64(Value, 2);
        }

        public static string FromULongToHEXString(ulong Value)
        {
            return "0x" + Value.ToString("X8");
        }

        public static string FromULongToTIHEXString(ulong Value)
        {
            return "0" + Value.ToString("X8") + "h";
        }

        public static string FromULongToDECString(ulong Value)
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        public static string FromULongToOCTString(ulong Value)
        {
            return "0" + Convert.ToString((long)Value, 8);
        }

        public static string FromULongToBINString(ulong Value)
        {
            return Convert.ToString((long)Value, 2);
        }

        /// <summary>
        /// The low 32 bits read as a single-precision float.
        /// </summary>
        public static string FromULongToFLOATString(ulong Value)
        {
            float floatValue = BitConverter.ToSingle(BitConverter.GetBytes((uint)Value), 0);
            string text = floatValue.ToString("R", CultureInfo.InvariantCulture);
            if (text.IndexOfAny(new char[] { '.', 'E', 'N', 'I' }) < 0)
            {
                text += ".0";
            }
            return text;
        }
    }
}
