using Android.App;
using Android.Runtime;

namespace MessageHubMobile;

/// <summary>
/// The Android application, which builds the app through MauiProgram.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
