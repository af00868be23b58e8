/*
 * Base for list-style settings: the current choice lives only in the options' Selected flags, and
 * assigning SelectedOption rewrites every flag.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyvaTro.DrivingRangeApp.Models.Games.GameSettings
{
    public abstract class GameOptionBase : IGameSetting
    {
        protected GameOptionBase()
        {
            SelectedOption = Options.Find(x => x.Selected);
        }

        protected GameOptionBase(object value)
        {
            // Equals compares boxed values, so an int 3 matches a Value of 3 but a long 3 does
            // not. With no match, nothing stays selected and SelectedOption is null.
            SelectedOption = Options.Find(o => Equals(o.Value, value));
        }

        public abstract string GameSettingId { get; }
        public abstract string Title { get; }
        public abstract bool HasIcons { get; }
        public abstract bool AdjustableByUser { get; set; }
        public abstract List<GameSettingOption> Options { get; set; }

        public GameSettingOption SelectedOption
        {
            get { return Options.FirstOrDefault(o => o.Selected); }
            set
            {
                foreach (var o in Options)
                {
                    // Identity decides: an equal but separate option, or null, clears every flag.
                    o.Selected = ReferenceEquals(o, value);
                }
            }
        }
    }
}
