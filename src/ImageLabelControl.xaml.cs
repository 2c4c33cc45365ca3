/*
 * Draws one labelled indicator made of an AccessText and a Path whose geometry is
 * Custom_VektorelImage. Setting Custom_AktiflikDurumu paints both in Custom_TrueColor when active
 * and in Custom_FalseColor when not. Each dependency-property setter writes the stored value and
 * the element it drives through a dispatcher, so the control can be updated from a background
 * thread.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace BRIRAVAN
{
    /// <summary>
    /// Interaction logic for ImageLabelControl.xaml
    /// </summary>
    public partial class ImageLabelControl : UserControl
    {
        public ImageLabelControl(string Text, Geometry VektorelImage)
        {
            // InitializeComponent must come first, since the setters below write to
            // CustomAccessText and CustomPath, which exist only after it runs.
            InitializeComponent();
            this.Foreground = this.Custom_FalseColor;
            // Setting false here paints the text and path in the false colour from the start; the
            // registered default of false alone would not recolour anything.
            Custom_AktiflikDurumu = false;

            Custom_Text = Text;
            Custom_VektorelImage = VektorelImage;
        }
        /// <summary>
        /// Null means no brush has been chosen yet; the getters then build a default brush on first
        /// read, so a brush assigned before that replaces the default.
        /// </summary>
        public Brush _Custom_FalseColor = null;
        public Brush _Custom_TrueColor = null;

        [Category("Ek Özellikler")]
        public Brush Custom_FalseColor
        {
            get
            {
                if (this._Custom_FalseColor == null)
                {
                    // Alpha is 00, so inactive items are fully transparent by default.
                    this._Custom_FalseColor = (Brush)new BrushConverter().ConvertFromString("#00FFFFFF");
                }
                return this._Custom_FalseColor;
            }
            // Changing a colour does not repaint; the new brush shows only the next time
            // Custom_AktiflikDurumu is set.
            set
            {
                this._Custom_FalseColor = value;
            }
        }

        [Category("Ek Özellikler")]
        public Brush Custom_TrueColor
        {
            get
            {
                if (this._Custom_TrueColor == null)
                {
                    // Opaque default for active items.
                    this._Custom_TrueColor = (Brush)new BrushConverter().ConvertFromString("#FF38FCC4");
                }
                return this._Custom_TrueColor;
            }
            set
            {
                this._Custom_TrueColor = value;
            }
        }

        private static DependencyProperty Custom_AktiflikDurumuProperty = DependencyProperty.Register("Custom_AktiflikDurumu", typeof(bool), typeof(ImageLabelControl), new FrameworkPropertyMetadata(false));
        [Category("Ek Özellikler"), DefaultValue(false)]
        public bool Custom_AktiflikDurumu
        {
            get
            {
                return (bool)GetValue(ImageLabelControl.Custom_AktiflikDurumuProperty);
            }
            // The setter stores the state and changes the colours.
            set
            {
                // Colouring happens only in this CLR setter and no change callback is registered,
                // so a value set through SetValue or a binding stores the state without
                // repainting.
                this.Dispatcher.Invoke(new System.Action(() => SetValue(ImageLabelControl.Custom_AktiflikDurumuProperty, value)));
                if (value)
                {
                    this.CustomAccessText.Dispatcher.Invoke(new System.Action(() =>
                    this.CustomAccessText.Foreground = this.Custom_TrueColor
                    ));
                    this.CustomPath.Dispatcher.Invoke(new System.Action(() =>
                    this.CustomPath.Fill = this.Custom_TrueColor
                    ));
                }
                else
                {
                    this.CustomAccessText.Dispatcher.Invoke(new System.Action(() =>
                    this.CustomAccessText.Foreground = this.Custom_FalseColor
                    ));
                    this.CustomPath.Dispatcher.Invoke(new System.Action(() =>
                    this.CustomPath.Fill = this.Custom_FalseColor
                    ));
                }
            }
        }

        private static DependencyProperty Custom_TextProperty = DependencyProperty.Register("Custom_Text", typeof(string), typeof(ImageLabelControl), new FrameworkPropertyMetadata(""));
        [Category("Ek Özellikler"), DefaultValue("")]
        public string Custom_Text
        {
            get
            {
                return (string)GetValue(ImageLabelControl.Custom_TextProperty);
            }
            // Stores the value and writes it to the AccessText.
            set
            {
                // The text reaches CustomAccessText only through this setter; changing
                // Custom_TextProperty by other means does not update it.
                this.Dispatcher.Invoke(new System.Action(() => SetValue(ImageLabelControl.Custom_TextProperty, value)));
                this.CustomAccessText.Dispatcher.Invoke(new System.Action(() =>
               this.CustomAccessText.Text = value
                ));
            }
        }

        /// <summary>
        /// The default geometry is a zero-length LineGeometry with both points at the origin.
        /// </summary>
        private static DependencyProperty Custom_VektorelImageProperty = DependencyProperty.Register("Custom_VektorelImage", typeof(Geometry), typeof(ImageLabelControl), new FrameworkPropertyMetadata(new LineGeometry()));
        [Category("Ek Özellikler")]
        public Geometry Custom_VektorelImage
        {
            get
            {
                return (Geometry)GetValue(ImageLabelControl.Custom_VektorelImageProperty);
            }
            // Stores the geometry and replaces Path.Data with it.
            set
            {
                this.Dispatcher.Invoke(new System.Action(() => SetValue(ImageLabelControl.Custom_VektorelImageProperty, value)));
                // Replacing Path.Data swaps the drawn shape, while its fill stays whatever the
                // last state set.
                this.CustomPath.Dispatcher.Invoke(new System.Action(() =>
               this.CustomPath.Data = value
                ));
            }
        }
    }
}
