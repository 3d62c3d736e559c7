/*
 * Holds a title, two categories, a rank, a URL string and a number as dependency properties that
 * the control's XAML binds to on itself. Rank is the one value that drives the visuals. Its change
 * callback recolours the title and restarts the sbBorder storyboard from mainBlock's resources
 * with a colour chosen from the rank.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SYTERIA.Alert.IFIXControls
{
    /// <summary>
    /// AlertBlock.xaml 的交互逻辑
    /// </summary>
    public partial class AlertBlock : UserControl
    {
        /// <summary>
        /// Setting DataContext to the control itself lets the XAML bindings read these dependency
        /// properties directly, with no separate view model.
        /// </summary>
        public AlertBlock()
        {
            InitializeComponent();
            this.DataContext = this;
        }

        public string Title
        {
            get
            {
                return (string)GetValue(TitleProperty);
            }
            set
            {
                SetValue(TitleProperty, value);
            }
        }        
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(AlertBlock));

        public string Category1
        {
            get
            {
                return (string)GetValue(Category1Property);
            }
            set
            {
                SetValue(Category1Property, value);
            }
        }
        public static readonly DependencyProperty Category1Property =
            DependencyProperty.Register("Category1", typeof(string), typeof(AlertBlock));

        public string Category2
        {
            get
            {
                return (string)GetValue(Category2Property);
            }
            set
            {
                SetValue(Category2Property, value);
            }
        }
        public static readonly DependencyProperty Category2Property =
            DependencyProperty.Register("Category2", typeof(string), typeof(AlertBlock));

        public string Rank
        {
            get
            {
                return (string)GetValue(RankProperty);
            }
            set
            {
                SetValue(RankProperty, value);
            }
        }
        /// <summary>
        /// The default is null. OnRankChanged runs only when the value actually changes, not when a
        /// set repeats the current value.
        /// </summary>
        public static readonly DependencyProperty RankProperty =
            DependencyProperty.Register("Rank", typeof(string), typeof(AlertBlock),
            new FrameworkPropertyMetadata(null,
            new PropertyChangedCallback(OnRankChanged)));

        public string Url
        {
            get
            {
                return (string)GetValue(UrlProperty);
            }
            set
            {
                SetValue(UrlProperty, value);
            }
        }
        public static readonly DependencyProperty UrlProperty =
            DependencyProperty.Register("Url", typeof(string), typeof(AlertBlock));

        public int AlertNumber
        {
            get
            {
                return (int)GetValue(AlertNumberProperty);
            }
            set
            {
                SetValue(AlertNumberProperty, value);
            }
        }

        public static readonly DependencyProperty AlertNumberProperty =
            DependencyProperty.Register("AlertNumber", typeof(int), typeof(AlertBlock),
            new FrameworkPropertyMetadata(0,
            new PropertyChangedCallback(OnAlertNumberChanged)));

        /// <summary>
        /// Recolours the title, then changes the target colour of the first ColorAnimation in
        /// sbBorder. Stop comes before the new To, and Begin runs with isControllable true, so the
        /// next rank change can stop this run through the same block.
        /// </summary>
        private static void OnRankChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var block = d as AlertBlock;
            block.blockTitle.Foreground = block.GetTextColor();
            Storyboard storyboard = (Storyboard)block.mainBlock.FindResource("sbBorder");
            ColorAnimation colorAnimation = (ColorAnimation)storyboard.Children[0];
            storyboard.Stop(block);
            colorAnimation.To = block.GetBackColor();
            storyboard.Begin(block, true);
        }

        private static void OnAlertNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Maps the rank string to the flash colour: "2" and "3" share yellow, "5" is red, and any
        /// other value, including null or "6", gives transparent.
        /// </summary>
        private Color GetBackColor()
        {
            switch (this.Rank)
            {
                case "1":
                    return Color.FromRgb(0x05, 0x27, 0xaf);
                case "2":
                case "3":
                    return Colors.Yellow;
                case "4":
                    return Color.FromRgb(255, 127, 0);
                case "5":
                    return Colors.Red;
                default:
                    return Colors.Transparent;
            }
        }

        /// <summary>
        /// Returns black for every rank, so the title colour stays the same whatever the rank. A
        /// new brush is built on each call.
        /// </summary>
        private SolidColorBrush GetTextColor()
        {
            return new SolidColorBrush(Colors.Black);
        }
    }
}
