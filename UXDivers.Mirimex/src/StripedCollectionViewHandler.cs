/*
 * Android handler for StripedCollectionView. It extends the structured items mapper so that
 * SelectedItemPosition changes reach the striped adapter, and it supplies that adapter. Between
 * ConnectHandler and DisconnectHandler it listens for scroll-to-point requests and turns them into
 * RecyclerView scrolls.
 */
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using Android.Views;

namespace UXDivers.Mirimex
{
    class StripedCollectionViewHandler : StructuredItemsViewHandler<StripedCollectionView>
    {
		public static PropertyMapper<StripedCollectionView, StripedCollectionViewHandler> StripedItemsViewMapper = new PropertyMapper<StripedCollectionView, StripedCollectionViewHandler>(StructuredItemsViewHandler<StripedCollectionView>.StructuredItemsViewMapper)
		{
			[StripedCollectionView.SelectedItemPositionProperty.PropertyName] = MapSelectedItemPosition,
		};

		public StripedCollectionViewHandler() : base(StripedItemsViewMapper)
        {
		}

		public static void MapSelectedItemPosition(StripedCollectionViewHandler handler, StripedCollectionView view)
		{
			// Does nothing when the RecyclerView's adapter is not a StripedCollectionViewAdapter,
			// for example when no adapter is attached yet.
			if (handler.PlatformView.GetAdapter() is StripedCollectionViewAdapter adapter)
			{
				adapter.UpdateSelectedItemPosition();
			}
		}

		protected override StructuredItemsViewAdapter<StripedCollectionView, IItemsViewSource> CreateAdapter()
			=> new StripedCollectionViewAdapter(VirtualView);

		protected override void ConnectHandler(RecyclerView platformView)
		{
			VirtualView.ScrollToPointRequested += OnScrollToPointRequested;
			base.ConnectHandler(platformView);
		}

		protected override void DisconnectHandler(RecyclerView platformView)
		{
			// Unsubscribing here mirrors the subscription in ConnectHandler, so the view's event
			// stops calling into a disconnected handler.
			VirtualView.ScrollToPointRequested -= OnScrollToPointRequested;
			base.DisconnectHandler(platformView);
		}

		private void OnScrollToPointRequested(object? sender, StripedCollectionViewScrollToPointRequestedEventArgs e)
			=> ScrollToPoint(e.Point);

		private void ScrollToPoint(Point point)
		{
			if (PlatformView == null)
			{
				return;
			}

			// Scroll requests arrive in device-independent units, while RecyclerView.ScrollBy
			// expects pixels.
			int x = (int)Context.ToPixels(point.X);
			// The cast truncates fractional pixels.
			int y = (int)Context.ToPixels(point.Y);
			// ScrollBy is relative, so the current offset is subtracted to reach the absolute
			// target. For example, with a vertical offset of 300 px and a target of 500 px, it
			// scrolls by 200 px.
			PlatformView.ScrollBy(x - PlatformView.ComputeHorizontalScrollOffset(), y - PlatformView.ComputeVerticalScrollOffset());
		}
	}
}
