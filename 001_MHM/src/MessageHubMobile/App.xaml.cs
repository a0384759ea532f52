/*
 * Shows a dark-themed navigation page and refreshes languages before the constructor returns.
 */
using BradeNex.Service;
using MHM.Theme;
using MessageHubMobile.View;

namespace MessageHubMobile;

public partial class App : Application
{
    public App()
    {
        InitializeComponent();

        Microsoft.Maui.Controls.Application.Current!.Resources.MergedDictionaries.Clear();
        Microsoft.Maui.Controls.Application.Current!.Resources.MergedDictionaries.Add(new DarkTheme());

        MainPage = new NavigationPage(new MainView(null));

        if (Resources.TryGetValue("PageBackground", out var pageBg))
        {
            MainPage.BackgroundColor = (Microsoft.Maui.Graphics.Color)pageBg;
        }

        // IsCompleted is also true when the task faults, so the loop ends either way and any
        // UpdateLanguages exception is not rethrown here.
        var updateLangTask = Task.Run(async () => await LanguageService.Instance.UpdateLanguages());
        // Block until the language update is complete
        while (!updateLangTask.IsCompleted) Thread.Sleep(100);
    }
}
