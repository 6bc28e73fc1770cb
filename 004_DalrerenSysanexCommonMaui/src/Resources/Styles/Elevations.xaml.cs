/*
 * The constructor loads the resources declared in the paired XAML markup.
 */
namespace Dalreren.Sysanex.Common.Maui.Resources.Styles
{
    public partial class Elevations
    {
        public Elevations()
        {
            InitializeComponent();
        }
    }
}
