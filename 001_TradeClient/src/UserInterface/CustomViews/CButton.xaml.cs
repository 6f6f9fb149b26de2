/*
 * Builds a WPF user control whose clicks and appearance run through routed events and dependency
 * properties. SubElementClick, a handler for clicks from an inner element, re-raises them as this
 * control's own bubbling Click, so handlers can be attached on the control or on any ancestor. The
 * Title value reaches the inner contentButton through both its CLR setter and the TitleChanged
 * callback, so either way of setting it keeps the button text current. The other properties hold
 * per-state title colors, image paths, border settings and backgrounds, with defaults fixed at
 * registration. Each image path change makes ImageSourceChanged open the matching pack resource,
 * falling back to the default image path.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TradeClient.UserInterface.CustomViews
{
    public partial class CButton : UserControl
    {
        /// <summary>
        /// Shared placeholder image path. It is the default of all four image properties and the
        /// fallback in ImageSourceChanged. Static fields initialize in textual order, so this must
        /// stay above the DependencyProperty fields that read it; moved below them, those
        /// registrations would get null as their default.
        /// </summary>
        private static string DEFAULT_IMG_PATH = "/Images/1px.png";
        /// <summary>
        /// Registered once for the type with bubbling routing, so a raised Click runs this
        /// control's handlers first and then travels up the element tree to ancestors.
        /// </summary>
        public static readonly RoutedEvent ClickEvent = EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CButton));
        /// <summary>
        /// InitializeComponent builds the XAML content, including contentButton, which the Title
        /// setter and TitleChanged write to; it has to run before anything touches that field.
        /// </summary>
        public CButton()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(ChangeButtonLoaded);
        }
        void ChangeButtonLoaded(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// custom event
        /// </summary>
        public event RoutedEventHandler Click
        {
            // The accessors go through AddHandler and RemoveHandler instead of a delegate field,
            // so += and -= on Click share one handler store with handlers attached by routing to
            // ClickEvent.
            add
            {
                this.AddHandler(ClickEvent, value);
            }
            remove
            {
                this.RemoveHandler(ClickEvent, value);
            }
        }
        /// <summary>
        /// subelement trigger the custom event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubElementClick(object sender, RoutedEventArgs e)
        {
            // A fresh RoutedEventArgs carries no source, so RaiseEvent marks this control as the
            // source and listeners see the CButton rather than the inner element that was clicked.
            // The incoming e is not marked handled, so the inner element's own event keeps routing
            // as well.
            this.RaiseEvent(new RoutedEventArgs(ClickEvent));
        }
        #region
        public string Title
        {
           // Property Accessor:
           //   Update the value of the custom dependency property
            get { return (string)GetValue(TitleProperty); }
            // XAML attributes, bindings and styles call SetValue directly and do not run this
            // setter; TitleChanged passes their value to the inner button.
            set { 
                // Content is written before SetValue. If the value differs from the stored one,
                // SetValue then fires TitleChanged, which writes the same value again; if it is
                // equal, no callback runs and this line alone keeps the button in step.
                contentButton.Content = value;
                // Forces a synchronous measure and arrange so the new text's size is applied
                // before the setter returns.
                contentButton.UpdateLayout();
                SetValue(TitleProperty,value); 
            }
        }

        /// <summary>
        /// Per-state title brushes, each defaulting to black. This class only stores them and reads
        /// none of them itself.
        /// </summary>
        public Brush NormalTitleColor
        {
            //   Property Accessor - Normal Value Getter:
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(NormalTitleColorProperty)); }
            set { SetValue(NormalTitleColorProperty, value);  }
        }

        public Brush HoverTitleColor
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(HoverTitleColorProperty)); }
            set { SetValue(HoverTitleColorProperty, value); }
        }

        public Brush PressedTitleColor
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(PressedTitleColorProperty)); }
            set { SetValue(PressedTitleColorProperty, value); }
        }

        public Brush DisabledTitleColor
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(DisabledTitleColorProperty)); }
            set { SetValue(DisabledTitleColorProperty, value); }
        }
        private static void TitleColorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Computed on every read from the inherited FontSize, so 12 gives 17. It is a plain getter
        /// rather than a dependency property, so it raises no change notification when FontSize
        /// changes, and a binding to it keeps the value it first read.
        /// </summary>
        public double HeightFontSize
        {
            get { return FontSize + 5; }
        }
        /// <summary>
        /// Runs whenever the stored Title changes, including changes from XAML attributes, bindings
        /// or styles that skip the CLR setter. The property is registered with owner CButton, so
        /// the sender is the CButton that holds it. NewValue is null if Title is set to null, which
        /// leaves the button with no content.
        /// </summary>
        private static void TitleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((CButton)sender).contentButton.Content = e.NewValue;
        }
        public double ImageSize
        {
            get { return (double)(GetValue(ImageSizeProperty)); }
            set { SetValue(ImageSizeProperty, value); }
        }

        public Stretch Stretch
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Stretch)(GetValue(StretchProperty)); }
            set { SetValue(StretchProperty, value); }
        }
        /// <summary>
        /// Image properties hold paths that start with '/', like the default '/Images/1px.png';
        /// ImageSourceChanged prefixes them with the application pack scheme.
        /// </summary>
        public string NormalImage
        {
            get { return (string)(GetValue(NormalImageProperty)); }
            set { SetValue(NormalImageProperty, value); }
        }

        public string HoverImage
        {
            get { return (string)(GetValue(HoverImageProperty)); }
            set { SetValue(HoverImageProperty, value); }
        }

        public string PressedImage
        {
            get { return (string)(GetValue(PressedImageProperty)); }
            set { SetValue(PressedImageProperty, value); }
        }

        public string DisabledImage
        {
            get { return (string)(GetValue(DisabledImageProperty)); }
            set { SetValue(DisabledImageProperty, value); }
        }

        private static void ImageSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                try
                {
                    var stream = Application.GetResourceStream(new Uri("pack://application:,,," + (string)e.NewValue));
                }
                catch (Exception)
                {
                   // The fallback call sits outside the try, so if the default image itself cannot
                   // be opened, the exception leaves the callback and reaches whoever set the
                   // property.
                   var stream = Application.GetResourceStream(new Uri("pack://application:,,," + DEFAULT_IMG_PATH));
                }
            }
            else
            {
                var stream = Application.GetResourceStream(new Uri("pack://application:,,," + DEFAULT_IMG_PATH));
            }
        }

        public Visibility BorderVisibility
        {
            // Property Accessor:
            //   Update the value of the custom dependency property
            get { return (Visibility)(GetValue(BorderVisibilityProperty)); }
            set { SetValue(BorderVisibilityProperty, value); }
        }

        public Brush BackgroundBorderBrush
        {
            //   Property Accessor - Normal Value Getter:
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(BackgroundBorderBrushProperty)); }
            set { SetValue(BackgroundBorderBrushProperty, value); }
        }

        public Thickness BackgroundBorderThickness
        {
            //   Property Accessor - Normal Value Getter:
            //   Property Accessor - Normal Value Getter:
            get { return (Thickness)(GetValue(BackgroundBorderThicknessProperty)); }
            set { SetValue(BackgroundBorderThicknessProperty, value); }
        }

        public CornerRadius BackgroundBorderCornerRadius
        {
            //   Property Accessor - Normal Value Getter:
            //   Property Accessor - Normal Value Getter:
            get { return (CornerRadius)(GetValue(BackgroundBorderCornerRadiusProperty)); }
            set { SetValue(BackgroundBorderCornerRadiusProperty, value); }
        }

        public Brush NormalBackground
        {
            //   Property Accessor - Normal Value Getter:
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(NormalBackgroundProperty)); }
            set { SetValue(NormalBackgroundProperty, value); }
        }

        public Brush HoverBackground
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(HoverBackgroundProperty)); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        public Brush PressedBackground
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(PressedBackgroundProperty)); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        public Brush DisabledBackground
        {
            //   Property Accessor - Normal Value Getter:
            get { return (Brush)(GetValue(DisabledBackgroundProperty)); }
            set { SetValue(DisabledBackgroundProperty, value); }
        }

        private static void BackgroundChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion
        #region
        /// <summary>
        /// AffectsRender requests a re-render on change. Because TitleChanged runs only on changes,
        /// a Title that is never set reads as the empty default and leaves the button's XAML
        /// content untouched.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
                    DependencyProperty.Register("Title", typeof(string), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            "",
                            FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(TitleChanged)));

        /// <summary>
        /// The four title-color properties share TitleColorChanged. BindsTwoWayByDefault makes a
        /// binding with no explicit Mode write changes back to its source.
        /// </summary>
        public static readonly DependencyProperty NormalTitleColorProperty =
                    DependencyProperty.Register("NormalTitleColor", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.Black,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(TitleColorChanged)));

        public static readonly DependencyProperty HoverTitleColorProperty =
                    DependencyProperty.Register("HoverTitleColor", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.Black,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(TitleColorChanged)));

        public static readonly DependencyProperty PressedTitleColorProperty =
                    DependencyProperty.Register("PressedTitleColor", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.Black,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(TitleColorChanged)));

        public static readonly DependencyProperty DisabledTitleColorProperty =
                    DependencyProperty.Register("DisabledTitleColor", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.Black,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(TitleColorChanged)));

        /// <summary>
        /// The default must be a double literal: DependencyProperty.Register rejects a default
        /// whose type differs from the property type, so 30 instead of 30.0 would throw during type
        /// initialization.
        /// </summary>
        public static readonly DependencyProperty ImageSizeProperty =
                    DependencyProperty.Register("ImageSize", typeof(double), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            30.0,
                            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Stretch.None keeps images at their natural size unless a consumer sets another mode.
        /// </summary>
        public static readonly DependencyProperty StretchProperty =
                    DependencyProperty.Register("Stretch", typeof(Stretch), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Stretch.None,
                            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Each image property starts at DEFAULT_IMG_PATH. The default value does not invoke
        /// ImageSourceChanged, which fires only when a value different from the current one is set.
        /// </summary>
        public static readonly DependencyProperty NormalImageProperty =
                    DependencyProperty.Register("NormalImage", typeof(string), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            DEFAULT_IMG_PATH,
                            FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty HoverImageProperty =
                    DependencyProperty.Register("HoverImage", typeof(string), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            DEFAULT_IMG_PATH,
                            FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty PressedImageProperty =
                    DependencyProperty.Register("PressedImage", typeof(string), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            DEFAULT_IMG_PATH,
                            FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty DisabledImageProperty =
                    DependencyProperty.Register("DisabledImage", typeof(string), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            DEFAULT_IMG_PATH,
                            FrameworkPropertyMetadataOptions.AffectsRender,
                            new PropertyChangedCallback(ImageSourceChanged)));

        public static readonly DependencyProperty BorderVisibilityProperty =
                    DependencyProperty.Register("BorderVisibility", typeof(Visibility), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Visibility.Visible,
                            FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Border and background properties share BackgroundChanged and, like the title colors,
        /// bind two-way by default.
        /// </summary>
        public static readonly DependencyProperty BackgroundBorderBrushProperty =
                    DependencyProperty.Register("BackgroundBorderBrush", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.LightGray,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty BackgroundBorderThicknessProperty =
                    DependencyProperty.Register("BackgroundBorderThickness", typeof(Thickness), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            new Thickness(1),
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty BackgroundBorderCornerRadiusProperty =
                    DependencyProperty.Register("BackgroundBorderCornerRadius", typeof(CornerRadius), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            new CornerRadius(3),
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty NormalBackgroundProperty =
                    DependencyProperty.Register("NormalBackground", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.LightBlue,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty HoverBackgroundProperty =
                    DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.LightBlue,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty PressedBackgroundProperty =
                    DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.LightGreen,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));

        public static readonly DependencyProperty DisabledBackgroundProperty =
                    DependencyProperty.Register("DisabledBackground", typeof(Brush), typeof(CButton),
                        new FrameworkPropertyMetadata(
                            Brushes.LightGray,
                            FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                            new PropertyChangedCallback(BackgroundChanged)));
        #endregion
    }
}
