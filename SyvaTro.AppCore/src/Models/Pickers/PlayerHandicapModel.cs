/*
 * Builds the handicap picker rows: one whole-number model per value from -6 to 40, each with
 * decimal sub-models. Values at or below zero are shown with a plus sign, and zero appears twice,
 * first as "+0" and then as "0".
 */
using System.Collections.Generic;
using System.Linq;

namespace SyvaTro.AppCore.Models.Pickers
{
    public class PlayerHandicapModel
    {
        public string Text { get; set; }

        public double Value { get; set; }

        public bool IsNegative { get; set; }

        public List<PlayerHandicapSubModel> SubModels { get; set; }

        public static List<PlayerHandicapModel> Get()
        {
            // This ".0" instance is shared by every list built below.
            PlayerHandicapSubModel zero = new PlayerHandicapSubModel { Text = ".0", Value = 0 };

            List<PlayerHandicapSubModel> subModels = new List<PlayerHandicapSubModel> {zero};

            List<PlayerHandicapSubModel> positiveSubModels = new List<PlayerHandicapSubModel>();
            for (int i = 1; i <= 9; i++)
            {
                positiveSubModels.Add(new PlayerHandicapSubModel { Text = $".{i}", Value = i });
            }
            
            subModels.AddRange(positiveSubModels);

            var models = new List<PlayerHandicapModel>();
            
            // The loop gives 47 values, plus the extra zero row, for 48 models. For example, i =
            // -6 gives Text "+6", Value -6 and IsNegative true.
            for (int i = -6; i <= 40; i++)
            {
                // The "+0" row gets positiveSubModels (".1" to ".9", without ".0"), while the
                // plain "0" row and the others share the full ".0" to ".9" list instance.
                models.Add(new PlayerHandicapModel { Text = i <= 0 ? $"+{System.Math.Abs(i)}" : $"{i}", Value = i, IsNegative = i <= 0, SubModels = i == 0 ? positiveSubModels : subModels});
                if(i == 0)
                    models.Add(new PlayerHandicapModel { Text = $"{i}", Value = i, IsNegative = false, SubModels = subModels});
            }

            // The first row ("+6") and the last row ("40") offer only ".0", so the picker ends at
            // +6.0 and 40.0.
            var firstModel = models.FirstOrDefault();
            if(firstModel != null)
                firstModel.SubModels = new List<PlayerHandicapSubModel>{zero};

            var lastModel = models.LastOrDefault();
            if(lastModel != null)
                lastModel.SubModels = new List<PlayerHandicapSubModel>{zero};

            return models;
        }
    }
}
