/*
 * A user control that exposes a button's look and caption as public properties and re-raises its
 * click as its own OnClick event. Border thickness, border brush, background, hover background,
 * path geometry and caption are dependency properties, so they can be bound or styled, and their
 * defaults sit in the registration metadata. The press background and the three foreground brushes
 * are instead plain properties over per-instance fields, and setting them raises no change
 * notification. Beyond the property wrappers, the only logic is forwarding the click.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Color = System.Windows.Media.Color;
using Icon = System.Windows.Controls.Image;
using UserControl = System.Windows.Controls.UserControl;

namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for CustomButton.xaml
    /// </summary>
    public partial class CustomButton : UserControl
    {
        /// <summary>
        /// Backing fields for the plain brush properties. Each instance parses its own brushes when
        /// it is constructed, so replacing one button's brush leaves the others alone.
        /// </summary>
        Brush _Custom_BackgroundPress = (Brush)new BrushConverter().ConvertFromString("#FF535D60");
        Brush _Custom_Foreground = (Brush)new BrushConverter().ConvertFromString("White");
        Brush _Custom_ForegroundFocus = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");
        Brush _Custom_ForegroundPress = (Brush)new BrushConverter().ConvertFromString("#FFFFFFFF");

        public CustomButton()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Registered under the same name as its CLR wrapper, so XAML and bindings resolve to it. A
        /// button that doesn't set it gets a uniform thickness of 1 on all four sides.
        /// </summary>
        public static readonly DependencyProperty Custom_BorderThicknessProperty =
          DependencyProperty.Register("Custom_BorderThickness",
            typeof(Thickness),
            typeof(CustomButton),
            new PropertyMetadata(new Thickness(1)));

        public Thickness Custom_BorderThickness
        {
            get { return (Thickness)GetValue(Custom_BorderThicknessProperty); }
            set { SetValue(Custom_BorderThicknessProperty, value); }
        }

        /// <summary>
        /// The default brush in this metadata is created once, when the type initializes. It is
        /// shared by every CustomButton that doesn't set its own border brush.
        /// </summary>
        public static readonly DependencyProperty Custom_BorderBrushProperty =
          DependencyProperty.Register("Custom_BorderBrush",
            typeof(Brush),
            typeof(CustomButton),
            new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("Black")));

        public Brush Custom_BorderBrush
        {
            get { return (Brush)GetValue(Custom_BorderBrushProperty); }
            set { SetValue(Custom_BorderBrushProperty, value); }
        }

        public static readonly DependencyProperty Custom_BackgroundProperty =
          DependencyProperty.Register("Custom_Background",
            typeof(Brush),
            typeof(CustomButton),
            new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("Transparent")));

        public Brush Custom_Background
        {
            get { return (Brush)GetValue(Custom_BackgroundProperty); }
            set { SetValue(Custom_BackgroundProperty, value); }
        }

        /// <summary>
        /// The default hover background is the same colour as the initial press background held in
        /// _Custom_BackgroundPress.
        /// </summary>
        public static readonly DependencyProperty Custom_BackgroundOverProperty =
          DependencyProperty.Register("Custom_BackgroundOver",
            typeof(Brush),
            typeof(CustomButton),
            new PropertyMetadata((Brush)new BrushConverter().ConvertFromString("#FF535D60")));

        public Brush Custom_BackgroundOver
        {
            get { return (Brush)GetValue(Custom_BackgroundOverProperty); }
            set { SetValue(Custom_BackgroundOverProperty, value); }
        }

        /// <summary>
        /// DefaultValue only tells designers and serializers which value counts as unchanged. The
        /// value the property actually starts with comes from the field initializer above.
        /// </summary>
        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brushes), "#FF535D60")]
        public Brush Custom_BackgroundPress
        {
            get { return _Custom_BackgroundPress; }
            set { _Custom_BackgroundPress = value; }
        }

        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brushes), "White")]
        public Brush Custom_Foreground
        {
            get { return _Custom_Foreground; }
            set { _Custom_Foreground = value; }
        }

        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brushes), "#FFFFFFFF")]
        public Brush Custom_ForegroundFocus
        {
            get { return _Custom_ForegroundFocus; }
            set { _Custom_ForegroundFocus = value; }
        }

        [Category("Ek Özellikler")]
        [DefaultValue(typeof(Brushes), "#FFFFFFFF")]
        public Brush Custom_ForegroundPress
        {
            get { return _Custom_ForegroundPress; }
            set { _Custom_ForegroundPress = value; }
        }

        /// <summary>
        /// No metadata is passed, so the geometry starts as null until one is set.
        /// </summary>
        public static readonly DependencyProperty Custom_DataProperty =
          DependencyProperty.Register("Custom_Data", typeof(Geometry), typeof(CustomButton));

        [Category("Ek Özellikler")]
        public Geometry Custom_Data
        {
            get { return (Geometry)GetValue(Custom_DataProperty); }
            set { SetValue(Custom_DataProperty, value); }
        }

        /// <summary>
        /// Unlike the other registrations, this one uses FrameworkPropertyMetadata. Its default
        /// caption "Button" matches the DefaultValue on the wrapper below.
        /// </summary>
        public static readonly DependencyProperty Custom_ButtonTextProperty =
            DependencyProperty.Register("Custom_ButtonText", typeof(string),
            typeof(CustomButton),
            new FrameworkPropertyMetadata("Button"));

        [Category("Ek Özellikler")]
        [DefaultValue("Button")]
        public string Custom_ButtonText
        {
            get { return (string)GetValue(Custom_ButtonTextProperty); }
            set { SetValue(Custom_ButtonTextProperty, value); }
        }

        /// <summary>
        /// Raised from BtnIslem_Click. Subscribers receive this control as sender, not the element
        /// that was clicked.
        /// </summary>
        public event RoutedEventHandler OnClick;

        private void BtnIslem_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call skips raising the event when nothing has subscribed, and
            // the incoming RoutedEventArgs are passed on unchanged.
            OnClick?.Invoke(this, e);
        }

    }
}
