/*
 * One decimal step of the handicap picker, pairing a display text such as ".3" with its digit
 * value 3.
 */
namespace SyvaTro.AppCore.Models.Pickers
{
    public class PlayerHandicapSubModel
    {
        public string Text { get; set; }

        public double Value { get; set; }
    }
}
