/*
 * Overlay item whose title is computed rather than stored: it reads as the Count text, or null
 * while IsOccupied is true, and each setter re-raises Title only when SetProperty reports a
 * changed value.
 */
namespace SyvaTro.DrivingRangeApp.Models.Onboarding;

using SyvaTro.DrivingRangeApp.Skia.Overlays.OverlayViews;

public class CountableOverlayTarget : OverlayViewModel
{
    private bool _isOccupied = false;

    public int Count
    {
        get => _count;
        set
        {
            if (SetProperty(ref _count, value))
            {
                RaisePropertyChanged(() => Title);
            }
        }
    } 

    public bool IsOccupied { get => _isOccupied; set { if (SetProperty(ref _isOccupied, value)) RaisePropertyChanged(() => Title); } }

    public override string Title
    {
        get
        {
            if (IsOccupied)
                return null;

            return Count.ToString();
        }

        set
        {
            base.Title = value;
        }
    }

    /// <summary>
    /// Starting at 1 means a fresh target is titled "1".
    /// </summary>
    private int _count = 1;
}
