using Xamarin.Forms;

namespace ElriVia.Helpers
{
    /// <summary>
    /// Holds an image and makes its height follow the aspect ratio of the image at ImageToSize,
    /// whose pixel size the platform's IImageSizer reads.
    /// </summary>
    public class AspectRatioContainer : ContentView
    {
        public static readonly BindableProperty ImageToSizeProperty =
            BindableProperty.Create(nameof(ImageToSize), typeof(string), typeof(AspectRatioContainer), null,
                propertyChanged: (b, o, n) => ((AspectRatioContainer)b).MeasureImage((string)n));

        public string ImageToSize
        {
            get => (string)GetValue(ImageToSizeProperty);
            set => SetValue(ImageToSizeProperty, value);
        }

        /// <summary>Height over width of the image; 0 until its size is known.</summary>
        public double AspectRatio { get; private set; }

        async void MeasureImage(string image)
        {
            AspectRatio = 0;
            var sizer = DependencyService.Get<IImageSizer>();
            if (string.IsNullOrEmpty(image) || sizer == null)
                return;
            var size = await sizer.GetSizeForImage(image);
            if (image != ImageToSize || size.Width <= 0)
                return;
            AspectRatio = size.Height / size.Width;
            if (Width > 0)
                HeightRequest = Width * AspectRatio;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (AspectRatio > 0 && width > 0)
                HeightRequest = width * AspectRatio;
        }
    }
}
