// Host stand-in: plays the phone platform's part in starting the app, which no platform runs here.
using BradeNex.Service;
using MessageHubMobile;
using MessageHubMobile.View;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Dispatching;

namespace MauiHost;

public static class AppHost
{
    /// <summary>
    /// Builds the app as the platform would, with its data under MHSEARCH_ROOT, and returns the
    /// page it opens.
    /// </summary>
    public static MainView Start()
    {
        PlatformService.UseMauiFileHandling = false;
        DispatcherProvider.SetCurrent(new HostDispatcher());
        var app = (App)MauiProgram.CreateMauiApp().Services.GetRequiredService<IApplication>();
        return (MainView)((NavigationPage)app.MainPage!).RootPage;
    }

    /// <summary>
    /// Stand-in for the platform's UI thread dispatcher: runs each action at once on the calling
    /// thread.
    /// </summary>
    private class HostDispatcher : IDispatcher, IDispatcherProvider
    {
        public bool IsDispatchRequired => false;

        public IDispatcher? GetForCurrentThread() => this;

        public bool Dispatch(Action action)
        {
            action();
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => action());
            return true;
        }

        public IDispatcherTimer CreateTimer() => throw new NotSupportedException("This host has no timers.");
    }
}
