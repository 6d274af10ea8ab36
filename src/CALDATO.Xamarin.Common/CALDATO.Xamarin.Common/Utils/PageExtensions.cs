namespace CALDATO.Xamarin.Common.Utils
{
  using global::Xamarin.Forms;

  public static class PageExtensions
  {
    // Sets the page's BindingContext anew, so that its bindings read the current values again.
    public static void RefreshBinding(this Page page)
    {
      var context = page.BindingContext;
      page.BindingContext = null;
      page.BindingContext = context;
    }
  }
}
