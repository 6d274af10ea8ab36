/*
 * A Forms Button that only adds two bindable content alignments, horizontal and vertical, each a
 * TextAlignment that defaults to Center; setting one stores it and raises PropertyChanged, and the
 * example reads the result off the native button that CreateRenderer makes.
 */
namespace CALDATO.Xamarin.Common.Xamarin
{
  using global::Xamarin.Forms;

  public class AlignableButton : Button
  {
    public static readonly BindableProperty HorizontalContentAlignmentProperty =
      BindableProperty.Create(nameof(HorizontalContentAlignment), typeof(TextAlignment), typeof(AlignableButton), TextAlignment.Center);

    public static readonly BindableProperty VerticalContentAlignmentProperty =
      BindableProperty.Create(nameof(VerticalContentAlignment), typeof(TextAlignment), typeof(AlignableButton), TextAlignment.Center);

    public TextAlignment HorizontalContentAlignment { get => (TextAlignment)GetValue(HorizontalContentAlignmentProperty); set => SetValue(HorizontalContentAlignmentProperty, value); }

    public TextAlignment VerticalContentAlignment { get => (TextAlignment)GetValue(VerticalContentAlignmentProperty); set => SetValue(VerticalContentAlignmentProperty, value); }
  }
}
