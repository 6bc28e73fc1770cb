/*
 * A calendar control that extends the Syncfusion SfCalendar and gets all its setup from the paired
 * XAML markup when it is constructed.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Dalreren.Sysanex.Common.Maui;
using Syncfusion.Maui.Toolkit.Calendar;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace Dalreren.Sysanex.Common.Maui.Controls.DatePicker
{
    public partial class BionicCalendarControl : SfCalendar
    {

        public BionicCalendarControl()
        {
            // Loads the XAML-declared settings, so any code added later in this constructor must
            // come after this call to see them.
            InitializeComponent();
        }
    }

}
