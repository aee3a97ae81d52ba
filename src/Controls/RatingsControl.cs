#region Using Directives

using System;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace SELLEVO.WindowsMarketPlace.Controls
{
    /// <summary>
    /// Shows a rating from 0 to 5 as five stars, as many filled as the rating rounded to whole stars
    /// </summary>
    public class RatingsControl : UserControl
    {
        #region "Constructor"
        public RatingsControl()
        {
            Content = _stkStars;
            DrawStars();
        }
        #endregion


        #region "Properties"
        public decimal Value
        {
            get { return _value; }
            set
            {
                _value = value;
                DrawStars();
            }
        }
        #endregion


        private readonly StackPanel _stkStars = new StackPanel { Orientation = Orientation.Horizontal };
        private decimal _value;


        //-- Redraw the five stars for the current value
        private void DrawStars()
        {
            int _filledStars = (int) Math.Round(_value, MidpointRounding.AwayFromZero);

            _stkStars.Children.Clear();
            for (int _star = 1; _star <= 5; _star++)
            {
                _stkStars.Children.Add(new TextBlock
                    {
                        Text = _star <= _filledStars ? "\u2605" : "\u2606",
                        Foreground = Brushes.Goldenrod,
                        FontSize = 16
                    });
            }
        }
    }
}
