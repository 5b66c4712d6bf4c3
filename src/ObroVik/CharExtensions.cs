/*
 * Extension methods on char: one turns a single hex digit into its numeric value as a float, the
 * other checks whether a character is allowed in a log event value.
 */
using UnityEngine;

namespace ObroVik
{
    public static class CharExtensions
    {
        public static float HexToFloat(this char input)
        {
            // Digits map by subtracting the code of '0' (48), so '7' gives 7.
            if (input >= '0' && input <= '9')
            {
                return input - 48;
            }
            else
            {
                return input - 65 + 10 ;
            }
        }

        public static bool IsValidLogEventValue(this char input)
        {
            if (input >= 'a' && input <= 'z')
            {
                return true;
            }
            if (input >= 'A' && input <= 'Z') {
                return true;
            }
            if (input >= '0' && input <= '9') {
                return true;
            }
            // Only ASCII letters, digits and these six symbols pass; every other character returns
            // false.
            if(input == '+' || input == '_' || input == '\\' || input == '.' || input == ' ' || input == '$')
            {
                return true;
            }
            return false;
        }
    }
}
