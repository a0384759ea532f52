// Stand-in for CommunityToolkit.Maui, which no registry here serves: only the call the app makes.
using Microsoft.Maui.Hosting;

namespace CommunityToolkit.Maui;

public static class AppBuilderExtensions
{
    /// <summary>
    /// The app uses none of the toolkit's controls, so there is nothing to register.
    /// </summary>
    public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
}
