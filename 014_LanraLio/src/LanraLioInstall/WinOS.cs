/*
 * Works out the running Windows release by mapping the major and minor numbers of
 * Environment.OSVersion onto WinOSType, which IsWin8OrLater then compares.
 */
using System;

namespace CydaNia
{
    public class WinOS
    {
        public static WinOSType GetWinOSType()
        {
            Version winver = Environment.OSVersion.Version;

            switch (winver.Major)
            {
                case (5):
                    switch (winver.Minor)
                    {
                        case (0):
                            return WinOSType.WinOS_2K;
                        case (1):
                            return WinOSType.WinOS_XP;
                        case (2):
                            return WinOSType.WinOS_XP64;
                    }
                    break;
                case (6):
                    switch (winver.Minor)
                    {
                        case (0):
                            return WinOSType.WinOS_Vista;
                        case (1):
                            return WinOSType.WinOS_7;
                        case (2):
                            return WinOSType.WinOS_8;
                    }
                    break;
                default:
                    break;
            }

            // Any major/minor pair not matched above, such as 6.3 or 10.0, ends up here.
            return WinOSType.WinOS_Unsupported;
        }

        public static bool IsWin8OrLater()
        {
            // The result depends on the numeric order of WinOSType members, being true for any
            // value at or above WinOS_8.
            return WinOSType.WinOS_8 <= WinOS.GetWinOSType();
        }

    }
}
