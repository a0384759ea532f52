// Stand-in for the HybridWebView control package: its registration call.
namespace Microsoft.Extensions.DependencyInjection;

public static class HybridWebViewServiceCollectionExtensions
{
    /// <summary>
    /// The platform's web view handler would be registered here; there is none on this platform.
    /// </summary>
    public static IServiceCollection AddHybridWebView(this IServiceCollection services) => services;
}
