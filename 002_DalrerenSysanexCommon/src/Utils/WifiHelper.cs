/*
 * Wi-Fi status helper. GetWifiInfo always throws NotSupportedException, and WifiInfo.Parse
 * extracts the SSID and signal strength from labelled text.
 */
using System;


namespace Dalreren.Sysanex.Common.Utils {
    public class WifiHelper
    {


        public static WifiInfo GetWifiInfo()
        {
            throw new NotSupportedException("Only supported for Netstandard 1.6");         
        }

        

        public class WifiInfo 
        {
            internal static WifiInfo Parse(string s)
            {
                
                try
                {
                    // Each value runs from two characters after the colon that follows its label
                    // up to the next newline, then is trimmed. "SSID : P4123\nSignal : 80%\n"
                    // gives SSID "P4123", Signal "80%" and Serial "123", with the P4 prefix
                    // dropped. A missing label or newline throws inside the try, and Parse returns
                    // null.
                    var str = s.Substring(s.IndexOf("SSID"));
                    str = str.Substring(str.IndexOf(":"));
                    str = str.Substring(2, str.IndexOf("\n") - 2).Trim();
                    var sig = s.Substring(s.IndexOf("Signal"));
                    sig = sig.Substring(sig.IndexOf(":"));
                    sig = sig.Substring(2, sig.IndexOf("\n") - 2).Trim();

                    return new WifiInfo(){SSID = str, Signal = sig, Serial = str.StartsWith("P4") ? str.Substring(2) : str};
                }
                catch (Exception){
                }
               return null;
            }
            public string SSID {get; private set;}
            public string Signal{get; private set;}
            public string Serial{get; private set;}
        }
    }
}
