// Stand-in for the Android renderer initializers of SuaveControls.MaterialForms and
// SuaveControls.FloatingActionButton: the stand-in views are drawn by no renderer, so there is
// nothing to register.
namespace SuaveControls.MaterialForms.Android
{
    public static class RendererInitializer
    {
        public static void Init()
        {
        }
    }
}

namespace SuaveControls.FloatingActionButton.Droid.Renderers
{
    public static class FloatingActionButtonRenderer
    {
        public static void Initialize()
        {
        }
    }
}
