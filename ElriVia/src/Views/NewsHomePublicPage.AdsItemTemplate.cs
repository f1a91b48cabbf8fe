/*
 * Builds each ad item's view in code: an image bound to the item's ThumbImageUrl sits in a
 * bordered frame that fills an AbsoluteLayout, and tapping it passes the item's HomeUrl to the
 * owning page's handler. root must be assigned before LoadDataTemplate runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElriVia.Views
{
	public partial class NewsHomePublicPage : ContentPage
	{
		private sealed partial class AdsItemTemplate
		{
			internal NewsHomePublicPage root;

			internal object LoadDataTemplate() {
				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += root.TapGestureRecognizer_ADV;
				// The parameter binds against each item's BindingContext, so the Tapped handler
				// receives that ad's HomeUrl through the event arguments.
				tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "HomeUrl");

				var image = new Image {
					Aspect = Aspect.AspectFit,
					Margin = new Thickness(10, 10, 10, 10)
				};
				image.SetBinding(Image.SourceProperty, "ThumbImageUrl");
				image.GestureRecognizers.Add(tapGestureRecognizer);

				var frame = new Frame {
					BorderColor = Color.DarkGray,
					HasShadow = false,
					CornerRadius = 2,
					Padding = new Thickness(0),
					Margin = new Thickness(10, 0, 10, 10),
					Content = image
				};
				AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.All);
				// With all values proportional, width and height 1 take the full layout size, and
				// position 1 aligns that full-size frame so it fills the layout.
				AbsoluteLayout.SetLayoutBounds(frame, new Rectangle(1, 1, 1, 1));

				var layout = new AbsoluteLayout();
				layout.Children.Add(frame);
				return layout;
			}
		}

		private sealed partial class NewsListItemTemplate
		{
			internal object[] parentValues;
			internal NewsHomePublicPage root;

			public NewsListItemTemplate() {
			}
		}
	}
}
