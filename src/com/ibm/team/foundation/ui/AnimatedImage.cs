/*
 * Image control that plays an animated GIF by animating its integer FrameIndex dependency
 * property. Setting Uri decodes the GIF, builds a looping Int32Animation over all frame indices
 * and shows frame 0. Each FrameIndex change then swaps Source to that decoded frame. Show and Hide
 * pair visibility with starting and stopping the animation. Uri needs setting before Show, since
 * until then there is no decoder or animation.
 */
namespace com.ibm.team.foundation.ui
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    public class AnimatedImage : Image
    {
        public static readonly DependencyProperty FrameIndexProperty = DependencyProperty.Register("FrameIndex", typeof(int), typeof(AnimatedImage), new UIPropertyMetadata(0, ChangeFrameIndex));
        public int FrameIndex
        {
            get
            {
                return (int)this.GetValue(AnimatedImage.FrameIndexProperty);
            }
            set
            {
                this.SetValue(AnimatedImage.FrameIndexProperty, value);
            }
        }
        private static void ChangeFrameIndex(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AnimatedImage animatedImg = o as AnimatedImage;
            if (animatedImg != null)
            {
                // The decoder comes from an earlier Uri change, and the new index must fall inside
                // its frame count; the animation itself only produces 0 to Count-1.
                animatedImg.Source = animatedImg.decoder.Frames[(int)e.NewValue];
                animatedImg.InvalidateVisual();
            }
        }

        public static readonly DependencyProperty UriProperty = DependencyProperty.Register("Uri", typeof(Uri), typeof(AnimatedImage), new UIPropertyMetadata(null, ChangeUri));
        public Uri Uri
        {
            get
            {
                return (Uri)this.GetValue(AnimatedImage.UriProperty);
            }
            set
            {
                this.SetValue(AnimatedImage.UriProperty, value);
            }
        }
        private static void ChangeUri(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            AnimatedImage animatedImg = o as AnimatedImage;
            if (animatedImg != null)
            {
                Uri uri = e.NewValue as Uri;
                if (uri != null)
                {
                    // A new Uri replaces both decoder and animation; a running animation is stopped
                    // first and restarted with the new one.
                    bool wasRunning = DependencyPropertyHelper.GetValueSource(animatedImg, AnimatedImage.FrameIndexProperty).IsAnimated;
                    animatedImg.StopAnimation();
                    animatedImg.decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                    // The animation runs frames 0 to Count-1 over Count/5 seconds, split into
                    // whole seconds and leftover milliseconds, which is five frames a second; 13
                    // frames give 2 s plus 600 ms.
                    animatedImg.animation = new Int32Animation(0, animatedImg.decoder.Frames.Count - 1, new Duration(new TimeSpan(0, 0, 0, animatedImg.decoder.Frames.Count / 5, (int)((animatedImg.decoder.Frames.Count / (double)5 - animatedImg.decoder.Frames.Count / 5) * 1000))));
                    animatedImg.animation.RepeatBehavior = RepeatBehavior.Forever;
                    // The first frame is shown at once, even when the animation is not restarted.
                    animatedImg.Source = animatedImg.decoder.Frames[0];
                    if (wasRunning)
                    {
                        animatedImg.StartAnimation();
                    }
                }
            }
        }

        public void Show()
        {
            this.Visibility = Visibility.Visible;
            // The animation starts from frame 0, so each Show begins the cycle again.
            StartAnimation();
        }

        public void Hide()
        {
            this.Visibility = Visibility.Collapsed;
            StopAnimation();
        }

        /// <summary>
        /// Null until the first non-null Uri is set; the frame-index callback reads it.
        /// </summary>
        private GifBitmapDecoder decoder = null;
        
        private Int32Animation animation = null;

        private Uri uri = null;

        private void StartAnimation()
        {
            this.BeginAnimation(AnimatedImage.FrameIndexProperty, this.animation);
        }

        private void StopAnimation()
        {
            // A null animation removes the one on FrameIndex, so the frame stops advancing.
            this.BeginAnimation(AnimatedImage.FrameIndexProperty, null);
        }

    }
}
