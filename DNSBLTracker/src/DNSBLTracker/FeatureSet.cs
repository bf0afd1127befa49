/*
 * Decides which features, numeric limits and web addresses the program offers, based on whether
 * the stored registration settings count as activated. The constructor keeps the settings object
 * and calls DetermineMode, which caches a free or commercial mode. Has, Limit, Value and
 * EnforceLimit then branch on that cached mode. Has and Value also read flags from the settings on
 * each call, so the sponsor-window and internal-web flags take effect at once. A change to the
 * registration fields counts only after DetermineMode runs again.
 */
namespace DNSBLTracker
{
    public class FeatureSet
    {
        /// <summary>
        /// Settings is dereferenced at once by DetermineMode, and later by Value and the ads branch
        /// of Has, so it must not be null. The mode is fixed here from the registration fields as
        /// they stand now, until DetermineMode is called again.
        /// </summary>
        public FeatureSet(BLMSettings Settings)
        {
            m_Settings = Settings;

            DetermineMode();
        }

        /// <summary>
        /// Each public address constant has an internal counterpart below with the same role. Value
        /// picks between the two with m_bUseInternalWeb, so a new address needs both constants and
        /// a case in Value.
        /// </summary>
        public const string BLM_COMMENTS_URL = "http://www.blmvendor.example/comments.htm";
        public const string BLM_LICENSE_URL = "http://www.blmvendor.example/blm/BLLicense.htm";
        public const string BLM_LICENSEPRO_URL = "http://www.blmvendor.example/blmpro/BLLicense.htm";
        public const string BLM_UPDATES_URLTPL = "http://www.blmvendor.example/blm/help/blver.asp?lv={0}";
        public const string BLM_SPONSORS_URL = "http://www.blmvendor.example/BLM/a/sponsorsall.asp";
        public const string BLM_UPGRADE_URL = "http://www.blmvendor.example/blmpro/Info/BLMCompare.htm";
        public const string BLM_HOWTO_URL = "http://www.blmvendor.example/blmshared/Doc/BLMDocs.htm";
        public const string BLM_HOME_URL = "http://www.blmvendor.example/BLMPro/BLMain.htm";
        public const string BLM_VERSIONINFO_URL = "http://www.blmvendor.example/blm/BLMonVer.txt";
        public const string BLM_SUPPORTPRO_URL = "http://www.blmvendor.example/blmpro/BLMSupport.htm";
        public const string BLM_INTERNAL_COMMENTS_URL = "http://203.0.113.72/Webdev4/comments.htm";
        public const string BLM_INTERNAL_LICENSE_URL = "http://203.0.113.72/Webdev4/BLM/BLLicense.htm";
        public const string BLM_INTERNAL_LICENSEPRO_URL = "http://203.0.113.72/Webdev4/BLMPro/BLLicense.htm";
        public const string BLM_INTERNAL_UPDATES_URLTPL = "http://203.0.113.72/Webdev4/BLM/help/blver.asp?lv={0}";
        public const string BLM_INTERNAL_SPONSORS_URL = "http://203.0.113.72/Webdev4/BLM/a/sponsorsall.asp";
        public const string BLM_INTERNAL_UPGRADE_URL = "http://203.0.113.72/Webdev4/blmpro/Info/BLMCompare.htm";
        public const string BLM_INTERNAL_HOWTO_URL = "http://203.0.113.72/Webdev4/BLMShared/Doc/BLMDocs.htm";
        public const string BLM_INTERNAL_HOME_URL = "http://203.0.113.72/Webdev4/BLMPro/BLMain.htm";
        public const string BLM_INTERNAL_VERSIONINFO_URL = "http://203.0.113.72/Webdev4/BLM/BLMonVer.txt";
        public const string BLM_INTERNAL_SUPPORTPRO_URL = "http://203.0.113.72/Webdev4/blmpro/BLMSupport.htm";
        /// <summary>
        /// The ad page file names are chosen by mode alone; the internal-web flag does not affect
        /// them.
        /// </summary>
        public const string BLM_DEFAULT_ADFILE = "DefBLM.htm";
        public const string BLM_DEFAULT_ADFILE_PRO = "DefBLMPro.htm";

