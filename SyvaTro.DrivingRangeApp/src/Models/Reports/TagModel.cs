/*
 * Bindable label with text and colours for report tags. The backing fields are nullable, so the
 * getters fall back when a value is unset: empty text, gray text colour and a white background.
 * Each constructor sets only what it receives, so the one-argument form keeps both colour
 * defaults.
 */
using MvvmCross.ViewModels;
using System.Drawing;

namespace SyvaTro.DrivingRangeApp.Models.Reports
{
    public class TagModel : MvxNotifyPropertyChanged
    {
        private string _text;
        private Color? _backgroundColor;
        private Color? _textColor;

        public string Text
        {
            get => _text ?? string.Empty;
            set => SetProperty(ref _text, value);
        }

        public Color TextColor
        {
            get => _textColor ?? Color.Gray;
            set => SetProperty(ref _textColor, value);
        }

        public Color BackgroundColor
        {
            get => _backgroundColor ?? Color.White;
            set => SetProperty(ref _backgroundColor, value);
        }

        public TagModel(string text)
        {
            Text = text;
        }

        public TagModel(string text, Color color)
        {
            Text = text;
            BackgroundColor = color;
        }

        public TagModel(string text, Color color, Color textColor)
        {
            Text = text;
            BackgroundColor = color;
            TextColor = textColor;
        }
    }
}
