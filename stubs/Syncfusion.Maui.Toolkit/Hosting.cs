// Stand-in for Syncfusion.Maui.Toolkit.Hosting (package not served here): the controls here are
// built from MAUI views, so the builder needs no extra handler.
using Microsoft.Maui.Hosting;

namespace Syncfusion.Maui.Toolkit.Hosting;

public static class AppHostBuilderExtensions
{
    public static MauiAppBuilder ConfigureSyncfusionToolkit(this MauiAppBuilder builder) => builder;
}
