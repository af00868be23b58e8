using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using SkiaSharp;
using SyvaTro.Api.Range.Abstractions.Models.Simulator;
using SyvaTro.DrivingRangeApp.Extensions.Collections;
using SyvaTro.DrivingRangeApp.Host;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Services.Interfaces;
using SyvaTro.DrivingRangeApp.Skia.Renderers;
using SyvaTro.DrivingRangeApp.ViewModels.Home;
using SyvaTro.DrivingRangeApp.ViewModels.Membership;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding;
using SyvaTro.DrivingRangeApp.ViewModels.Onboarding.BaySelection;
using SyvaTro.DrivingRangeApp.ViewModels.Practice;
using SyvaTro.Graphics3D.Skia;
using SyvaTro.SkiaCore.Interaction;
using SyvaTro.SkiaCore.Skia3dRenderings;
using Xunit;

namespace SyvaTro.Tests.App.Jobs
{
    /// <summary>
    /// Playing on the range: connecting to it, the membership gate, picking a bay and practising.
    /// </summary>
    [Collection("App")]
    public class RangeJobTests
    {
        /// <summary>
        /// Starting a practice away from the range connects to its site server, welcomes the
        /// player with the site's name and loads, then asks for a bay.
        /// </summary>
        [Fact]
        public async Task StartingAPracticeConnectsToTheRangeAndWelcomesThePlayer()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: GrantMembership);
            await Golfer.SignInAsync(app);
            var home = await HomeAsync(app);
            string RangeTile() => home.HomeItems.OfType<HomeViewModel.ImageTileItemViewModel>().First().BackgroundImagePath;
            Assert.Equal("image_home_card_practice_unconnected", RangeTile());

            var screens = Record(app);
            await app.Send("StartPracticeCommand");
            await app.WaitFor<BaySelectionViewModel>();

