/*
 * A Forms WebView holding a Uri string and a single string callback: RegisterAction replaces any
 * earlier callback, InvokeAction passes data to it, and before any registration or after Cleanup
 * InvokeAction does nothing.
 */
namespace CALDATO.Xamarin.Common.Xamarin
{
  using System;
  using global::Xamarin.Forms;

  public class HybridWebView : WebView
  {
    private Action<string> _action;

    public static readonly BindableProperty UriProperty =
      BindableProperty.Create(nameof(Uri), typeof(string), typeof(HybridWebView));

    public string Uri { get => (string)GetValue(UriProperty); set => SetValue(UriProperty, value); }

    public void RegisterAction(Action<string> callback)
    {
      _action = callback;
    }

    public void Cleanup()
    {
      _action = null;
    }

    public void InvokeAction(string data)
    {
      _action?.Invoke(data);
    }
  }
}
