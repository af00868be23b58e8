/*
 * An ImageView that passes loading to the LoadImage extension as soon as ImagePath is assigned,
 * using the Placeholder and CacheType the view holds at that moment. When the view is inflated
 * with XML attributes, its constructors read a placeholder drawable reference and store that
 * resource's name as Placeholder.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using SyvaTro.AppCore.ImageLoading;
using SyvaTro.AppCore.ImageLoading.Glide;

namespace SyvaTro.DrivingRangeApp.Droid.Shared.Extensions.Views
{
	[Register("syvatro.drivingrangeapp.droid.views.GlideImageView")]
	public class GlideImageView : ImageView
	{
		private string _imagePath;
		private string _placeholder;

		public string ImagePath
		{
			get => _imagePath ?? string.Empty;
			// Loading starts in this setter, so Placeholder and CacheType must already hold their
			// final values; changing either later has no effect until ImagePath is assigned again.
			// The raw value is passed on, even when it is null, and the placeholder is given in
			// two argument positions.
			set
			{
				_imagePath = value;
				this.LoadImage(value, Placeholder, Placeholder, null, null, false, CacheType);
			}
		}

		public string Placeholder
		{
			get => _placeholder ?? string.Empty;
			set => _placeholder = value;
		}

		public GlideExtensions.CacheType CacheType { get; set; }

		protected GlideImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public GlideImageView(Context context) : base(context)
		{
		}

		public GlideImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Init(context, attrs);
		}

		public GlideImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
			Init(context, attrs);
		}

		public GlideImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) :
			base(context, attrs, defStyleAttr, defStyleRes)
		{
			Init(context, attrs);
		}

		/// <summary>
		/// Only the constructors that receive an attribute set call this, so a view built from a
		/// Context alone keeps an empty Placeholder.
		/// </summary>
		private void Init(Context context, IAttributeSet attrs)
		{
			// If get custom attributes, ex: placeholder="@drawable/placeholder".
			using (var typedArray = context?.ObtainStyledAttributes(attrs, Resource.Styleable.GlideImageView))
			{
				// -1 is the fallback when the attribute is absent and also when the typed array is
				// null.
				var placeholderResId = typedArray?.GetResourceId(Resource.Styleable.GlideImageView_placeholder, -1) ?? -1;
				if (placeholderResId != -1)
				{
					// Here we just assign the placeholder string, you can get any data type you created.
					Placeholder = context?.Resources?.GetResourceName(placeholderResId) ?? string.Empty;
				}
			}
		}
	}
}
