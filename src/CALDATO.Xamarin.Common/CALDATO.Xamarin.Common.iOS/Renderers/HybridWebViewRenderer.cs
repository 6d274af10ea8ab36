/*
 * Hosts a HybridWebView in a WKWebView and bridges JavaScript to C#. Every page gets an injected
 * invokeCSharpAction function that posts to the invokeAction message handler.
 * DidReceiveScriptMessage passes each message body, as a string, to the element's InvokeAction.
 * The script and handler are registered in the constructor and removed when an old element
 * detaches; the element's Cleanup runs both on detach and on dispose.
 */
[assembly: Xamarin.Forms.Platform.iOS.ExportRenderer(typeof(CALDATO.Xamarin.Common.Xamarin.HybridWebView), typeof(CALDATO.Xamarin.Common.iOS.Renderers.HybridWebViewRenderer))]

namespace CALDATO.Xamarin.Common.iOS.Renderers
{
  using System;
  using System.IO;
  using Foundation;
  using WebKit;
  using global::Xamarin.Forms.Platform.iOS;
  using Common.Xamarin;

  public class HybridWebViewRenderer: WkWebViewRenderer, IWKScriptMessageHandler
  {
    private const string JavaScriptFunction = "function invokeCSharpAction(data){window.webkit.messageHandlers.invokeAction.postMessage(data);}";
    WKUserContentController userController;

    /// <summary>
    /// Does no work; calling it only gives startup code a reference to this type.
    /// </summary>
    public static void Init()
    {
      var temp = DateTime.Now;
    }

    public HybridWebViewRenderer() : this(new WKWebViewConfiguration())
    {
    }

    public HybridWebViewRenderer(WKWebViewConfiguration config) : base(config)
    {
      userController = config.UserContentController;
      // Injected at document end, so the function exists once the page has loaded; false means it
      // goes into every frame, not only the main one.
      var script = new WKUserScript((NSString)JavaScriptFunction, WKUserScriptInjectionTime.AtDocumentEnd, false);
      userController.AddUserScript(script);
      userController.AddScriptMessageHandler(this, "invokeAction");
    }

    protected override void OnElementChanged(VisualElementChangedEventArgs e)
    {
      base.OnElementChanged(e);

      if (e.OldElement != null)
      {
        userController.RemoveAllUserScripts();
        userController.RemoveScriptMessageHandler("invokeAction");
        var hybridWebView = e.OldElement as HybridWebView;
        hybridWebView.Cleanup();
      }

      if (e.NewElement != null)
      {
        var source = ((HybridWebView)Element).Uri;
        if (source == null)
          return;
        if (source.StartsWith("file://"))
        {
          LoadRequest(new NSUrlRequest(new NSUrl(source)));
        }
        else
        {
          var uri = Path.Combine(NSBundle.MainBundle.BundlePath, "Content/" + source);
          LoadRequest(new NSUrlRequest(new NSUrl(uri, false)));
        }
      }
    }


    /// <summary>
    /// WebKit calls this for each postMessage sent to invokeAction.
    /// </summary>
    public void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message)
    {
      ((HybridWebView)Element).InvokeAction(message.Body.ToString());
    }


    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        ((HybridWebView)Element).Cleanup();
      }

      base.Dispose(disposing);
    }
  }
}
