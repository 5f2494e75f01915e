/*
 * Maps Unity screen and device orientations onto three int layout codes. Screen orientations
 * reduce only to landscape or portrait, with any other value counted as portrait, so the
 * conversions never produce auto. IsSameLayout compares two screen orientations by that code, so
 * LandscapeLeft and LandscapeRight match.
 */
using UnityEngine;

public class Orientation
{
    public const int portrait = 0;
    public const int landscape = 1;
    public const int auto = 2;

    /// <summary>
    /// Gives the code's name, or the text "null" for any other value.
    /// </summary>
    public static string ToString(int orientation)
    {
        switch (orientation)
        {
            case portrait: return "portrait";
            case landscape: return "landscape";
            case auto: return "auto";
        }

        return "null";
    }

    public static int CurrentOrientation()
    {
        return ScreentOrientationToMyOrientation(Screen.orientation);
    }

    public static int ScreentOrientationToMyOrientation(ScreenOrientation so)
    {
        switch (so){
            case ScreenOrientation.LandscapeLeft:
            case ScreenOrientation.LandscapeRight:
                return landscape;
            case ScreenOrientation.PortraitUpsideDown:
            case ScreenOrientation.Portrait:
                return portrait;
            default:
                return portrait;
        }
    }

    public static bool IsSameLayout(ScreenOrientation leftSo, ScreenOrientation rightSo)
    {
        int left = ScreentOrientationToMyOrientation(leftSo);
        int right = ScreentOrientationToMyOrientation(rightSo);

        return left == right;
    }

    /// <summary>
    /// Copies the four upright and landscape values across; FaceUp, FaceDown and any other reading
    /// give ScreenOrientation.Unknown.
    /// </summary>
    public static ScreenOrientation DeviceOrientationToScreenOrientation(DeviceOrientation orientation)
    {
        switch(orientation){
            case DeviceOrientation.LandscapeLeft:
                return ScreenOrientation.LandscapeLeft;
            case DeviceOrientation.LandscapeRight:
                return ScreenOrientation.LandscapeRight;
            case DeviceOrientation.Portrait:
                return ScreenOrientation.Portrait;
            case DeviceOrientation.PortraitUpsideDown:
                return ScreenOrientation.PortraitUpsideDown;
            default:
                return ScreenOrientation.Unknown;
        }
    }
}
