/*
 * Dialog fragment that shows the players' color palette as a grid of swatches, one per entry in
 * Colors.GamesPlayersColors. Each swatch stores its color's ARGB value in its Tag; a tap reads it
 * back and passes the color to ChangeColorCommand. OnDestroyView unhooks the click handler from
 * each swatch and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using SyvaTro.DrivingRangeApp.Constants;
using SyvaTro.DrivingRangeApp.Droid.Shared.Classes.UI;
using SyvaTro.DrivingRangeApp.Droid.Shared.Helpers;
using SyvaTro.DrivingRangeApp.Droid.Shared.Views.Bases;
using SyvaTro.DrivingRangeApp.Extensions;
using SyvaTro.DrivingRangeApp.Resources;
using SyvaTro.DrivingRangeApp.ViewModels.Games.Menu;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Views.Activity.Menu
{
  [MvxDialogFragmentPresentation]
  public class GamesColorMenuView : BaseDialogFragment<GamesColorMenuViewModel>
  {
    private GridLayout _glColorPalette;
    private TextView _tvColorPaletteTitle;
    private View _view;
    /// <summary>
    /// Palette order sets the order of the swatches in the grid.
    /// </summary>
    private readonly IList<Color> _colors = Colors.GamesPlayersColors;

    public GamesColorMenuView()
    {
    }

    /// <summary>
    /// JNI constructor that lets the runtime create a managed wrapper for an existing Java
    /// instance.
    /// </summary>
    protected GamesColorMenuView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
    {
    }

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      var view = this.BindingInflate(Resource.Layout.GamesColorMenu, container, false);
      InitializeBindings();
      InitializeUI(view);

      return view;
    }

    private void InitializeBindings()
    {
      var set = this.CreateBindingSet<GamesColorMenuView, GamesColorMenuViewModel>();
      set.Apply();
    }

    public override void OnDestroyView()
    {
      if (_glColorPalette != null)
      {
        // Dispose all children of GridLayout container
        for (var i = _glColorPalette.ChildCount; i >= 0; i--)
        {
          // The loop starts at ChildCount, one past the last index; GetChildAt gives null there,
          // which the null check skips, then it walks down to index 0.
          var colorItemView = _glColorPalette.GetChildAt(i);
          if (colorItemView != null)
          {
            colorItemView.Click -= VColorPaletteItem_Click;
            colorItemView.Dispose();
          }
        }
      }
      base.OnDestroyView();
    }

    private void InitializeUI(View view)
    {
      // Kept so each swatch is inflated with this root as its parent for layout parameters,
      // without being attached to it.
      _view = view; // for reference in loop below
      var font = TypefaceHelper.Regular(Activity.Assets);
      _tvColorPaletteTitle = view.FindViewById<TextView>(Resource.Id.tvColorPaletteTitle);
      _tvColorPaletteTitle.Typeface = font;
      _tvColorPaletteTitle.Text = Strings.GameLobbyChangeColorText;

      _glColorPalette = view.FindViewById<GridLayout>(Resource.Id.glColorPalette);
      // Clears any children from the inflated layout, so the grid holds only the generated
      // swatches.
      _glColorPalette.RemoveAllViews();

      foreach (var color in _colors)
      {
        _glColorPalette.AddView(CreateColorElement(color));
      }
    }

    private View CreateColorElement(Color color)
    {
      var view = Activity.LayoutInflater.Inflate(Resource.Layout.ColorPaletteItem, _view as ViewGroup, false);
      view.FindViewById<Droid.Shared.Extensions.Views.RoundedCornersView>(Resource.Id.rcvColorPaletteItem).BackgroundColor = color.SystemColorToAndroidColor();
      // The ARGB int is the only link from a swatch back to its color: opaque red, for instance,
      // stores -65536, and the click handler rebuilds red from it with FromArgb.
      view.Tag = color.ToArgb();

      // Removing before adding keeps at most one subscription on the view.
      view.Click -= VColorPaletteItem_Click;
      view.Click += VColorPaletteItem_Click;

      return view;
    }

    private void VColorPaletteItem_Click(object sender, EventArgs e)
    {
      // The sender is the swatch root view whose Tag was set in CreateColorElement.
      ViewModel.ChangeColorCommand.Execute(Color.FromArgb((int)((View)sender).Tag));
    }
  }
}
