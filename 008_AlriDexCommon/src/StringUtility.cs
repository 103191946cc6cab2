/*
 * String helpers that pad text to a width counted in encoded bytes, and fill message templates
 * either with string.Format or with numbered %sNN placeholders.
 */
using AlriDex.Common.Data;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Text;

namespace AlriDex.Common
{
    public static class StringUtility
    {
        public static string PadRight(string str, int totalWidth)
        {
            if (str is null) return "";
            var strByteCount = Encoding.GetEncoding(CommonParams.メッセージ_文字コード_Shift_JIS).GetByteCount(str);
            var strLength = str.Length;
            // The width is shrunk by one for each extra byte beyond one per char. If あ encodes to
            // two bytes, "あa" is 2 chars and 3 bytes, so a totalWidth of 10 becomes 9, and the
            // result is 9 chars but 10 bytes wide.
            totalWidth += strLength - strByteCount;
            totalWidth = Math.Max(0, totalWidth);    //総幅はマイナスにはならない
            return str.PadRight(totalWidth);
        }

        public static string GetMessage(this string format, params string[] args)
        {
            return GetJPMessage(format, args);
        }

        public static string GetJPMessage(string format, params string[] args)
        {
            return string.Format(format, args);
        }

        public static string GetFormatAryMessage(string msg, params string[] words)
        {
            if (words is null) return msg;

            var fmtCounter = 1;
            foreach (var word in words)
            {
                // Placeholders are numbered from 1 in word order, and every occurrence is
                // replaced. For example, "Hi %s01, %s02" with words A and B gives "Hi A, B". From
                // the 100th word on, D2 yields three digits, such as %s100.
                msg = msg.Replace(string.Format("%s{0:D2}", fmtCounter), word);
                fmtCounter++;
            }

            return msg;
        }
    }
}
