/*
 * String helpers for text handling: capitalizing, taking text between or after markers, cleaning
 * user input, simple password and e-mail checks, and cutting text into fixed-size pieces. Each
 * method works only on the string it is given. Some throw ArgumentNullException for blank
 * arguments; others return the input or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace GARVAZA.Shared.Extensions
{
    public static class StringExtensions
    {
        public static string UppercaseFirst(this string source)
        {
            // Null, blank and one-character strings come back as they are, without trimming. Other
            // strings are trimmed, then the first character is uppercased with the current
            // culture: "  hello" gives "Hello".
            if (String.IsNullOrWhiteSpace(source) || source.Length < 2)
                return source;

            source = source.Trim();

            string a = source[0].ToString().ToUpper();
            string b = source.Substring(1, source.Length - 1);

            return a + b;
        }

        public static string CapitalizeFirst(this string source)
        {
            // flag means the next letter starts a sentence. It is set at the start and after every
            // '!', '?' or '.', and the first letter after that clears it, so "hi. there" becomes
            // "Hi. There". Spaces and digits leave it set.
            bool flag = true;
            StringBuilder stringBuilder = new StringBuilder(source.Length);
            string value = source;
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (flag && char.IsLetter(c))
                {
                    stringBuilder.Append(char.ToUpper(c));
                    flag = false;
                }
                else
                {
                    stringBuilder.Append(c);
                }

                // The check runs after appending, so the punctuation mark is copied unchanged and
                // only affects the letter that follows.
                switch (c)
                {
                    case '!':
                    case '?':
                    case '.':
                        flag = true;
                        break;
                }
            }

            return stringBuilder.ToString();
        }
        
        /// <exception cref="ArgumentNullException"></exception>
        public static string GetBetween(this string source, string start, string end)
        {
            if (String.IsNullOrWhiteSpace(source))
                throw new ArgumentNullException("source");
            if (String.IsNullOrWhiteSpace(start))
                throw new ArgumentNullException("start");
            if (String.IsNullOrWhiteSpace(end))
                throw new ArgumentNullException("end");

            if (!source.Contains(start) || !source.Contains(end))
                return "";

            // Worked case: source "a[b]c" with start "[" and end "]" gives iStart 1 + 1 = 2 and
            // iEnd 3, so the result is "b".
            int iStart = source.IndexOf(start, 0, StringComparison.Ordinal) + start.Length;
            // The end marker is searched only after the first start marker; if it occurs only
            // before it, the result is empty too.
            int iEnd = source.IndexOf(end, iStart, StringComparison.Ordinal);
            if (iEnd == -1)
                return "";

            return source.Substring(iStart, iEnd - iStart);
        }

        /// <summary>
        /// Gets the string behind the start string.
        /// </summary>
        /// <param name="start">Start string</param>
        /// <exception cref="ArgumentNullException"></exception>
        public static string GetAfter(this string source, string start)
        {
            if (String.IsNullOrWhiteSpace(source))
                throw new ArgumentNullException("source");
            if (String.IsNullOrWhiteSpace(start))
                throw new ArgumentNullException("start");

            // Here the last occurrence of start is used, unlike GetBetween, which uses the first:
            // "a=b=c".GetAfter("=") gives "c". If start ends the string, iStart equals Length and
            // the result is empty.
            int iStart = source.LastIndexOf(start, StringComparison.Ordinal);
            if (iStart == -1)
                return "";
            iStart = iStart + start.Length;

            if (iStart < source.Length)
                return source[iStart..source.Length];

            return "";
        }

        public static string SafeUserInput(this string source, int maxLength = -1, bool removeReturn = true)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return "";
            }

            // Each line break (CRLF, a lone CR or LF) becomes a space, then every run of
            // whitespace shrinks to one space. When removeReturn is false, whitespace is only
            // trimmed at the ends.
            if (removeReturn)
            {
                source = Regex.Replace(source, @"\r\n?|\n", " ");
                source = source.Replace(Environment.NewLine, "");
                source = Regex.Replace(source, @"\s+", " ");
            }


            // Cutting happens before trimming, so the result can be shorter than maxLength. A
            // maxLength of zero or less means no limit.
            if ((maxLength > 0) && (source.Length > maxLength))
            {
                source = source.Substring(0, maxLength);
            }

            source = source.Trim();

            return source;
        }

        /// <summary>
        /// Überprüft, ob die Länge des Passwortes ausreicht und ob eine Zahl enthalten ist
        /// </summary>
        public static bool IsValidPassword(this string source)
        {
            // The only rules are at least seven characters and at least one character that
            // int.TryParse reads as a digit. A null source throws NullReferenceException here.
            if (source.Length < 7)
                return false;

            var hascharNumber = false;
            foreach (var character in source)
            {
                int i;
                if (int.TryParse(character.ToString(), out i))
                {
                    hascharNumber = true;
                    break;
                }
            }
            if (!hascharNumber)
                return false;

            return true;
        }

        /// <summary>
        /// Teilt einen String in Strings mit der angegebenen länge
        /// </summary>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="ArgumentException"></exception>
        public static IEnumerable<string> SplitInParts(this string source, int partLength)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (partLength <= 0)
                throw new ArgumentException("Part length has to be positive.",
                    "partLength");

            // The last part holds whatever is left: "abcdefg" with 3 gives "abc", "def", "g", and
            // an empty string gives no parts. Because this is an iterator, the argument checks
            // above run only when enumeration starts.
            for (var i = 0; i < source.Length; i += partLength)
                yield return source.Substring(i, Math.Min(partLength, source.Length - i));
        }

        /// <summary>
        /// Überprüft, ob der String eine gültige E-Mail-Adresse ist
        /// </summary>
        public static bool IsValidEMailAdress(this string source)
        {
            // A rough check, not full address parsing: it rejects strings under five characters,
            // strings with no '@' or '.', and any string containing a space, comma, colon or
            // semicolon.
            if (String.IsNullOrWhiteSpace(source))
            {
                return false;
            }

            if (source.Length < 5)
            {
                return false;
            }
            if (!source.Contains("@"))
            {
                return false;
            }

            if (!source.Contains("."))
            {
                return false;
            }

            if (source.Contains(" "))
            {
                return false;
            }

            if (source.Contains(" "))
            {
                return false;
            }

            if (source.Contains(","))
            {
                return false;
            }

            if (source.Contains(":"))
            {
                return false;
            }

            if (source.Contains(";"))
            {
                return false;
            }

            // Something must stand before the first '@'; the part after it needs 3+ characters and
            // a dot.
            if (source.StartsWith("@"))
            {
                return false;
            }

            var lastPart = source.Split('@')[1];

            if (lastPart.Length < 3)
            {
                return false;
            }

            if (!lastPart.Contains("."))
            {
                return false;
            }
            return true;
        }
    }
}
