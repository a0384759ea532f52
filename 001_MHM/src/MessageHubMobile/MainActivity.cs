/*
 * Android launcher activity started with the splash theme. The listed configuration changes are
 * delivered to the running activity instead of recreating it.
 */
using Android.App;
using Android.Content.PM;

namespace MessageHubMobile;

[Activity(
    Theme = "@style/Maui.SplashTheme",
    MainLauncher = true,
    ConfigurationChanges =
        ConfigChanges.Orientation
        | ConfigChanges.ScreenSize
        | ConfigChanges.Density
        | ConfigChanges.UiMode
        | ConfigChanges.SmallestScreenSize
        | ConfigChanges.ScreenLayout
)]
public class MainActivity : MauiAppCompatActivity
{
}
