/*
 * Turns data-rate enumeration values into display labels. GetEnumerationDescription takes a boxed
 * value and matches its exact runtime type against nine data-rate enumerations. It then hands the
 * value to the matching GetDescriptionOfDataRate overload; any other type falls back to ToString,
 * and null gives an empty string. Each overload is a fixed switch from member to label: the 11a,
 * 11b and 11g rates read like "6 Mbps(OFDM)", the 11n and 11ac rates like "HT20-MCS0" or
 * "VHT80-MCS9", and the Bluetooth members like "1dh3-prbs9". The class holds no state, so calls
 * may come in any order.
 */
namespace WLAN.Meter.Common
{
    public static class EnumerationsHelper
    {
        /// <summary>
        /// The parameter must be the enumeration value itself, not its underlying number. For
        /// example, a boxed int 3 has type Int32, matches no branch and returns "3".
        /// </summary>
        public static string GetEnumerationDescription(object enumerationItem)
        {
            // This stays empty only for null input; every non-null input reaches one of the
            // branches below and overwrites it.
            string description = string.Empty;
            if (enumerationItem != null)
            {
                // The comparison is on exact type. Once a branch matches, the unboxing cast in
                // that branch is to the very same enumeration type and cannot fail.
                System.Type type = enumerationItem.GetType();
                if (type == typeof(DataRate11a))
                {
                    // Example: DataRate11a.Mbps9 passed as object lands here and returns "9
                    // Mbps(OFDM)".
                    description = GetDescriptionOfDataRate((DataRate11a)enumerationItem);
                }
                else if (type == typeof(DataRate11b))
                {
                    description = GetDescriptionOfDataRate((DataRate11b)enumerationItem);
                }
                else if (type == typeof(DataRate11g))
                {
                    description = GetDescriptionOfDataRate((DataRate11g)enumerationItem);
                }
                else if (type == typeof(DataRate11n20))
                {
                    description = GetDescriptionOfDataRate((DataRate11n20)enumerationItem);
                }
                else if (type == typeof(DataRate11n40))
                {
                    // The 40 and 80 variants of 11ac route to overloads that cover one more MCS
                    // member than the 20 variant.
                    description = GetDescriptionOfDataRate((DataRate11n40)enumerationItem);
                }
                else if (type == typeof(DataRate11ac20))
                {
                    description = GetDescriptionOfDataRate((DataRate11ac20)enumerationItem);
                }
                else if (type == typeof(DataRate11ac40))
                {
                    description = GetDescriptionOfDataRate((DataRate11ac40)enumerationItem);
                }
                else if (type == typeof(DataRate11ac80))
                {
                    description = GetDescriptionOfDataRate((DataRate11ac80)enumerationItem);
                }
                else if (type == typeof(DataRateBluetooth))
                {
                    // Bluetooth values go through the same dispatch even though their labels
                    // follow a different pattern from the WLAN rates.
                    description = GetDescriptionOfDataRate((DataRateBluetooth)enumerationItem);
                }
                else
                {
                    // This is the fallback for every other type, including other enumerations,
                    // which then show their member name. A type that overrides ToString returns
                    // that text instead.
                    description = enumerationItem.ToString();
                }
            }
            return description;
        }

