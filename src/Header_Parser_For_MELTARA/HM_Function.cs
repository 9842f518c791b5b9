/*
 * Trims a line, turns tabs and carriage returns into spaces and collapses whitespace runs to one
 * space, so "#define\tX   1" becomes "#define X 1".
 */
using System;



using System.Text.RegularExpressions;

namespace Header_Parser_For_MELTARA
{
    class HM_Utility_Function
    {

        
        public static string StringTrim_Replace_EnterAndTab_CombineMultiSpaceToOne(string str)
        {
            str = str.Trim();
            if (str.Equals(string.Empty))
            {
                return "";
            }

            str = str.Replace('\t', ' ');
            str = str.Replace('\r', ' ');
            str = Regex.Replace(str, @"\s+", " ");


            return str;
        }


    
    }
}
