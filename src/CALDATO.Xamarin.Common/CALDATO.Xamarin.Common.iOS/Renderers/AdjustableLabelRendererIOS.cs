/*
 * Registers an iOS renderer for AdjustableLabel. Once the native UILabel exists, it copies the
 * element's AdjustFontSizeToFitWidth flag onto it. When the flag is set, it forces one clipped,
 * vertically centred line, so shrinking the font is the only way long text fits.
 */
[assembly: Xamarin.Forms.Platform.iOS.ExportRenderer(typeof(CALDATO.Xamarin.Common.Xamarin.AdjustableLabel), typeof(CALDATO.Xamarin.Common.iOS.Renderers.AdjustableLabelRendererIOS))]

namespace CALDATO.Xamarin.Common.iOS.Renderers
{
  using global::Xamarin.Forms;
  using global::Xamarin.Forms.Platform.iOS;
  using UIKit;
  using Common.Xamarin;

  public class AdjustableLabelRendererIOS: LabelRenderer
  {
    protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
    {
      base.OnElementChanged(e);
      // A plain Label gives null here and keeps the default native settings.
      var formsElement = Element as AdjustableLabel;

      if (formsElement != null && Control != null)
      {
        Control.AdjustsFontSizeToFitWidth = formsElement.AdjustFontSizeToFitWidth;
        if (formsElement.AdjustFontSizeToFitWidth)
        {
          Control.Lines = 1;
          Control.BaselineAdjustment = UIBaselineAdjustment.AlignCenters;
          Control.LineBreakMode = UILineBreakMode.Clip;
        }
      }
    }
  }
}
