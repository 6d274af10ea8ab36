// Stand-in for Xamarin.Forms: bindable objects, the elements that the library's controls derive from,
// and DependencyService, which finds the classes registered with [assembly: Dependency].
namespace Xamarin.Forms
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;
  using Xamarin.Forms.Internals;

  public enum TextAlignment { Start, Center, End }

  public class BindableProperty(string propertyName, object defaultValue)
  {
    public string PropertyName { get; } = propertyName;
    public object DefaultValue { get; } = defaultValue;

    /// <summary>
    /// This stub ignores returnType and declaringType, so SetValue accepts a value of any type,
    /// unlike Xamarin.Forms, which throws ArgumentException for a value it cannot convert.
    /// </summary>
    public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null)
    {
      return new BindableProperty(propertyName, defaultValue);
    }
  }

  public class BindableObject : INotifyPropertyChanged
  {
    public static readonly BindableProperty BindingContextProperty =
      BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

    private readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();

    public event PropertyChangedEventHandler PropertyChanged;

    public object BindingContext
    {
      get { return GetValue(BindingContextProperty); }
      set { SetValue(BindingContextProperty, value); }
    }

    public object GetValue(BindableProperty property)
    {
      return _values.TryGetValue(property, out var value) ? value : property.DefaultValue;
    }

    public void SetValue(BindableProperty property, object value)
    {
      if (Equals(GetValue(property), value))
        return;
      _values[property] = value;
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
    }
  }

  public class Element : BindableObject
  {
  }

  public class VisualElement : Element
  {
  }

  public class View : VisualElement
  {
  }

  public class Page : VisualElement
  {
  }

  public class Label : View
  {
  }

  public class Button : View
  {
  }

  public class WebView : View
  {
  }

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public class DependencyAttribute(Type implementorType) : Attribute
  {
    public Type Implementor { get; } = implementorType;
  }

  public static class DependencyService
  {
    private static readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

    // The first registered class that implements T, created once.
    public static T Get<T>() where T : class
    {
      lock (_instances)
      {
        if (!_instances.TryGetValue(typeof(T), out var instance))
        {
          var implementor = Registrar.Find<DependencyAttribute>().Select(a => a.Implementor).FirstOrDefault(typeof(T).IsAssignableFrom);
          if (implementor == null)
            return null;
          _instances[typeof(T)] = instance = Activator.CreateInstance(implementor);
        }
        return (T)instance;
      }
    }
  }
}

namespace Xamarin.Forms.Internals
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Reflection;

  // What the assemblies loaded so far register with the Dependency and ExportRenderer attributes.
  public static class Registrar
  {
    public static IEnumerable<T> Find<T>() where T : Attribute
    {
      return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributes<T>());
    }
  }
}
