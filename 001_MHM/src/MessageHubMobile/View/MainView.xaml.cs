/*
 * Builds a MAUI page that creates its own view model, binds to it, hides the navigation bar and
 * back button, and hands the XAML web view and starting path to that view model. Its public
 * members forward language, back-button, theme and font-size requests to the same view model.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MessageHubMobile.ViewModel;
using HybridWebView;
using BradeNex.Model;

namespace MessageHubMobile.View;

public partial class MainView : ContentPage
{
    private MainViewModel viewModel;
    public MainView(string initialPath)
    {
        InitializeComponent();
        viewModel = new MainViewModel();
        this.BindingContext = viewModel;
        
        // 시스템 뒤로가기 버튼 숨기기
        NavigationPage.SetHasBackButton(this, false);
        NavigationPage.SetHasNavigationBar(this, false);
        
        viewModel.InitWebView(HybridWebView2, initialPath);
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
    }

    public string ContentLanguageCode 
    { 
        get { return viewModel.ContentLanguageCode; }
    }
    
    // 네비게이션에서 뒤로가기 버튼을 숨기기 위한 메서드
    public void HideBackButton()
    {
        viewModel.HideBackButton();
    }
    
    // WebView 테마 설정 메서드
    public void SetWebViewTheme(string themeName)
    {
        viewModel.SetWebViewTheme(themeName);
    }
    
    // WebView 폰트 크기 설정 메서드
    public void SetWebViewFontSize(float size)
    {
        viewModel.SetWebViewFontSize(size);
    }

    // 버튼 마우스 오버 효과 이벤트 핸들러
    private void OnPointerEntered(object sender, PointerEventArgs e)
    {
        // The int overload of Color.FromRgba reads each channel on a 0–255 scale, so alpha 100
        // leaves the hover color partly transparent.
        var button = sender as Button;
        // 배경색 변경
        button.BackgroundColor = Color.FromRgba(239, 174, 0, 100);
    }

    private void OnPointerExited(object sender, PointerEventArgs e)
    {
        // Restores the non-hover color with the same partial transparency.
        var button = sender as Button;
        // 배경색 변경
        button.BackgroundColor = Color.FromRgba(0, 174, 239, 100);
    }
}
