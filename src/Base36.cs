/*
 * Converts between non-negative longs and lowercase base-36 strings, with digits 0-9 then a-z.
 * Encode(71) pushes 'z' (71 % 36 = 35) and then '1', and returns "1z". Decode("1z") computes 35·1
 * + 1·36 = 71. Encode(0) returns "" because the loop never runs. Decode("") returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalsaVex
{
    public class Base36
    {
        private const string CharList =
            "0123456789abcdefghijklmnopqrstuvwxyz";

        public string Encode(long input)
        {
            if (input < 0) throw new ArgumentOutOfRangeException("input", input, "input cannot be negative");

            var charArray = CharList.ToCharArray();
            var result = new Stack<char>();
            while (input != 0)
            {
                result.Push(charArray[input % 36]);
                input /= 36;
            }
            return new string(result.ToArray());
        }

        public long Decode(string input)
        {
            var reversed = input.ToLower().Reverse();
            long result = 0;
            int pos = 0;
            foreach (char c in reversed)
            {
                result += CharList.IndexOf(c) * (long)Math.Pow(36, pos);
                pos++;
            }
            return result;
        }
    }
}
