/*
 * Screen-size helpers and shared ad-request settings. The ad wrappers read testModeEnabled and
 * testDevices when they build requests, and IsTablet combines an estimate of the physical diagonal
 * with a check on pixel width.
 */
using UnityEngine;

namespace MIVEFEN.Ads.Internal
{
    public class AdHelper
    {
        /// <summary>
        /// When true, each wrapper's Load adds every entry of testDevices to its request builder.
        /// </summary>
        public static bool testModeEnabled = false;

        /// <summary>
        /// Device identifiers passed to AddTestDevice; they are read only while testModeEnabled is
        /// true.
        /// </summary>
        public static string[] testDevices = new string[] {
            "FF8A757DD9A0B4F3BF1D7FC416101C14",
            "8E165D5C7465C7378C8A93D89DB90186",
            "3598EF54873C6109CCD715B590C4D41A",
            "38FDCDC91C57D201C229F9402D94DFB1",
            "2B6CBA5BCD9CDE4A3227DFA14FB2C601",
            "074CBFF598E9A796FC424378E372E98E",
            "A71F554923FE1E49EAE9FDFB379EC4C9",
            "AF60376BE7321B46EC1E5E734050EADF",
            "43CD6016E53F7A1D3974AF70BA75ED7C",
            "0A0A3BBDC932DA029E8C0517EEC51C42",
            "9742BAA024E02E79A90BC7AAB867EBDC",
            "4DB2E9D1A20F555C40880C975BCF129E",
            "F373617E8EC917A58FBB8249919AEE00",
            "A86BB3A6F6BC6A25841109AD4050F3A3",
            "1B868E1EBB8198E2B02ECE84A0F1BB8D",
            "38C1978E3A1F84A2A71585594E0ED1B2",
            "FD2F03D7EE876A8A466885ABA6B69748",
            "63B72AD81061A4D68FEA772883AF036E",
            "A3E59A8E72F2111C68CF5EF71F4BEC32",
            "B971DF5628506F2979FBB8F3F5E444FC",
            "D6084A4F557FB23EB353323095E63792",
            "71FFF9810864292044723702C8B11D85",
        };

        public static bool IsTablet()
        {
            // Both conditions must hold: a diagonal above 6 inches and a screen wider than 728
            // pixels.
            return GetScreenInchSize() > 6.0 && CanFitTabletBanner();
        }
        
        public static float GetScreenInchSize()
        {
            const float defaultDpi = 170f;
            float dpi = Screen.dpi;
            // Screen.dpi is 0 when the platform cannot report it, so falling back to 170 avoids
            // dividing by zero.
            if (Mathf.Approximately(dpi, 0))
            {
                dpi = defaultDpi;
            }

            float screenHeightInch = Screen.height / dpi;
            float screenWidthInch = Screen.width / dpi;
            // Pythagoras on the inch sizes: 1080x1920 at 480 dpi gives 2.25 by 4 inches, and
            // sqrt(5.0625 + 16) is about 4.59, so not a tablet.
            float inchSize = Mathf.Sqrt(Mathf.Pow(screenHeightInch, 2) + Mathf.Pow(screenWidthInch, 2));
            return inchSize;
        }

        private static bool CanFitTabletBanner()
        {
            bool canFitTabletBannerSize = false;
            // Banner size for tablets is 728 x 90, where 90 height is acceptable
            // but 728 width must be <= Screen.width for it to be able to be shown
            if (Screen.width > 728)
            {
                canFitTabletBannerSize = true;
            }
            return canFitTabletBannerSize;
        }
    }
}
