using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MHM.Theme;

/// <summary>
/// The dark theme's colours, looked up by key from App and MainView.xaml.
/// </summary>
public class DarkTheme : ResourceDictionary
{
    public DarkTheme()
    {
        Add("PageBackground", Color.FromArgb("#1E1E1E"));
        Add("PageHeader", Color.FromArgb("#2D2D30"));
    }
}
