using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Nalu;

namespace Dalreren.Sysanex.Common.Maui.Controls.Accordion
{
    public partial class SmallAccordionControl : ContentView
    {
      
    }
}
