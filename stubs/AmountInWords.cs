// Stand-in for the AmountInWords library: an amount in English words, rupees and paise, with the
// Indian grouping (thousand, lakh, crore).
using System;

namespace AmountInWords
{
    public class AmountInWords
    {
        static readonly string[] Ones = { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten",
            "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
        static readonly string[] Tens = { "", "", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
        static readonly long[] Units = { 10000000, 100000, 1000, 100 };
        static readonly string[] UnitNames = { "Crore", "Lakh", "Thousand", "Hundred" };

        public string ConvertIntoWords(decimal amount)
        {
            amount = Math.Round(amount, 2);
            long rupees = (long)Math.Floor(amount);
            long paise = (long)((amount - rupees) * 100);
            return "Rupees " + Words(rupees) + (paise > 0 ? " and Paise " + Words(paise) : string.Empty) + " Only";
        }

        static string Words(long number)
        {
            for (int i = 0; i < Units.Length; i++)
            {
                if (number >= Units[i])
                {
                    return Words(number / Units[i]) + " " + UnitNames[i] + (number % Units[i] > 0 ? " " + Words(number % Units[i]) : string.Empty);
                }
            }
            return number < 20 ? Ones[number] : Tens[number / 10] + (number % 10 > 0 ? " " + Ones[number % 10] : string.Empty);
        }
    }
}
