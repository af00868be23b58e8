/*
 * Groups shot info panels into one stack anchored at the centre of an origin rectangle, and shifts
 * each panel by a fixed step in the direction set by the rotation. Each Add marks every panel but
 * the last as stacked and gives only the first panel a sub-label. That sub-label text is taken
 * from the first panel in the stack that has one.
 */
using System.Linq;
using SkiaSharp;
using SyvaTro.AppCore.Golf.Renderings.CourseReports;

namespace SyvaTro.AppCore.Golf.CourseReports
{
    public class ShotInfoPanelStack : ShotInfoPanelCollection
    {

       public string StackId { get; set; }

        public ShotInfoPanelStack(float deviceScale, int rotationInDegrees, float scale, SKSize imageSize, string stackId)
            : base(deviceScale, rotationInDegrees, scale, imageSize)
        {
            StackId = stackId;
        }

        public override void Add(ShotInfoPanel panel)
        {
            base.Add(panel);

            if (!Panels.Any())
            {
                return;
            }

            foreach (var panelItem in Panels)
            {
                panelItem.IsStacked = true;
                panelItem.HasSubLabel = false;
            }

            // This runs after the flags are reset but before the first panel's text is replaced,
            // so text from a later panel can move up to the first; it is null if no panel has any.
            var subLabelText = Panels.FirstOrDefault(x => !string.IsNullOrEmpty(x.SubLabelText))?.SubLabelText;

            Panels.Last().IsStacked = false;
            Panels.First().HasSubLabel = true;
            Panels.First().SubLabelText = subLabelText;
        }

        protected override SKPoint GetOffset(ShotInfoPanel panel)
        {
            var distance = ShotInfoPanel.StackedOffset*DeviceScale;

            // The step is the stacked offset scaled to device pixels, then divided by the view
            // scale; for example, offset 10, device scale 2 and scale 4 give 5.
            distance /= Scale;

            // Only 0, 90, 180 and 270 have an arm, so any other rotation makes the switch
            // expression throw SwitchExpressionException.
            return RotationInDegrees switch
            {
                0 => new SKPoint(distance, 0),
                90 => new SKPoint(0, -distance),
                180 => new SKPoint(-distance, 00),
                270 => new SKPoint(0, distance),
            };
        }

        public override bool IsLeftAligned(SKRect originRect)
        {
            return false;
        }

        protected override SKPoint GetInitialPos(SKRect originRect, bool isLeft)
        {
            return new SKPoint(originRect.MidX, originRect.MidY);
        }
    }
}
