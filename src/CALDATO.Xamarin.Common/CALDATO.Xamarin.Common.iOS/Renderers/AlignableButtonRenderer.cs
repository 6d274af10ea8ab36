/*
 * Registers an iOS renderer for AlignableButton that turns the element's content alignment into
 * UIKit alignment on the native UIButton and its title label. The mapping runs on each element
 * change: Start becomes left or top, End becomes right or bottom, and every other value becomes
 * centre. The title label is also set to wrap by word, so a title on several lines follows the
 * chosen text alignment.
 */
[assembly: Xamarin.Forms.Platform.iOS.ExportRenderer(typeof(CALDATO.Xamarin.Common.Xamarin.AlignableButton), typeof(CALDATO.Xamarin.Common.iOS.Renderers.AlignableButtonRenderer))]

namespace CALDATO.Xamarin.Common.iOS.Renderers
{
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Platform.iOS;
    using Common.Xamarin;
    using global::System.ComponentModel;
    using global::UIKit;
    using CoreGraphics;

    public class AlignableButtonRenderer : ButtonRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // Nothing can be configured until the base renderer has created the native button.
            if (Control == null)
            {
                return;
            }

            // A direct cast, so a non-AlignableButton element would throw here, while a detached
            // element is null and returns.
            var element = (AlignableButton)this.Element;
            if (element == null)
            {
                return;
            }

            UIControlContentHorizontalAlignment horizontal;
            UITextAlignment textAlignment;
           
            // One horizontal choice sets two things: where the title sits in the control and how
            // its lines align inside the label, so wrapped lines stay on the same side.
            switch (element.HorizontalContentAlignment)
            {
                case global::Xamarin.Forms.TextAlignment.Start:
                    horizontal = UIControlContentHorizontalAlignment.Left;
                    textAlignment = UITextAlignment.Left;
                    break;

                case global::Xamarin.Forms.TextAlignment.End:
                    horizontal = UIControlContentHorizontalAlignment.Right;
                    textAlignment = UITextAlignment.Right;
                    break;

                case global::Xamarin.Forms.TextAlignment.Center:
                // Center and any value not listed both fall back to centred, so a new enum value
                // never leaves the variables unset.
                default:
                    horizontal = UIControlContentHorizontalAlignment.Center;
                    textAlignment = UITextAlignment.Center;
                    break;
            }

            UIControlContentVerticalAlignment vertical;
            switch (element.VerticalContentAlignment)
            {
                case global::Xamarin.Forms.TextAlignment.Start:
                    vertical = UIControlContentVerticalAlignment.Top;
                    break;

                case global::Xamarin.Forms.TextAlignment.End:
                    vertical = UIControlContentVerticalAlignment.Bottom;
                    break;

                default:
                    vertical = UIControlContentVerticalAlignment.Center;
                    break;
            }

            this.Control.HorizontalAlignment = horizontal;
            this.Control.TitleLabel.LineBreakMode = UILineBreakMode.WordWrap;
            this.Control.TitleLabel.TextAlignment = textAlignment;
            this.Control.VerticalAlignment = vertical;
        }
    }
}
