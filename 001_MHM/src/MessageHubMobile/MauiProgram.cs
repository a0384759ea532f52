/*
 * Builds the MAUI app by registering App, the icon and text fonts, and the community toolkit. It
 * then sets PlatformService's environment name and update server options from environment
 * variables before registering services.
 */
using System;
using CommunityToolkit.Maui;
using BradeNex.Options;
using BradeNex.Service;
using BradeNex.Utilities;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Hosting;
using Microsoft.Maui.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace MessageHubMobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .ConfigureFonts(
                fonts =>
                    fonts.AddFont("MaterialCommunityIcons.ttf", "MaterialDesignIcons")
                        .AddFont("Ionicons.ttf", "Ionicons")
                        .AddFont("MessageHubIcons.ttf", "MessageHubIcons")
                        .AddFont("OpenSans-Regular.ttf", "OpenSansRegular")
                        .AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold")
            )
            .UseMauiCommunityToolkit();

        // Only the exact value Development changes the name; otherwise EnvironmentName keeps its
        // prior value.
        if (
            Environment.GetEnvironmentVariable("MH_ENV") == "Development"
        )
            PlatformService.EnvironmentName = "Development";

        // The update server's base URL, e.g. from UpdateServer__BaseURL; unset, PlatformService keeps
        // its production and development bases.
        builder.Configuration.AddEnvironmentVariables();
        // Get returns null when no UpdateServer section exists, so a default options object is
        // stored instead.
        PlatformService.UpdateServer = builder.Configuration.GetSection(UpdateServerOptions.UpdateServer).Get<UpdateServerOptions>() ?? new UpdateServerOptions();

        // A single DownloadManager instance serves the whole app.
        builder.Services.AddSingleton<DownloadManager>();
        builder.Services.AddHybridWebView();

        return builder.Build();
    }
}
