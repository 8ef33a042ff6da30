/*
 * Android RecyclerView adapter that colours each item row: the selected-row colour first, then the
 * even- or odd-row colour, otherwise transparent. It stores the selected item as an adapter
 * position, shifted by one when a header occupies position 0. It also keeps a weak reference to
 * the attached RecyclerView, so that when the selection changes only the previously and newly
 * selected rows that are on screen are repainted.
 */
using System;
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Handlers.Items;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using ItemsViewAdapter = Microsoft.Maui.Controls.Handlers.Items.StructuredItemsViewAdapter<UXDivers.Mirimex.StripedCollectionView, Microsoft.Maui.Controls.Handlers.Items.IItemsViewSource>;

namespace UXDivers.Mirimex
{
	class StripedCollectionViewAdapter : ItemsViewAdapter
	{
		/// <summary>
		/// Held weakly so the adapter does not keep the RecyclerView alive. It stays empty until
		/// OnAttachedToRecyclerView sets it.
		/// </summary>
		readonly WeakReference<RecyclerView> _recyclerView = new WeakReference<RecyclerView>(null);

		int _selectedItemPosition = -1;

		public StripedCollectionViewAdapter(
			StripedCollectionView itemsView,
			Func<Microsoft.Maui.Controls.View, Android.Content.Context, ItemContentView> createView = null)
			: base(itemsView, createView)
		{
			SelectedItemViewHolderPosition = itemsView.SelectedItemPosition;
		}

		/// <summary>
		/// Updatable adapter position of the selected item.
		/// </summary>
		protected int SelectedItemViewHolderPosition
		{
			get => _selectedItemPosition;
			set
			{
				if (value < 0)
				{
					_selectedItemPosition = -1;
					return;
				}

				// The header takes adapter position 0, so data index 2 maps to adapter position 3.
				if (ItemsView.Header != null)
				{
					_selectedItemPosition = value + 1;
				}
				else
				{
					_selectedItemPosition = value;
				}
			}
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			base.OnBindViewHolder(holder, position);

			// The header row is excluded from striping.
			if (ItemsView.Header != null && position == 0)
				return;

			UpdateViewHolderBackground(holder, position);
		}

		public void UpdateSelectedItemPosition()
		{
			// The old position is captured before the setter overwrites it, so the previously
			// selected row can be repainted back to its stripe colour.
			int oldSelectedItemPosition = SelectedItemViewHolderPosition;
			SelectedItemViewHolderPosition = ItemsView.SelectedItemPosition;
			UpdateSelectionAtPosition(oldSelectedItemPosition);
			UpdateSelectionAtPosition(SelectedItemViewHolderPosition);
		}

		void UpdateSelectionAtPosition(int position)
		{
			if (position < 0)
				return;

			if (!_recyclerView.TryGetTarget(out RecyclerView recyclerView))
				return;

			// Rows that are off screen have no view holder, so this returns null for them. They
			// are coloured later, when OnBindViewHolder binds them.
			var viewHolder = recyclerView.FindViewHolderForAdapterPosition(position);

			if (viewHolder is null)
				return;

			UpdateViewHolderBackground(viewHolder, position);

		}

		public void UpdateViewHolderBackground(RecyclerView.ViewHolder holder, int position)
		{
			if (ItemsView.Header != null && position == 0)
				return;

			// Rows are numbered from 1. Without a header, position 0 becomes 1, which is odd. With
			// a header, the first data row is already at position 1. Either way the first data row
			// counts as odd.
			int evenIndex = ItemsView.Header == null ? position + 1 : position;

			bool isEven = evenIndex % 2 == 0;

			// A selected row with no SelectedItemBackgroundColor falls through to its stripe
			// colour.
			if (position == _selectedItemPosition)
			{
				if (ItemsView.SelectedItemBackgroundColor is Color selectedColor)
				{
					holder.ItemView.SetBackgroundColor(selectedColor.ToPlatform());
					return;
				}
			}

			if (isEven)
			{
				if (ItemsView.EvenRowsBackgroundColor is Color evenColor)
				{
					holder.ItemView.SetBackgroundColor(evenColor.ToPlatform());
					return;
				}
			}

			if (!isEven)
			{
				if (ItemsView.OddRowsBackgroundColor is Color oddColor)
				{
					holder.ItemView.SetBackgroundColor(oddColor.ToPlatform());
					return;
				}				
			}

			// Recycled item views keep their previous background, so the colour is explicitly
			// reset when no colour applies.
			holder.ItemView.SetBackgroundColor(Android.Graphics.Color.Transparent);
		}
	
		public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
		{
			base.OnAttachedToRecyclerView(recyclerView);
			_recyclerView.SetTarget(recyclerView);
		}
	}
}
