/*
 * Holds stateless checks that return a bool, used by forms. There are string checks, EditText
 * overloads that forward the control's Text, numeric equality, and collection size bounds. Most
 * string checks trim first, but isMatchLength and isBetween(string) measure the raw length. Regex
 * checks use a 250 ms timeout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using Android.Widget;

namespace SecurityAlarm
{
    public class Validator
    {
        public Validator()
        {
        }

        public bool IsValidEmail(string strIn)
        {
            if (String.IsNullOrEmpty(strIn))
                return false;

            try
            {
                // A match that runs past the 250 ms timeout is caught below and reported as false
                // instead of throwing.
                return Regex.IsMatch(strIn,
                    @"^(?(\"")(\"".+?(?<!\\)\""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" +
                    @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException ex)
            {
                return false;
            }
        }
        public bool isAlphaNum(string str)
        {
            // The * quantifier lets an empty or all-space string pass as true.
            return Regex.IsMatch(str.Trim(), "^[a-zA-Z0-9]*$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

        }
        public bool isNum(string str)
        {
            return Regex.IsMatch(str.Trim(), "^[0-9]*$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));

        }
        public bool isNum(EditText str)
        {
            return isNum(str.Text);
        }
        public bool isEmpty(string str)
        {
            // The string must not be null, because Trim is called on it directly; spaces alone
            // count as empty.
            if (str.Trim().Length == 0)
            {
                return true;
            }
            return false;
        }

        public bool isEmpty(EditText str)
        {
            if (str.Text.Trim().Length == 0)
            {
                return true;
            }
            return false;
        }

        public bool isMatchLength(string str, int num)
        {
            return str.Length == num;
        }
        public bool isMatchLength(EditText str, int num)
        {
            return isMatchLength(str.Text, num);
        }
        public bool isLessThan(string str, int i)
        {
            return str.Trim().Length < i;
        }
        public bool isMatch(string str0, string str1)
        {
            return str0.Trim().Equals(str1.Trim());
        }
        public bool isMatch(EditText str0, EditText str1)
        {
            return isMatch(str0.Text, str1.Text);
        }
        //adding numbervalidator

        public bool isMatch(long l0, long l1)
        {
            // CompareTo treats two NaN doubles as equal, so isMatch(double.NaN, double.NaN) is
            // true, unlike ==.
            return l1.CompareTo(l0) == 0;
        }
        public bool isMatch(int i0, int i1)
        {
            return i1.CompareTo(i0) == 0;
        }
        public bool isMatch(double d0, double d1)
        {
            return d1.CompareTo(d0) == 0;
        }
        public bool ArrayMinCount<T>(List<T> list, int count)
        {
            return list.Count >= count;
        }

        public bool ArrayMinCount(Array list, int count)
        {
            return list.Length >= count;
        }
        public bool ArrayMaxCount<T>(List<T> list, int count)
        {
            // The upper bound is exclusive: ArrayBetween(list, 1, 3) accepts counts 1 and 2 but
            // not 3.
            return list.Count < count;
        }
        public bool ArrayMaxCount(Array list, int count)
        {
            return list.Length < count;
        }
        public bool ArrayBetween(Array list, int min, int max)
        {
            return ArrayMaxCount(list, max) && ArrayMinCount(list, min);
        }
        public bool ArrayBetween<T>(List<T> list, int min, int max)
        {
            return ArrayMaxCount(list, max) && ArrayMinCount(list, min);
        }

        public bool IsValidMobile(string str)
        {
            string[] startWith = { "09" };
            str = str.Trim();
            // All three conditions must hold after trimming; for example "09123456789" passes,
            // while "9123456789" fails the prefix and the length checks.
            if (str.All(char.IsDigit) && startWith.Any(str.StartsWith) && str.Length == 11)
            {
                return true;
            }
            return false;

        }
        public bool isMoreThan(string str, int size)
        {
            return str.Trim().Length > size;

        }
        public bool isValidWeb(string str)
        {
            return false;
        }
        public bool isBetween(int number, int min, int max)
        {
            return number >= min && !(number > max);
        }
        public bool isBetween(string text, int min, int max)
        {
            // Both bounds are inclusive and the text is not trimmed, so " 123" has length 4 and
            // passes isBetween(text, 4, 4).
            return text.Length >= min && !(text.Length > max);
        }


        public  bool ContainsUnicodeCharacter(string input)
        {
            // Any char above 255, outside the Latin-1 range, makes this true; "é" (233) alone
            // gives false.
            return input.Any(c => c > 255);
        }
    }
}
