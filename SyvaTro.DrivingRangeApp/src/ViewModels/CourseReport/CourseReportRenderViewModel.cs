/*
 * Draws a hole report as layered 2D Skia renderings: a hole image loaded from a URL at the bottom,
 * shot trajectories above it and score labels on top. HoleRenderingInformation carries one hole's
 * data into ChangeHole. ChangeHole loads the image, passes the shots and pin to the trajectory
 * layer, passes the labels and image size to the label layer, and then invalidates the renderer
 * cache. Whenever the image reports new dimensions, the canvas and view are resized to match it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SkiaSharp;
using SyvaTro.AppCore.Golf.Renderings;
using SyvaTro.AppCore.Golf.Renderings.CourseReports;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.Models.Scenes;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.SkiaCore.Skia3dRenderings;
using SyvaTro.SkiaCore.SkiaViewBasesShared;

namespace SyvaTro.DrivingRangeApp.ViewModels.CourseReport;

public readonly struct HoleRenderingInformation
{
    public int HoleNumber { get; }

    public float HoleLength { get; }

    public string HoleImageUri { get; }

    public IOrderedEnumerable<Shot> Shots { get; }

    public IOrderedEnumerable<ShotLabel> Labels { get; }

    public SKPoint PinPosition { get; }

    public HoleRenderingInformation(int holeNumber, float holeLength, string holeImageUri, IOrderedEnumerable<Shot> shots, IOrderedEnumerable<ShotLabel> labels, SKPoint pinPosition)
    {
        HoleNumber = holeNumber;
        HoleLength = holeLength;
        HoleImageUri = holeImageUri;
        Shots = shots;
        Labels = labels;
        PinPosition = pinPosition;
    }

    /// <summary>
    /// Counting the shots and labels enumerates each ordered sequence a second time, on top of the
    /// enumeration used to log them.
    /// </summary>
    public void LogHoleInformation(ILogger logger)
    {
        logger.LogDebug(
            "Hole {HoleNumber}\n\tLength: {HoleLength}m\n\tImageURI: {ImageUri}\n\tPinPosition: X: {PinPositionX}, Y: {PinPositionY}\n--- Shots({ShotsCount}): {@Shots}\n--- Labels({LabelsCount}) {@Labels}",
            HoleNumber,
            HoleLength,
            HoleImageUri,
            PinPosition.X,
            PinPosition.Y,
            Shots.Count(),
            Shots,
            Labels.Count(),
            Labels);
    }
}

public class CourseReportRenderViewModel : QuavitoSkia2dRenderViewModel
{
    private readonly OnlineImageRendering _imageRendering;
    private readonly TrajectoryRendering _ballRendering;
    private readonly ScoreInfoRendering _shotInfoRendering;

    public CourseReportRenderViewModel(
        SkiaSceneBaseRenderer renderer,
        IPlatformHelperService platformHelperService,
        ILanguageService languageService,
        IQuavitoImageLoader imageLoader)
        : base(renderer)
    {
        var deviceScale = platformHelperService.GetDeviceScale();

        // ZIndex orders the layers: the image at -1 sits under the trajectories at 10, which sit
        // under the labels at 20.
        _imageRendering = new OnlineImageRendering(imageLoader)
        {
            Animate = true,
            ZIndex = -1
        };
        // Keeps the canvas sized to whatever image is loaded. It must be attached before any
        // ChangeHole call so that the first image also resizes the canvas.
        _imageRendering.DimensionsUpdated += OnDimensionsUpdated;
        AddChildRendering(_imageRendering);

        _ballRendering = new TrajectoryRendering { ZIndex = 10 };
        AddChildRendering(_ballRendering);

        var currentFont = platformHelperService.GetSkiaTypefaceFromAssetFont("Oswald-Medium");
        // When the selected language defines a match character, the system font that covers that
        // character replaces the asset font for both label typefaces.
        var characterMatches = languageService.CurrentSelectedLanguage.MatchCharacter;
        if (characterMatches is not null)
        {
            currentFont = SKFontManager.Default.MatchCharacter(characterMatches.Value);
        }

        _shotInfoRendering = new ScoreInfoRendering(currentFont, currentFont)
        {
            ZIndex = 20,
            DeviceScale = deviceScale
        };
        AddChildRendering(_shotInfoRendering);

        ViewZoom = QuavitoViewZoom.Zoom75;
        ViewAlignment = QuavitoViewAlignment.BottomLeft;
        EnableZooming = true;
        EnableScrolling = true;
        ViewRotation = QuavitoViewRotation.Rotation270;
    }

    /// <summary>
    /// Resizes only when the renderer is a SkiaSceneBaseRenderer. Otherwise the canvas and view
    /// keep their previous size.
    /// </summary>
    private void OnDimensionsUpdated(object sender, EventArgs e)
    {
        if (Renderer is SkiaSceneBaseRenderer sceneBaseRenderer)
        {
            sceneBaseRenderer.CanvasSize = new SKSize(_imageRendering.Width, _imageRendering.Height);
            View = new View { Image = new Image { Width = _imageRendering.Width, Height = _imageRendering.Height } };
        }
    }

    public async Task ChangeHole(HoleRenderingInformation hole)
    {
        // The image is awaited first, so the width and height handed to the label layer below
        // belong to the new hole's image rather than the previous one.
        await _imageRendering.LoadImageFromUrl(hole.HoleImageUri);
        _ballRendering.ChangeShots(hole.Shots, hole.PinPosition);

        var cardSize = new SKSize(_imageRendering.Width, _imageRendering.Height);
        _shotInfoRendering.Update(hole.Labels, cardSize);

        // Drops cached drawing so the next frame shows the new image, shots and labels. This does
        // nothing when no renderer is set.
        Renderer?.InvalidateCache();
    }
}
