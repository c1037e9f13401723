// Stand-in for FFImageLoading.Forms: CachedImage is a plain Image that also accepts the loading
// options the XAML sets (cache, placeholders, downsampling, transformations); they change nothing here.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public interface ITransformation
    {
    }

    public class CachedImage : Image
    {
        public TimeSpan? CacheDuration { get; set; }

        public bool DownsampleToViewSize { get; set; }

        public double DownsampleWidth { get; set; }

        public bool FadeAnimationEnabled { get; set; }

        public ImageSource LoadingPlaceholder { get; set; }

        public ImageSource ErrorPlaceholder { get; set; }

        public List<ITransformation> Transformations { get; set; } = new List<ITransformation>();
    }
}
