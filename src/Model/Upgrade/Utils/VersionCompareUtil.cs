/*
 * Turns dotted version strings into integers and compares them.
 */
using System;

namespace Galletor.Hunter.Model.Upgrade.Utils
{
    public class VersionCompareUtil
    {
        public VersionCompareUtil()
        {
        }

        /// <summary>
        /// 1>2
        /// </summary>
        public static bool compare(string compared, string comparer)
        {
            // True when compared is equal to or higher than comparer and false only when it is
            // lower; e.g. "2.0" (2000000) against "1.9.9" (1090900) is true.
            bool result = true;

            int comparedValue = getIntFromVerison(compared);
            int comparerValue = getIntFromVerison(comparer);
            if (comparedValue < comparerValue)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Weights up to four parts as 1000000, 10000, 100 and 1, e.g. "1.2.3" gives 1020300; null
        /// or empty gives 0, parts beyond the fourth add nothing but are still parsed, and a
        /// non-numeric or empty part makes Convert.ToInt32 throw.
        /// </summary>
        public static int getIntFromVerison(string value)
        {
            if (string.IsNullOrEmpty(value)) return 0;
            int result = 0;
            string[] values = value.Split('.');
            for (int i = 0, iMax = values.Length; i < iMax; i++)
            {
                int t = 0;
                if (i == 0)
                {
                    t = 1000000;
                }
                else if (i == 1)
                {
                    t = 10000;
                }
                else if (i == 2)
                {
                    t = 100;
                }
                else if (i == 3)
                {
                    t = 1;
                }
                result += Convert.ToInt32(values[i]) * t;
            }

            return result;
        }
    }
}
