/*
 * Registers converters and MultiConverter parameter arrays that turn a peripheral type enum value
 * into an image path or display name by its integer index.
 */
using System;
namespace __XamlGeneratedCode__
{
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute(@"Resources\Styles\Converters.xaml")]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public class __TypeFA11826198408811 : Microsoft.Maui.Controls.ResourceDictionary
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        public __TypeFA11826198408811()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The chained converter runs EnumToInt first and IndexToArrayItem second, in the order
        /// added; each array position must match the enum's integer value, so the empty first entry
        /// stands for 0.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Maui.Controls.SourceGen", "1.0.0.0")]
        private void InitializeComponent()
        {
            var resources = this;
            var nameScopeb0f3f056 = new global::Microsoft.Maui.Controls.Internals.NameScope();
            var obj_3e75145e = new global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter();
            var ResolveConvertervale = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_3e75145e).ProvideValue(default(global::System.IServiceProvider));
            resources.Add("IndexToArrayItemConverter", ResolveConvertervale);
            var obj_600e3a00 = new global::CommunityToolkit.Maui.Converters.EnumToIntConverter();
            var ResolveConvertervale1 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_600e3a00).ProvideValue(default(global::System.IServiceProvider));
            resources.Add("EnumToIntConverter", ResolveConvertervale1);
            var obj_d875270d = new global::CommunityToolkit.Maui.Converters.IsInRangeConverter();
            var ResolveConvertervale2 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_d875270d).ProvideValue(default(global::System.IServiceProvider));
            resources.Add("BatteryIsLowConverter", ResolveConvertervale2);
            var obj_9cec96dd = new global::CommunityToolkit.Maui.Converters.InvertedBoolConverter();
            var ResolveConvertervale3 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_9cec96dd).ProvideValue(default(global::System.IServiceProvider));
            resources.Add("InvertBoolConverter", ResolveConvertervale3);
            var obj_b934049f = new global::CommunityToolkit.Maui.Converters.MultiConverter();
            var obj_203c645b = new global::CommunityToolkit.Maui.Converters.EnumToIntConverter();
            var ResolveConvertervale4 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_203c645b).ProvideValue(default(global::System.IServiceProvider));
            obj_b934049f.Add(ResolveConvertervale4);
            var obj_00b80ebb = new global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter();
            var ResolveConvertervale5 = ((global::Microsoft.Maui.Controls.Xaml.IMarkupExtension<global::CommunityToolkit.Maui.Converters.ICommunityToolkitValueConverter>)obj_00b80ebb).ProvideValue(default(global::System.IServiceProvider));
            obj_b934049f.Add(ResolveConvertervale5);
            resources.Add("DeviceTypeValueToArrayItem", obj_b934049f);
            var value_13374906 = default(global::CommunityToolkit.Maui.Converters.MultiConverterParameter);
            value_13374906 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_13374906.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.EnumToIntConverter);
            value_13374906.Value = typeof(global::Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType);
            var value_bd954a2f = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_bd954a2f.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter);
            value_bd954a2f.Value = new string[] { "",
            "Shared/proprio_foot_product_image_with_shadow.png",
            "Shared/rheo_knee_product_image_with_shadow.png",
            "Shared/rheo_knee_xc_product_image_with_shadow.png",
            "Shared/rheo_knee_product_image_with_shadow.png",
            "Shared/navii_product_image_with_shadow.png",
            "Shared/power_knee_product_image_with_shadow.png" };
            var obj_58f3281b = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter[] { value_13374906, value_bd954a2f };
            resources.Add("DeviceTypeImages", obj_58f3281b);
            var value_94b348af = default(global::CommunityToolkit.Maui.Converters.MultiConverterParameter);
            value_94b348af = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_94b348af.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.EnumToIntConverter);
            value_94b348af.Value = typeof(global::Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType);
            var value_42c90c04 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_42c90c04.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter);
            value_42c90c04.Value = new string[] { "",
            "Proprio Foot®",
            "Rheo Knee®",
            "Rheo Knee® XC",
            "Rheo Knee®",
            "Navii®",
            "Power Knee™" };
            var obj_58f3281b1 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter[] { value_94b348af, value_42c90c04 };
            resources.Add("DeviceTypeNames", obj_58f3281b1);
            var value_090edc4f = default(global::CommunityToolkit.Maui.Converters.MultiConverterParameter);
            value_090edc4f = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_090edc4f.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.EnumToIntConverter);
            value_090edc4f.Value = typeof(global::Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType);
            var value_393863d3 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_393863d3.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter);
            value_393863d3.Value = new string[] { "",
            "proprio_serial_number.png",
            "rheo_serial_number.png",
            "rheo_serial_number.png",
            "rheo_serial_number.png",
            "Shared/Navii_Serial-Number_Product-Image_2682x2682px.png",
            "Shared/Power-Knee_Device-Serial-Number_Product-Image_1945x1945px.png" };
            var obj_58f3281b2 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter[] { value_090edc4f, value_393863d3 };
            resources.Add("DeviceTypeSerialNumberLocationImage", obj_58f3281b2);
            var value_da62da02 = default(global::CommunityToolkit.Maui.Converters.MultiConverterParameter);
            value_da62da02 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_da62da02.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.EnumToIntConverter);
            value_da62da02.Value = typeof(global::Dalreren.Sysanex.Common.Models.Peripherals.PeripheralType);
            var value_f80ad0bf = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter();
            value_f80ad0bf.ConverterType = typeof(global::CommunityToolkit.Maui.Converters.IndexToArrayItemConverter);
            value_f80ad0bf.Value = new string[] { "",
            "proprio_pin_code.png",
            "rheo_pin_code.png",
            "rheo_pin_code.png",
            "rheo_pin_code.png",
            "Shared/Navii_Device-Pin_Product-Image_2682x2682px.png",
            "Shared/Power-Knee_Device-Pin_Product-Image_1945x1945px.png" };
            var obj_58f3281b3 = new global::CommunityToolkit.Maui.Converters.MultiConverterParameter[] { value_da62da02, value_f80ad0bf };
            resources.Add("DeviceTypePinCodeLocationImage", obj_58f3281b3);
        }
    }
}
