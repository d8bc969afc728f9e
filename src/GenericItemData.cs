/*
 * Holds one list entry: its text, an optional icon, a typed code and a sort number. ToString
 * returns the text, so controls that show items by ToString display it. The static helpers search
 * an array linearly for the first item whose Code equals a given code.
 */
using System;
using System.Windows.Media;

namespace Dravenex.Windows
{
	public sealed class GenericItemData<T>
	{
		public GenericItemData()
		{ }
		public GenericItemData(string itemText)
		{
			this.Text = itemText;
		}
		public GenericItemData(string itemText, T itemCode)
		{
			this.Text = itemText;
			this.Code = itemCode;
		}
		public GenericItemData(string itemText, T itemCode, int itemSort)
		{
			this.Text = itemText;
			this.Code = itemCode;
			this.Sort = itemSort;
		}
		public GenericItemData(string itemText, ImageSource itemIcon)
		{
			this.Text = itemText;
			this.Icon = itemIcon;
		}
		public GenericItemData(string itemText, T itemCode, ImageSource itemIcon)
		{
			this.Text = itemText;
			this.Code = itemCode;
			this.Icon = itemIcon;
		}
		public GenericItemData(string itemText, T itemCode, ImageSource itemIcon, int itemSort)
		{
			this.Text = itemText;
			this.Code = itemCode;
			this.Icon = itemIcon;
			this.Sort = itemSort;
		}

		public string Text { get; set; }
		public ImageSource Icon { get; set; }
		public T Code { get; set; }
		public int Sort { get; set; }

		public string CodeString
		{
			// Throws when Code is a null reference.
			get { return Code.ToString(); }
		}

		public override string ToString()
		{
			return this.Text;
		}

		/// <summary>
		/// Returns the index of the first item whose Code.Equals(code) is true, or -1 when no item
		/// matches or the array is empty. An item with a null Code throws before the match is
		/// tested.
		/// </summary>
		public static int FindItemByCode(GenericItemData<T>[] items, T code)
		{
			int nItem = -1;
			for (int n = 0; n < items.Length; n++)
			{
				if (items[n].Code.Equals(code))
				{
					nItem = n;
					break;
				}
			}
			return nItem;
		}

		/// <summary>
		/// Returns the matched item, or null when FindItemByCode gives -1.
		/// </summary>
		public static GenericItemData<T> GetItemByCode(GenericItemData<T>[] items, T code)
		{
			int nItem = FindItemByCode(items, code);
			if (nItem < 0)
				return null;
			return items[nItem];
		}
	}

}
