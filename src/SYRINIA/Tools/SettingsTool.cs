using System;
using System.Globalization;
using SecPlayerPrefs;

namespace SYRINIA.Tools
{
    /// <summary>
    /// The player's saved settings and counters, kept in SecurePlayerPrefs. The Update methods
    /// that count also keep the matching GameInstance value in step.
    /// </summary>
    public static class SettingsTool
    {
        #region Scores and money
        public static int GetBestScore()
        {
            return SecurePlayerPrefs.GetInt("BestScore", 0);
        }

        public static void UpdateBestScore(int _bestScore)
        {
            SecurePlayerPrefs.SetInt("BestScore", _bestScore);
        }

        public static int GetBestCombo()
        {
            return SecurePlayerPrefs.GetInt("BestCombo", 0);
        }

        public static void UpdateBestCombo(int _bestCombo)
        {
            SecurePlayerPrefs.SetInt("BestCombo", _bestCombo);
        }

        public static int GetCurrentMoney()
        {
            return SecurePlayerPrefs.GetInt("CurrentMoney", 0);
        }

        public static void UpdateCurrentMoney(int _money)
        {
            SecurePlayerPrefs.SetInt("CurrentMoney", _money);
        }

        /// <summary>
        /// Stored as invariant text, since SecurePlayerPrefs has no float.
        /// </summary>
        public static float GetInitialSpeedCoef()
        {
            return float.Parse(SecurePlayerPrefs.GetString("InitialSpeedCoef", "1"), CultureInfo.InvariantCulture);
        }

        public static void UpdateInitialSpeed(float _coef)
        {
            SecurePlayerPrefs.SetString("InitialSpeedCoef", _coef.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Set by the no-ads purchase, which is not part of these scripts: nothing here writes it.
        /// </summary>
        public static bool GetNoAdsActive()
        {
            return SecurePlayerPrefs.GetBool("NoAdsActive", false);
        }
        #endregion

        #region Counters
        public static int GetTotalGamesPlayed()
        {
            return SecurePlayerPrefs.GetInt("TotalGamesPlayed", 0);
        }

        public static void UpdateTotalGamesPlayed()
        {
            GameInstance.TotalGamesPlayed = GetTotalGamesPlayed() + 1;
            SecurePlayerPrefs.SetInt("TotalGamesPlayed", GameInstance.TotalGamesPlayed);
        }

        /// <summary>
        /// A count stored on another day belongs to that day, so today's count starts at 0.
        /// </summary>
        public static int GetGamesToday()
        {
            if (SecurePlayerPrefs.GetInt("GamesTodayDate", 0) != Today())
                return 0;
            return SecurePlayerPrefs.GetInt("GamesToday", 0);
        }

        public static void UpdateGamesToday()
        {
            GameInstance.GamesToday = GetGamesToday() + 1;
            SecurePlayerPrefs.SetInt("GamesToday", GameInstance.GamesToday);
            SecurePlayerPrefs.SetInt("GamesTodayDate", Today());
        }

        public static int GetDaysPlayed()
        {
            return SecurePlayerPrefs.GetInt("DaysPlayed", 0);
        }

        /// <summary>
        /// Per-day bookkeeping at session start: the first session of a calendar day counts that
        /// day into DaysPlayed. The sessions themselves are counted by EventManager.
        /// </summary>
        public static void UpdateTotalSessions()
        {
            if (SecurePlayerPrefs.GetInt("LastDayPlayed", 0) != Today())
            {
                GameInstance.DaysPlayed = GetDaysPlayed() + 1;
                SecurePlayerPrefs.SetInt("DaysPlayed", GameInstance.DaysPlayed);
                SecurePlayerPrefs.SetInt("LastDayPlayed", Today());
            }
        }

        /// <summary>
        /// Today's local date as a yyyyMMdd number.
        /// </summary>
        private static int Today()
        {
            return Convert.ToInt32(DateTime.Now.ToString("yyyyMMdd"));
        }
        #endregion
    }
}