            Assert.Equal(new[] { nameof(ConnectViewModel), nameof(WelcomeViewModel), nameof(LoadingViewModel), nameof(BaySelectionViewModel) },
                screens.Select(s => s.GetType().Name).Distinct());
            Assert.Equal("LOOPBACK DRIVING RANGE", screens.OfType<WelcomeViewModel>().First().SiteName);
            var site = app.Resolve<ISiteService>();
            Assert.True(site.IsConnected && site.IsInitialized);
            Assert.Equal(site.CourseService.CourseSplashScreenPath, RangeTile());
        }

        /// <summary>
        /// Picking a bay from the list starts the practice on it: the bay is highlighted, the
        /// session holds it and it is kept for the next start, and the practice screen opens.
        /// </summary>
        [Fact]
        public async Task PickingABayStartsThePracticeOnIt()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: GrantMembership);
            var bays = await BaySelectionAsync(app);
            Assert.Equal(new[] { "Bay 1", "Bay 2", "Bay 3", "Bay 4" }, bays.BayItems.Select(b => b.Name));

            await app.Send("SelectedBayItemChangedCommand 1");
            await app.WaitFor<PracticeViewModel>();
            Assert.Equal(new[] { false, true, false, false }, bays.BayItems.Select(b => b.Selected));
            var session = app.Resolve<ISessionService>();
            Assert.Equal(("bay-2", "urn:syvatro:dr:practice:1"), (session.Bay.Id, session.CurrentActivity.Type));
            Assert.Equal("bay-2", app.Resolve<INavigationFlowService>().LastSelectedBay.Bay.Id);
        }

        /// <summary>
        /// A list sorted by a comparer keeps the order its Descending flag names as items come in.
        /// </summary>
        [Theory]
        [InlineData(false, new[] { 1, 2, 3 })]
        [InlineData(true, new[] { 3, 2, 1 })]
        public void ASortedListKeepsTheOrderItsFlagNames(bool descending, int[] order)
        {
            var list = new SortableObservableCollection<int> { Comparer = Comparer<int>.Default, Descending = descending };
            foreach (var item in new[] { 2, 3, 1 })
            {
                list.Add(item);
            }

            Assert.Equal(order, list);
        }

        /// <summary>
        /// Before the session has a bay, the practice screen has no bay name to show.
        /// </summary>
        [Fact]
        public async Task BeforeTheSessionHasABayThePracticeShowsNoBayName()
        {
            await using var app = await AppTestHost.StartAsync(server: false);
            var practice = Mvx.IoCProvider.IoCConstruct<PracticeViewModel>();
            practice.UpdateBay(app.Resolve<ISessionService>().Bay);
            Assert.Null(practice.SelectedBayName);
        }

        /// <summary>
        /// On a Dynamic site, a ball hit on the grass shows its spot on the hit-area map; tapping
        /// the spot and confirming claims it as a dynamic bay, the practice starts on it and the
        /// next ball from there lands in the table.
        /// </summary>
        [Fact]
        public async Task ClaimingASpotOnTheGrassStartsThePracticeOnThatDynamicBay()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: seed =>
            {
                GrantMembership(seed);
                seed["site"]["bayType"] = "Dynamic";
            });
            await Golfer.SignInAsync(app);
            await HomeAsync(app);
            await app.Send("StartPracticeCommand");
            var location = await app.WaitFor<DynamicBayLocationViewModel>();
            var site = app.Resolve<ISiteService>();
            var spot = new[] { 0.5, 0, 3 };
            Task Grass() => site.SimulateShot(new SimulateShotRequest { DynamicBay = true, DynamicBayLocation = spot, Carry = 100, NotRandom = true, SpeedFactor = 20, SkipLiveMeasurements = true });
            // The screen listens for launches once it has appeared; balls hit before then go unseen.
            for (var i = 0; i < 20 && !location.CanClearShots; i++)
            {
                await Grass();
                await Task.Delay(500);
            }

            // A tap on the map as the render view gives it: a frame is drawn, then the spot's pixel
            // is touched.
            var renderer = location.RenderViewModel.Renderer;
            using var frame = renderer.GetCurrentCanvasAsBitmap(new SKRect(0, 0, 1920, 1080));
            new SkiaRenderer(new SKCanvas(frame), renderer.Camera).GetPixelPosition(new Vector3(0.5f, 0, 3), out var pixel);
            renderer.ChildRenderings.OfType<BayLocationRendering>().Single().OnTouch(Guid.NewGuid(), pixel.X, pixel.Y, TouchActionType.Up);
            Assert.True(location.CanIdentify);

            await app.Send("YesCommand");
            var practice = await app.WaitFor<PracticeViewModel>();
            var session = app.Resolve<ISessionService>();
            Assert.Equal(("dynamic-bay-1", true, "urn:syvatro:dr:practice:1"), (session.Bay.Id, session.Bay.IsDynamic, session.CurrentActivity.Type));
            await Grass();
            await AppTestHost.WaitUntil(() => practice.CurrentCollection.Count() == 1);
        }

        /// <summary>
        /// A shot's numbers show in the tiles, each shot adds a row to the table, whose
        /// average row averages them, and deleting the latest shot takes it out again.
        /// </summary>
        [Fact]
        public async Task ShotsFillTheNumbersAndTheTableWithItsAverage()
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: GrantMembership);
            await BaySelectionAsync(app);
            await app.Send("SelectedBayItemChangedCommand 0");
            var practice = await app.WaitFor<PracticeViewModel>();
            var site = app.Resolve<ISiteService>();

            foreach (var carry in new[] { 100, 140 })
            {
                await site.SimulateShot(new SimulateShotRequest { Carry = carry, NotRandom = true, SpeedFactor = 20, SkipLiveMeasurements = true });
                await AppTestHost.WaitUntil(() => practice.CurrentCollection.Count() == (carry == 100 ? 1 : 2));
            }

            double Carry(IDictionary<TMParameter, string> values) =>
                double.Parse(values.Single(v => v.Key.FormatInfo == "CarryActual").Value, CultureInfo.CurrentCulture);
            var rows = practice.CurrentCollection.Select(r => Carry(r.ValueStrings)).ToList();
            var shown = double.Parse(practice.NumbersModel.Tiles.Single(t => t.FormatInfo == "CarryActual").ShownValue, CultureInfo.CurrentCulture);
            Assert.Equal(rows.Max(), shown);
            Assert.InRange(rows.Max() / rows.Min(), 1.35, 1.45);
            Assert.Equal(rows.Average(), Carry(practice.CurrentCollection.AverageItem.ValueStrings), 1);

            // Deleting the latest shot takes it out of the table and its average, and the tiles that showed it reset.
            await app.Send("DeleteLatestShotCommand");
            Assert.Equal(rows.Min(), Carry(practice.CurrentCollection.Single().ValueStrings));
            Assert.Equal(rows.Min(), Carry(practice.CurrentCollection.AverageItem.ValueStrings));
            Assert.Equal("-", practice.NumbersModel.Tiles.Single(t => t.FormatInfo == "CarryActual").ShownValue);
        }

        /// <summary>
        /// The seeded range requires a membership. A guest is asked to sign in first; the
        /// golfer then gets the no-pass screen if they hold no membership, else the bays of the
        /// practice they started.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task AtTheMembershipGateAGuestSignsInAndGetsNoPassOrTheBays(bool member)
        {
            await using var app = await AppTestHost.StartAsync(changeSeed: member ? GrantMembership : null);
            await app.Send("CloseCommand");
            await app.Send("PlayAsGuestCommand");
            await HomeAsync(app);
            await app.Send("StartPracticeCommand");
            var signIn = await app.WaitFor<MandatorySignInViewModel>();
            Assert.True(signIn.IsMembership);

            await app.Send("SignInCommand");
            await app.WaitFor<LoginViewModel>();
            await app.Send("ExecuteOidcCommand");
            await app.Answer(Golfer.Email);
            await app.Answer(Golfer.Password);
            if (member)
            {
                await app.WaitFor<BaySelectionViewModel>();
                return;
            }

            var gate = await app.WaitFor<NoActiveMembershipPassViewModel>();
            Assert.Equal(SyvaTro.DrivingRangeApp.Resources.Strings.Membership_NoMembershipPassMessage.ToUpper(), gate.MainMessage);
            Assert.Null(app.Resolve<ISessionService>().Bay);
        }

        private static void GrantMembership(JsonObject seed) => seed["account"]["membershipExpiresAt"] = DateTimeOffset.UtcNow.AddDays(1).ToString("O");

        /// <summary>
        /// From the main tabs to Home through the quick-login tab's "Play on range".
        /// </summary>
        private static async Task<HomeViewModel> HomeAsync(AppTestHost app)
        {
            await app.Send("FragmentInfo 2");
            await app.Send("PlayOnRangeCommand");
            return await app.WaitFor<HomeViewModel>();
        }

        /// <summary>
        /// The signed-in golfer starts a practice and is asked for a bay.
        /// </summary>
        private static async Task<BaySelectionViewModel> BaySelectionAsync(AppTestHost app)
        {
            await Golfer.SignInAsync(app);
            await HomeAsync(app);
            await app.Send("StartPracticeCommand");
            return await app.WaitFor<BaySelectionViewModel>();
        }

        /// <summary>
        /// Every screen shown from now on, in order.
        /// </summary>
        private static List<IMvxViewModel> Record(AppTestHost app)
        {
            var screens = new List<IMvxViewModel>();
            var presenter = (ConsolePresenter)app.Resolve<IMvxViewPresenter>();
            presenter.Changed += (sender, e) =>
            {
                lock (screens)
                {
                    if (presenter.Current != null && !screens.Contains(presenter.Current))
                    {
                        screens.Add(presenter.Current);
                    }
                }
            };
            return screens;
        }
    }
}
