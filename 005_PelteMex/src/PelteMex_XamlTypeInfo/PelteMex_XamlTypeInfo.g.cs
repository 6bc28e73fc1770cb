#pragma warning disable
namespace PelteMex.PelteMex_XamlTypeInfo 
{
    internal delegate object CreateFromStringMethod(string args);
    
    internal delegate void StaticInitializer();
    
    internal delegate object Getter(object instance);
    
    internal delegate void Setter(object instance, object value);
    
    internal delegate object BoxInstanceMethod(object instance);
}
