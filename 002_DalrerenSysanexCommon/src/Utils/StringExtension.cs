/*
 * String helpers that leave null, empty and one-character strings unchanged.
 */
using System;
using System.Globalization;

namespace Dalreren.Sysanex.Common.Utils {
    public static class StringExtension {
        public static string ToCamelCase(this string str) {             
            if( !string.IsNullOrEmpty(str) && str.Length > 1) {
                char[] charArr = str.ToCharArray();
                // Only the first character is lowered, so "HelloWorld" becomes "helloWorld" and
                // separators are kept.
                charArr[0] = char.ToLowerInvariant(charArr[0]);                
                return new string(charArr);            
            } else {
                return str;                
            }
        }

        public static string ToTitleCase(this string str) {
            if( !string.IsNullOrEmpty(str) && str.Length > 1){
                TextInfo textInfo = CultureInfo.InvariantCulture.TextInfo;
                // Invariant title casing capitalizes each word and keeps fully upper-case words,
                // so "hello API world" becomes "Hello API World".
                return textInfo.ToTitleCase(str);
            }
            return str;
        }
    }
}
