/*
 * Shortens a tag list for compact display. Each shown tag is cut to four characters. At most the
 * limit passed as an int parameter are kept, or three when no int is passed. The remaining tags
 * collapse into one "+N" tag that uses the colors of the first hidden tag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross.Converters;
using SyvaTro.DrivingRangeApp.Models.Reports;

namespace SyvaTro.DrivingRangeApp.Converters
{
    public class TagsListToStackedTagsListConverter : MvxValueConverter<List<TagModel>, List<TagModel>>
    {
        private readonly int _numberOfTruncatedChars = 4;

        protected override List<TagModel> Convert(List<TagModel> value, Type targetType, object parameter,
            CultureInfo culture)
        {
            var tagLimit = parameter is int n ? n : 3;
            var result = new List<TagModel>(tagLimit);

            // A null list throws here.
            for (var i = 0; i < value.Count; i++)
            {
                var tag = value[i];
                // Example with limit 3 and the tags Driver, Iron, Wedge, Putter, Wood: the result
                // is "Driv", "Iron" and "Wedg", then index 3 adds "+2" and the loop stops.
                if (i > tagLimit - 1)
                {
                    result.Add(new TagModel("+" + (value.Count - i),tag.BackgroundColor,tag.TextColor));
                    break;
                }

                // Only the final tag, when it falls within the limit, gets an ellipsis: Driver,
                // Putter gives "Driv" and "Putt...".
                if (i == value.Count - 1 && tag.Text.Length > _numberOfTruncatedChars)
                {
                    result.Add(new TagModel(tag.Text.Substring(0, _numberOfTruncatedChars) + "...", tag.BackgroundColor, tag.TextColor));
                    break;
                }

                var text = tag.Text.Length > _numberOfTruncatedChars
                    ? tag.Text.Substring(0, _numberOfTruncatedChars)
                    : tag.Text;
                result.Add(new TagModel(text, tag.BackgroundColor, tag.TextColor));
            }
            
            return result;
        }
    }
}
