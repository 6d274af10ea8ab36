// Stand-in for Xamarin.Forms' iOS platform: the renderer bases that the library's renderers extend, and
// Platform.CreateRenderer, which makes the renderer registered with [assembly: ExportRenderer] for an element.
namespace Xamarin.Forms.Platform.iOS
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using UIKit;
  using WebKit;
  using Xamarin.Forms.Internals;

  [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
  public class ExportRendererAttribute(Type handler, Type target) : Attribute
  {
    public Type Handler { get; } = handler;
    public Type Target { get; } = target;
  }

  public class ElementChangedEventArgs<TElement>(TElement oldElement, TElement newElement) : EventArgs where TElement : Element
  {
    public TElement OldElement { get; } = oldElement;
    public TElement NewElement { get; } = newElement;
  }

  public class VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement)
    : ElementChangedEventArgs<VisualElement>(oldElement, newElement);

  public interface IVisualElementRenderer
  {
    void SetElement(VisualElement element);
  }

  public class ViewRenderer<TView, TNativeView> : UIView, IVisualElementRenderer where TView : View where TNativeView : UIView
  {
    public TView Element { get; private set; }
    public TNativeView Control { get; private set; }

    // No view controller holds the stand-in's views.
    public UIViewController ViewController => null;

    public void SetElement(VisualElement element)
    {
      var oldElement = Element;
      Element = (TView)element;
      Element.PropertyChanged += OnElementPropertyChanged;
      OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
    }

    protected void SetNativeControl(TNativeView uiview)
    {
      Control = uiview;
    }

    protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
    {
    }

    protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }
  }

  public class LabelRenderer : ViewRenderer<Label, UILabel>
  {
    protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
    {
      if (Control == null)
        SetNativeControl(new UILabel());
      base.OnElementChanged(e);
    }
  }

  public class ButtonRenderer : ViewRenderer<Button, UIButton>
  {
    protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
    {
      // This stub only creates the native UIButton; the Xamarin.Forms ButtonRenderer also applies
      // the Button's text, font and colors to it.
      if (Control == null)
        SetNativeControl(new UIButton());
      base.OnElementChanged(e);
    }
  }

  public class WkWebViewRenderer : WKWebView, IVisualElementRenderer
  {
    public WkWebViewRenderer(WKWebViewConfiguration config) : base(config)
    {
    }

    public VisualElement Element { get; private set; }

    public void SetElement(VisualElement element)
    {
      var oldElement = Element;
      Element = element;
      OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
    }

    protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
    {
    }
  }

  public static class Platform
  {
    // The renderer registered for the element's type, or else for its nearest base type.
    public static IVisualElementRenderer CreateRenderer(VisualElement element)
    {
      var exports = Registrar.Find<ExportRendererAttribute>().ToList();
      for (var type = element.GetType(); type != null; type = type.BaseType)
      {
        var export = exports.Find(e => e.Handler == type);
        if (export != null)
        {
          var renderer = (IVisualElementRenderer)Activator.CreateInstance(export.Target);
          renderer.SetElement(element);
          return renderer;
        }
      }
      // With no renderer registered for the type or any base type, this stub gives null, unlike
      // Xamarin.Forms, which falls back to a default renderer.
      return null;
    }
  }
}