        public bool IsFree => m_Mode == BLMMode.MODE_FREE;
        /// <summary>
        /// This is a shared reference, not a copy. Has and Value read its flags live on every call.
        /// </summary>
        private BLMSettings m_Settings = null;
        /// <summary>
        /// Starts as free and is changed only by DetermineMode, so every mode check in this class
        /// sees the result of the last DetermineMode call.
        /// </summary>
        private BLMMode m_Mode = BLMMode.MODE_FREE;
        /// <summary>
        /// Returns false for any feature that has no case that sets the result. The numeric
        /// features listed below get their values from Limit instead.
        /// </summary>
        public bool Has(BLMFeature F)
        {
            var bRet = false;
            switch (F)
            {
                // Paid-only features: enabled only when the cached mode is commercial.
                case BLMFeature.FS_ALLOW_BCREPORT:
                case BLMFeature.FS_ALLOW_OMREPORT:
                case BLMFeature.FS_ALLOW_MMSSUMMARYREPORT:
                case BLMFeature.FS_ALLOW_EXLOGEXTRACTION:
                case BLMFeature.FS_AE_MIPREPORTS:
                case BLMFeature.FS_AE_MMSBLACKLISTED:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                    }
                    break;
                // Free mode always shows ads. Commercial mode hides them only while the settings
                // flag m_bHideSponsorWdw is set, and that flag is read at call time.
                case BLMFeature.FS_SHOW_ADS:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        bRet = true;
                    }
                    else
                    {
                        if (m_Settings.m_bHideSponsorWdw)
                            bRet = false;
                        else
                            bRet = true;
                    }
                    break;
                // Gives the same answer as the paid-only group above, computed through IsFree.
                case BLMFeature.FS_EXCLUDE_DUPLICATEIPS:
                    bRet = !IsFree;
                    break;
                case BLMFeature.FS_MAXMIP_IPS:
                    break;
                case BLMFeature.FS_MAXMIP_DNSBLS:
                    break;
                case BLMFeature.FS_MAXMMS_MAILSERVERS:
                    break;
                case BLMFeature.FS_MAXMMS_DNSBLS:
                    break;
                case BLMFeature.FS_MIN_RQRYPERIOD:
                    break;
                case BLMFeature.FS_MAX_RQRYPERIOD:
                    break;
                default:
                    break;
            }
            return bRet;
        }
        /// <summary>
        /// Returns -1 for any feature without a case, and EnforceLimit reads -1 as no limit. For
        /// example, FS_MAXMMS_MAILSERVERS gives 1 in free mode and 5 in commercial mode, while
        /// FS_HOME_URL gives -1.
        /// </summary>
        public int Limit(BLMFeature F)
        {
            int iRet = -1;
            switch (F)
            {
                case BLMFeature.FS_MAXMIP_IPS:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        iRet = 500;
                    }
                    else
                    {
                        iRet = 2000;
                    }
                    break;
                // The same value in both modes, unlike the other counts.
                case BLMFeature.FS_MAXMIP_DNSBLS:
                    iRet = 7;
                    break;
                case BLMFeature.FS_MAXMMS_MAILSERVERS:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        iRet = 1;
                    }
                    else
                    {
                        iRet = 5;
                    }
                    break;
                case BLMFeature.FS_MAXMMS_DNSBLS:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        iRet = 7;
                    }
                    else
                    {
                        iRet = 100;
                    }
                    break;
                // Commercial mode lowers this value from 240 to 60. The FS_MAX_RQRYPERIOD case
                // below stays at 1440 in both modes.
                case BLMFeature.FS_MIN_RQRYPERIOD:
                    if (m_Mode == BLMMode.MODE_FREE)
                    {
                        iRet = 240;
                    }
                    else
                    {
                        iRet = 60;
                    }
                    break;
                case BLMFeature.FS_MAX_RQRYPERIOD:
                    iRet = 1440;
                    break;
                // Every splash delay is longer in free mode. For example, closing is 3000 in free
                // mode and 1500 in commercial mode, and layout is 1000 against 25.
                case BLMFeature.FS_SPLASH_CLOSINGSLEEP:
                    iRet = IsFree ? 3000 : 1500;
                    break;
                case BLMFeature.FS_SPLASH_LISTSETUPSLEEP:
                    iRet = IsFree ? 100 : 25;
                    break;
                case BLMFeature.FS_SPLASH_LAYOUTSLEEP:
                    iRet = IsFree ? 1000 : 25;
                    break;
                case BLMFeature.FS_SPLASH_SEEWEBSITESLEEP:
                    iRet = IsFree ? 4000 : 1000;
                    break;
                case BLMFeature.FS_SPLASH_READXMLSLEEP:
                    iRet = IsFree ? 100 : 25;
                    break;
                case BLMFeature.FS_SPLASH_INITSLEEP:
                    iRet = IsFree ? 100 : 25;
                    break;
                case BLMFeature.FS_SPLASH_CLOSESLEEP:
                    iRet = IsFree ? 2000 : 1000;
                    break;
                default:
                    break;
            }
            return iRet;
        }

        /// <summary>
        /// Returns an empty string for features without a case. The internal-web flag is read once
        /// per call, so every address in one result comes from the same set.
        /// </summary>
        public string Value(BLMFeature F)
        {
            var sRet = "";
            bool bInt = m_Settings.m_bUseInternalWeb;
            switch (F)
            {
                // The only address that depends on both inputs. For example, free mode with the
                // internal flag set gives the internal free license page, and commercial mode
                // without the flag gives the public pro license page.
                case BLMFeature.FS_LICENSE_URL:
                    if (IsFree)
                        sRet = bInt ? BLM_INTERNAL_LICENSE_URL : BLM_LICENSE_URL;
                    else
                        sRet = bInt ? BLM_INTERNAL_LICENSEPRO_URL : BLM_LICENSEPRO_URL;
                    break;
                case BLMFeature.FS_COMMENTS_URL:
                    sRet = bInt ? BLM_INTERNAL_COMMENTS_URL : BLM_COMMENTS_URL;
                    break;
                case BLMFeature.FS_UPDATES_URLTPL:
                    sRet = bInt ? BLM_INTERNAL_UPDATES_URLTPL : BLM_UPDATES_URLTPL;
                    break;
                case BLMFeature.FS_SPONSORS_URL:
                    sRet = bInt ? BLM_INTERNAL_SPONSORS_URL : BLM_SPONSORS_URL;
                    break;
                case BLMFeature.FS_UPGRADE_URL:
                    sRet = bInt ? BLM_INTERNAL_UPGRADE_URL : BLM_UPGRADE_URL;
                    break;
                case BLMFeature.FS_HOWTO_URL:
                    sRet = bInt ? BLM_INTERNAL_HOWTO_URL : BLM_HOWTO_URL;
                    break;
                case BLMFeature.FS_HOME_URL:
                    sRet = bInt ? BLM_INTERNAL_HOME_URL : BLM_HOME_URL;
                    break;
                // Always gives the pro support page, whatever the mode.
                case BLMFeature.FS_SUPPORT_URL:
                    sRet = bInt ? BLM_INTERNAL_SUPPORTPRO_URL : BLM_SUPPORTPRO_URL;
                    break;
                case BLMFeature.FS_VERSIONINFO_URL:
                    sRet = bInt ? BLM_INTERNAL_VERSIONINFO_URL : BLM_VERSIONINFO_URL;
                    break;
                case BLMFeature.FS_DEFAULT_ADFILE:
                    sRet = IsFree ? BLM_DEFAULT_ADFILE : BLM_DEFAULT_ADFILE_PRO;
                    break;
                default:
                    break;
            }
            return sRet;
        }
        /// <summary>
        /// Caps iValue at the feature's limit and never raises it. For example, in free mode
        /// FS_MAXMIP_IPS with 800 gives 500, and with 300 gives 300. A feature whose Limit is -1
        /// returns iValue unchanged, and a negative iValue is also returned as is.
        /// </summary>
        public int EnforceLimit(BLMFeature F, int iValue)
        {
            int iRet = Limit(F);
            if (iRet > -1)
            {
                if (iRet > iValue)
                    iRet = iValue;
            }
            else
            {
                iRet = iValue;
            }
            return iRet;
        }
        /// <summary>
        /// Call this again after the registration fields in the settings change. Until then, Has,
        /// Limit, Value and IsFree keep using the earlier mode.
        /// </summary>
        public void DetermineMode()
        {
            m_Mode = BLMMode.MODE_FREE;
            // Activation is judged from the registered email, the AC value and the activation date
            // together. Only a true result switches the mode to commercial.
            bool bActivated = BLMSettings.IsActivated(m_Settings.m_sRegisteredEmail, m_Settings.m_sAC, m_Settings.m_sDateActivated);
            if (bActivated)
            {
                m_Mode = BLMMode.MODE_COMMERCIAL;
            }
            else
            {
                m_Mode = BLMMode.MODE_FREE;
            }
        }
    }
}
