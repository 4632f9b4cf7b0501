/*
 * Decides which age-compliance flow applies to the player from the age and country code reported
 * by LoopWrapper. GetCoppaFlow checks age first and only consults the two country lists for
 * players under the minimum age. It stores its result in the static coppaStatus, so the last
 * evaluation is kept between calls. ShouldDisplayCoppa builds on that flow: only in the COPPA flow
 * does it compare the stored age with the birthday-derived age, and it may refresh that age
 * through LoopWrapper.
 */
using System.Linq;
namespace GartaNix
{
    class Coppa
    {
        /// <summary>
        /// Age threshold; with 13, only reported ages 1 through 12 count as under age.
        /// </summary>
        protected static int minAge = 13;
        public static int GetMinAge()
        {
            return minAge;
        }

        /// <summary>
        /// Codes that make an under-age player BLOCKED. This list is checked before coppaCountry,
        /// so a code in both would block, and matching is exact and case-sensitive, so "gb" would
        /// not match "GB".
        /// </summary>
        protected static string[] blockedCountry = new string[]
        {
            "GB",
            "IT",
            "DE",
            "AT",
            "BE",
            "BG",
            "HR",
            "CY",
            "CZ",
            "DK",
            "EE",
            "FI",
            "FR",
            "DE",
            "GR",
            "HU",
            "IS",
            "IT",
            "LV",
            "LT",
            "LU",
            "KY",
            "MF",
            "CW",
            "FK",
            "PF",
            "GI",
            "GL",
            "GG",
            "IM",
            "JE",
            "YT",
            "MS",
            "NC",
            "PN",
            "RE",
            "BL",
            "SH",
            "PM",
            "SX",
            "SJ",
            "TC",
            "WF",
            "MT",
            "PL",
            "PT",
            "RO",
            "SK",
            "SI",
            "ES",
            "SE",
            "GB",
            "AW",
            "IO",
            "VG",
            "NL",
            "AU",
            "CC",
            "CX",
            "NZ",
            "CK",
            "NU",
            "TK",
            "GF",
            "NF",
            "EA",
            "MQ",
            "AX",
            "IE",
            "GP",
            "BQ",
            "DG",
            "UK"
        };

        /// <summary>
        /// Codes that give an under-age player the COPPA flow, consulted only when the code is not
        /// in blockedCountry.
        /// </summary>
        protected static string[] coppaCountry = new string[]
        {
            "US",
            "AS",
            "UM",
            "VI", 
            "GU",
            "MP",
            "PR" 
        };

        public enum COPPA_FLOW
        {
            NOT_CHECKED = 0,
            NORMAL = 1,
            COPPA = 2,
            SHOW_AGEGATE = 3,
            BLOCKED = 4
        }

        /// <summary>
        /// Overwritten by every GetCoppaFlow call.
        /// </summary>
        private static COPPA_FLOW coppaStatus = COPPA_FLOW.NOT_CHECKED;

        public static COPPA_FLOW GetCoppaFlow()
        {
            uint age = LoopWrapper.Instance.GetAge();
            string countryCode = LoopWrapper.Instance.GetCountryCode();
            // For example, age 10 with "FR" gives BLOCKED, with "US" gives COPPA, and with "JP"
            // gives NORMAL; age 13 or more is NORMAL in any country.
            if (age > 0 && age < GetMinAge())
            {
                if (blockedCountry.Contains(countryCode))
                {
                    coppaStatus = COPPA_FLOW.BLOCKED;
                }
                else if (coppaCountry.Contains(countryCode))
                {
                    coppaStatus = COPPA_FLOW.COPPA;
                }
                else
                {
                    coppaStatus = COPPA_FLOW.NORMAL;
                }
            }
            else if (age == 0)
            {
                coppaStatus = COPPA_FLOW.SHOW_AGEGATE;
            }
            else
            {
                coppaStatus = COPPA_FLOW.NORMAL;
            }
            return coppaStatus;
        }

        public static bool ShouldDisplayCoppa()
        {
            bool displayCoppa = false;
            COPPA_FLOW coppaFlow = GetCoppaFlow();
            // Only the COPPA flow can produce true.
            if (coppaFlow == COPPA_FLOW.COPPA)
            {
                uint ageYear = LoopWrapper.Instance.GetAge();
                uint estimatedYear = LoopWrapper.Instance.GetAgeFromBirthday();
                // For example, stored 12 and birthday 13 returns true and updates; stored 11 and
                // birthday 12 updates but returns false; equal values do neither.
                if (ageYear != estimatedYear)
                {
                    if (estimatedYear >= GetMinAge())
                    {
                        displayCoppa = true;
                    }
                    // Runs whenever the two ages differ, even when the result stays false.
                    LoopWrapper.Instance.UpdateAgeFromBirthday();
                }
            }
            return displayCoppa;
        }
    }
}