        /// <summary>
        /// Maps the eight 11a members to OFDM labels. The switch has no default, so a value outside
        /// the cases, such as an undefined number cast to DataRate11a, returns an empty string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11a dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11a.Mbps6:
                    description = "6 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps9:
                    description = "9 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps12:
                    description = "12 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps18:
                    description = "18 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps24:
                    description = "24 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps36:
                    description = "36 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps48:
                    description = "48 Mbps(OFDM)";
                    break;
                case DataRate11a.Mbps54:
                    description = "54 Mbps(OFDM)";
                    break;
            }
            return description;
        }
        /// <summary>
        /// Maps the four 11b members to DSSS labels; the member Mbps5point5 becomes "5.5
        /// Mbps(DSSS)". There is no default branch, so an unlisted value returns an empty string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11b dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11b.Mbps1:
                    description = "1 Mbps(DSSS)";
                    break;
                case DataRate11b.Mbps2:
                    description = "2 Mbps(DSSS)";
                    break;
                case DataRate11b.Mbps5point5:
                    description = "5.5 Mbps(DSSS)";
                    break;
                case DataRate11b.Mbps11:
                    description = "11 Mbps(DSSS)";
                    break;
            }
            return description;
        }
        /// <summary>
        /// Covers both label families for 11g: the eight OFDM members give the same text as the 11a
        /// overload, and the four DSSS members the same text as the 11b overload. A label alone
        /// therefore does not tell which enumeration it came from. VSGParameters takes Mbps54 from
        /// here as its default signal string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11g dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11g.Mbps6:
                    description = "6 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps9:
                    description = "9 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps12:
                    description = "12 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps18:
                    description = "18 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps24:
                    description = "24 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps36:
                    description = "36 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps48:
                    description = "48 Mbps(OFDM)";
                    break;
                case DataRate11g.Mbps54:
                    description = "54 Mbps(OFDM)";
                    break;
                // The DSSS members follow the OFDM ones. Case order does not affect the result,
                // since each case matches exactly one member.
                case DataRate11g.Mbps1:
                    description = "1 Mbps(DSSS)";
                    break;
                case DataRate11g.Mbps2:
                    description = "2 Mbps(DSSS)";
                    break;
                case DataRate11g.Mbps5point5:
                    description = "5.5 Mbps(DSSS)";
                    break;
                case DataRate11g.Mbps11:
                    description = "11 Mbps(DSSS)";
                    break;
            }
            return description;
        }
        /// <summary>
        /// Labels the 11n20 members as "HT20-MCS" plus an index from 0 to 7. There is no default,
        /// so anything else returns an empty string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11n20 dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11n20.MCS0:
                    description = "HT20-MCS0";
                    break;
                case DataRate11n20.MCS1:
                    description = "HT20-MCS1";
                    break;
                case DataRate11n20.MCS2:
                    description = "HT20-MCS2";
                    break;
                case DataRate11n20.MCS3:
                    description = "HT20-MCS3";
                    break;
                case DataRate11n20.MCS4:
                    description = "HT20-MCS4";
                    break;
                case DataRate11n20.MCS5:
                    description = "HT20-MCS5";
                    break;
                case DataRate11n20.MCS6:
                    description = "HT20-MCS6";
                    break;
                case DataRate11n20.MCS7:
                    description = "HT20-MCS7";
                    break;
            }
            return description;
        }
        /// <summary>
        /// Same pattern as the 11n20 overload, with the prefix "HT40-".
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11n40 dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11n40.MCS0:
                    description = "HT40-MCS0";
                    break;
                case DataRate11n40.MCS1:
                    description = "HT40-MCS1";
                    break;
                case DataRate11n40.MCS2:
                    description = "HT40-MCS2";
                    break;
                case DataRate11n40.MCS3:
                    description = "HT40-MCS3";
                    break;
                case DataRate11n40.MCS4:
                    description = "HT40-MCS4";
                    break;
                case DataRate11n40.MCS5:
                    description = "HT40-MCS5";
                    break;
                case DataRate11n40.MCS6:
                    description = "HT40-MCS6";
                    break;
                case DataRate11n40.MCS7:
                    description = "HT40-MCS7";
                    break;
                // Unlike the 11a, 11b, 11g, 11n20 and 11ac overloads, unlisted values here return
                // the enumeration's own ToString text. For example, an undefined value 12 cast to
                // DataRate11n40 returns "12" rather than an empty string.
                default:
                    description = dataRate.ToString();
                    break;
            }
            return description;
        }

        /// <summary>
        /// Uses the prefix "VHT20-" and covers MCS0 through MCS8, one case fewer than the 40 and 80
        /// overloads. Values outside these nine cases return an empty string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11ac20 dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11ac20.MCS0:
                    description = "VHT20-MCS0";
                    break;
                case DataRate11ac20.MCS1:
                    description = "VHT20-MCS1";
                    break;
                case DataRate11ac20.MCS2:
                    description = "VHT20-MCS2";
                    break;
                case DataRate11ac20.MCS3:
                    description = "VHT20-MCS3";
                    break;
                case DataRate11ac20.MCS4:
                    description = "VHT20-MCS4";
                    break;
                case DataRate11ac20.MCS5:
                    description = "VHT20-MCS5";
                    break;
                case DataRate11ac20.MCS6:
                    description = "VHT20-MCS6";
                    break;
                case DataRate11ac20.MCS7:
                    description = "VHT20-MCS7";
                    break;
                case DataRate11ac20.MCS8:
                    description = "VHT20-MCS8";
                    break;
            }
            return description;
        }

        /// <summary>
        /// Ten cases, MCS0 through MCS9, labelled "VHT40-". There is no default, so unlisted values
        /// return an empty string.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11ac40 dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11ac40.MCS0:
                    description = "VHT40-MCS0";
                    break;
                case DataRate11ac40.MCS1:
                    description = "VHT40-MCS1";
                    break;
                case DataRate11ac40.MCS2:
                    description = "VHT40-MCS2";
                    break;
                case DataRate11ac40.MCS3:
                    description = "VHT40-MCS3";
                    break;
                case DataRate11ac40.MCS4:
                    description = "VHT40-MCS4";
                    break;
                case DataRate11ac40.MCS5:
                    description = "VHT40-MCS5";
                    break;
                case DataRate11ac40.MCS6:
                    description = "VHT40-MCS6";
                    break;
                case DataRate11ac40.MCS7:
                    description = "VHT40-MCS7";
                    break;
                case DataRate11ac40.MCS8:
                    description = "VHT40-MCS8";
                    break;
                case DataRate11ac40.MCS9:
                    description = "VHT40-MCS9";
                    break;
            }
            return description;
        }

        /// <summary>
        /// Same layout as the 11ac40 overload, with the prefix "VHT80-".
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRate11ac80 dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRate11ac80.MCS0:
                    description = "VHT80-MCS0";
                    break;
                case DataRate11ac80.MCS1:
                    description = "VHT80-MCS1";
                    break;
                case DataRate11ac80.MCS2:
                    description = "VHT80-MCS2";
                    break;
                case DataRate11ac80.MCS3:
                    description = "VHT80-MCS3";
                    break;
                case DataRate11ac80.MCS4:
                    description = "VHT80-MCS4";
                    break;
                case DataRate11ac80.MCS5:
                    description = "VHT80-MCS5";
                    break;
                case DataRate11ac80.MCS6:
                    description = "VHT80-MCS6";
                    break;
                case DataRate11ac80.MCS7:
                    description = "VHT80-MCS7";
                    break;
                case DataRate11ac80.MCS8:
                    description = "VHT80-MCS8";
                    break;
                case DataRate11ac80.MCS9:
                    description = "VHT80-MCS9";
                    break;
            }
            return description;
        }

        /// <summary>
        /// Each Bluetooth member name is "Mbps", a digit, an underscore and a suffix. The label is
        /// that digit, then "dh3-", then the suffix; for example, Mbps2_00001111 becomes
        /// "2dh3-00001111". Twenty-one members are mapped, seven for each of the digits 1, 2 and 3.
        /// </summary>
        public static string GetDescriptionOfDataRate(DataRateBluetooth dataRate)
        {
            string description = string.Empty;
            switch (dataRate)
            {
                case DataRateBluetooth.Mbps1_0000:
                    description = "1dh3-0000";
                    break;
                case DataRateBluetooth.Mbps1_0101:
                    description = "1dh3-0101";
                    break;
                case DataRateBluetooth.Mbps1_1010:
                    description = "1dh3-1010";
                    break;
                case DataRateBluetooth.Mbps1_00001111:
                    description = "1dh3-00001111";
                    break;
                case DataRateBluetooth.Mbps1_1111:
                    description = "1dh3-1111";
                    break;
                case DataRateBluetooth.Mbps1_11110000:
                    description = "1dh3-11110000";
                    break;
                case DataRateBluetooth.Mbps1_prbs9:
                    description = "1dh3-prbs9";
                    break;
                case DataRateBluetooth.Mbps2_0000:
                    description = "2dh3-0000";
                    break;
                case DataRateBluetooth.Mbps2_0101:
                    description = "2dh3-0101";
                    break;
                case DataRateBluetooth.Mbps2_1010:
                    description = "2dh3-1010";
                    break;
                case DataRateBluetooth.Mbps2_00001111:
                    description = "2dh3-00001111";
                    break;
                case DataRateBluetooth.Mbps2_1111:
                    description = "2dh3-1111";
                    break;
                case DataRateBluetooth.Mbps2_11110000:
                    description = "2dh3-11110000";
                    break;
                case DataRateBluetooth.Mbps2_prbs9:
                    description = "2dh3-prbs9";
                    break;
                case DataRateBluetooth.Mbps3_0000:
                    description = "3dh3-0000";
                    break;
                case DataRateBluetooth.Mbps3_0101:
                    description = "3dh3-0101";
                    break;
                case DataRateBluetooth.Mbps3_1010:
                    description = "3dh3-1010";
                    break;
                case DataRateBluetooth.Mbps3_00001111:
                    description = "3dh3-00001111";
                    break;
                case DataRateBluetooth.Mbps3_1111:
                    description = "3dh3-1111";
                    break;
                case DataRateBluetooth.Mbps3_11110000:
                    description = "3dh3-11110000";
                    break;
                case DataRateBluetooth.Mbps3_prbs9:
                    description = "3dh3-prbs9";
                    break;
                // Any other value falls back to ToString, which gives the member name for a
                // defined member without a case, or the number for an undefined one.
                default:
                    description = dataRate.ToString();
                    break;
            }
            return description;
        }
    }
}
