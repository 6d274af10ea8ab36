// Stand-in for Apple's WebKit: a browser that loads nothing, keeping the request it was given.
namespace WebKit
{
  using Foundation;
  using UIKit;

  public enum WKUserScriptInjectionTime { AtDocumentStart, AtDocumentEnd }

  public interface IWKScriptMessageHandler
  {
    void DidReceiveScriptMessage(WKUserContentController userContentController, WKScriptMessage message);
  }

  public class WKScriptMessage(NSObject body) : NSObject
  {
    public NSObject Body { get; } = body;
  }

  public class WKUserScript : NSObject
  {
    public WKUserScript(NSString source, WKUserScriptInjectionTime injectionTime, bool isForMainFrameOnly)
    {
    }
  }

  // No page runs, so scripts and message handlers are taken and not kept.
  public class WKUserContentController : NSObject
  {
    public void AddUserScript(WKUserScript userScript)
    {
    }

    public void AddScriptMessageHandler(IWKScriptMessageHandler scriptMessageHandler, string name)
    {
    }

    public void RemoveAllUserScripts()
    {
    }

    public void RemoveScriptMessageHandler(string name)
    {
    }
  }

  public class WKWebViewConfiguration : NSObject
  {
    public WKUserContentController UserContentController { get; } = new WKUserContentController();
  }

  public class WKWebView : UIView
  {
    private NSUrlRequest _request;

    public WKWebView(WKWebViewConfiguration configuration)
    {
    }

    public NSUrl Url => _request?.Url;

    public void LoadRequest(NSUrlRequest request)
    {
      _request = request;
    }
  }
}
