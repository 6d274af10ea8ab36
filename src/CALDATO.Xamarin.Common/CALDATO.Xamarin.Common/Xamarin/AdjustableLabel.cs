/*
 * Adds a bindable AdjustFontSizeToFitWidth flag to a Forms Label, false by default. The iOS
 * renderer reads it to fit the text onto one line by shrinking the font.
 */
namespace CALDATO.Xamarin.Common.Xamarin
{
  using global::Xamarin.Forms;

  public class AdjustableLabel : Label
  {
    public static readonly BindableProperty AdjustFontSizeToFitWidthProperty =
      BindableProperty.Create(nameof(AdjustFontSizeToFitWidth), typeof(bool), typeof(AdjustableLabel), false);

    public bool AdjustFontSizeToFitWidth { get => (bool)GetValue(AdjustFontSizeToFitWidthProperty); set => SetValue(AdjustFontSizeToFitWidthProperty, value); }
  }
}
