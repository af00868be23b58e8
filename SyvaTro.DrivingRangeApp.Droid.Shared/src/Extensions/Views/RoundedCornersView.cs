/*
 * LinearLayout whose BackgroundColor setter stores the colour and reapplies the look through
 * SetProperties(Context) on every change. The XML constructors first read the colour from styled
 * attributes, falling back to the app orange, then call SetProperties; the code-only constructor
 * calls SetProperties without reading attributes.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using SyvaTro.DrivingRangeApp.Constants;
using Resource = SyvaTro.DrivingRangeApp.Droid.Shared.Resource;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.views.RoundedCornersView")]
	public partial class RoundedCornersView : LinearLayout
	{
		private Android.Graphics.Color _backgroundColor;
		public Android.Graphics.Color BackgroundColor
		{
			get => _backgroundColor;
			set
			{
				_backgroundColor = value;
				SetProperties(Context);
			}
		}

		protected RoundedCornersView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public RoundedCornersView(Context context) : base(context)
		{
			SetProperties(context);
		}

		public RoundedCornersView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			SetAttributes(context, attrs);
			SetProperties(context);
		}

		public RoundedCornersView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			SetAttributes(context, attrs);
			SetProperties(context);
		}

		public RoundedCornersView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
			SetAttributes(context, attrs);
			SetProperties(context);
		}

		private void SetAttributes(Context context, IAttributeSet attrs)
		{
			var typedArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.RoundedCornersFrame, 0, 0);
			// Assigning through the property already runs SetProperties, so XML-built views apply
			// it twice: here and again in the constructor.
			BackgroundColor = typedArray.GetColor(Resource.Styleable.BigButton_BackgroundColor, (int) Colors.SyvaTroOrange.ToAndroidColor());
			// Android requires the TypedArray to be recycled after reading so it can be reused.
			typedArray.Recycle();
		}
	}
}
