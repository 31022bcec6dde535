// Stand-in for Janus.Windows.UI (the Janus controls' shared look settings). The stand-in controls
// keep the value and draw in the standard WinForms look.
namespace Janus.Windows.UI
{
    public enum VisualStyle
    {
        Standard,
        VS2005,
        Office2003,
        Office2007
    }
}
