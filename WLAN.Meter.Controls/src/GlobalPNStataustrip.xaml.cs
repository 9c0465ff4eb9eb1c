/*
 * Shows a row of PNItemState controls in contentPanel and keeps a total-time label in step with
 * them. Add, insert and remove each take a merge flag. With it, an item whose PNItem equals a
 * neighbour's is folded in by adding its RepeatCount instead of being placed as a control.
 * Removing an item that sits between two equal neighbours folds the next one into the previous.
 * Every control actually placed in the panel gets its ItemWidthChangedEvent subscribed, and
 * placements, removals and width changes recompute the total. The internal ...Control... methods
 * pass merge as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WLAN.Meter.Common;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Interaction logic for GlobalPNStataustrip.xaml
    /// </summary>
    public partial class GlobalPNStatauStrip : VSGBaseControl
    {
        public GlobalPNStatauStrip()
        {
            InitializeComponent();

            // Passes the XAML header element to the base class field m_header.
            m_header = this.header;
        }

        public int AddPNItem(PNItemState item, bool merge)
        {
            // Index of the last child, or -1 on an empty panel, which skips the merge test and
            // appends. Example: for panel [A, B], adding B2 equal to B with merge adds B2's
            // RepeatCount to B and returns 1, and B2 never enters the panel.
            int newIndex = contentPanel.Children.Count - 1;
            if (merge && newIndex >= 0
                && ((PNItemState)contentPanel.Children[newIndex]).PNItem.Equals(item.PNItem))
            {
                ((PNItemState)contentPanel.Children[newIndex]).PNItem.RepeatCount += item.PNItem.RepeatCount;
            }
            else
            {
                // Children.Add returns the new element's index, which becomes the return value.
                newIndex = contentPanel.Children.Add(item);
                AddItemWidth(item);
            }

            return newIndex;
        }

        public void RemoveItem(PNItemState item, bool merge)
        {
            if (merge)
            {
                int index = contentPanel.Children.IndexOf(item);
                // Folding needs a neighbour on both sides, so the first and last items never
                // merge. Example: for [A, B, A2] with A equal to A2, removing B adds A2's
                // RepeatCount to A and drops A2, leaving [A].
                if (index > 0 && index + 1 < contentPanel.Children.Count)
                {
                    PNItemInformation pnItem = ((PNItemState)contentPanel.Children[index - 1]).PNItem;
                    PNItemState nextItem = ((PNItemState)contentPanel.Children[index + 1]);
                    PNItemInformation nextPNItem = nextItem.PNItem;
                    if (pnItem.Equals(nextPNItem))
                    {
                        pnItem.RepeatCount += nextPNItem.RepeatCount;
                        contentPanel.Children.Remove(nextItem);
                    }
                }
            }

            // RemoveItemWidth unsubscribes again; removing a handler that is not attached does
            // nothing.
            item.ItemWidthChangedEvent -= item_ItemWidthChangedEvent;
            contentPanel.Children.Remove(item);
            // Runs after the removal so the recomputed total no longer counts this item.
            RemoveItemWidth(item);
        }

        public void RemoveItemAt(int index, bool merge)
        {
            if (merge && index > 0 && index + 1 < contentPanel.Children.Count)
            {
                PNItemInformation pnItem = ((PNItemState)contentPanel.Children[index - 1]).PNItem;
                PNItemState nextItem = ((PNItemState)contentPanel.Children[index + 1]);
                PNItemInformation nextPNItem = nextItem.PNItem;
                if (pnItem.Equals(nextPNItem))
                {
                    pnItem.RepeatCount += nextPNItem.RepeatCount;
                    // The neighbour at index + 1 is removed first, so index still points at the
                    // item removed below.
                    contentPanel.Children.RemoveAt(index + 1);
                }
            }

            PNItemState removeItem = (PNItemState)contentPanel.Children[index];
            removeItem.ItemWidthChangedEvent -= item_ItemWidthChangedEvent;
            contentPanel.Children.RemoveAt(index);
            RemoveItemWidth(removeItem);
        }

        public void InsertItem(int index, PNItemState item, bool merge)
        {
            int count = contentPanel.Children.Count;

            if (merge)
            {
                // At the front only the current first item is compared, and at the end only the
                // last; in between, both neighbours are compared.
                if (index == 0)
                {
                    PNItemState nextItem = (PNItemState)contentPanel.Children[index];
                    PNItemInformation nextPNItem = nextItem.PNItem;
                    if (nextPNItem.Equals(item.PNItem))
                    {
                        nextPNItem.RepeatCount += item.PNItem.RepeatCount;
                    }
                    else
                    {
                        contentPanel.Children.Insert(index, item);
                        AddItemWidth(item);
                    }

                }
                else if (index == count)
                {
                    PNItemInformation lastPNItem = ((PNItemState)contentPanel.Children[index - 1]).PNItem;
                    if (lastPNItem.Equals(item.PNItem))
                    {
                        lastPNItem.RepeatCount += item.PNItem.RepeatCount;
                    }
                    else
                    {
                        contentPanel.Children.Insert(index, item);
                        AddItemWidth(item);
                    }

                }
                else
                {
                    PNItemInformation lastPNItem = ((PNItemState)contentPanel.Children[index - 1]).PNItem;
                    PNItemState nextItem = (PNItemState)contentPanel.Children[index];
                    PNItemInformation nextPNItem = nextItem.PNItem;
                    // The previous neighbour is tested first, so when both neighbours equal the
                    // new item the previous one takes its RepeatCount. Example: for [A, C],
                    // inserting A2 at 1 where A2 equals A adds to A's count and inserts nothing.
                    if (lastPNItem.Equals(item.PNItem))
                    {
                        lastPNItem.RepeatCount += item.PNItem.RepeatCount;
                    }
                    else if (nextPNItem.Equals(item.PNItem))
                    {
                        nextPNItem.RepeatCount += item.PNItem.RepeatCount;
                    }
                    else
                    {
                        contentPanel.Children.Insert(index, item);
                        AddItemWidth(item);
                    }

                }
            }
            else
            {
                contentPanel.Children.Insert(index, item);
                AddItemWidth(item);
            }
        }

        private void AddItemWidth(PNItemState item)
        {
            item.ItemWidthChangedEvent += item_ItemWidthChangedEvent;
            ReCaculatTotalTime();
        }

        private void RemoveItemWidth(PNItemState item)
        {
            item.ItemWidthChangedEvent -= item_ItemWidthChangedEvent;
            ReCaculatTotalTime();
        }

        private void item_ItemWidthChangedEvent(PNItemState sender, double deltaWidth, string propertyName)
        {
            ReCaculatTotalTime();
        }

        private void ReCaculatTotalTime()
        {
            double totalTimeMs = 0;
            // OfType skips children that are not PNItemState, and disabled items add nothing.
            foreach (PNItemState item in contentPanel.Children.OfType<PNItemState>())
            {
                if (item.PNItem.Enable)
                {
                    totalTimeMs += item.TotalTime;
                }
            }

            // The "n" format gives group separators and two decimals in the current culture, so
            // enabled items of 1.5 and 2 ms give "3.50".
            totalTime.Text = string.Format(WLAN.Meter.LocalResource.Resource1.PNTotalTimeFormatText, totalTimeMs.ToString("n"));
        }

        internal void RemoveControlByPNItem(PNItemInformation pnItem)
        {
            PNItemState itemToRemove = null;
            // Only the first control whose PNItem equals pnItem is removed, without merging;
            // nothing happens when none matches.
            foreach (PNItemState item in contentPanel.Children.OfType<PNItemState>())
            {
                if (item.PNItem.Equals(pnItem))
                {
                    itemToRemove = item;
                    break;
                }
            }
            if (itemToRemove != null)
            {
                RemoveItem(itemToRemove, false);
            }
        }

        internal void RemoveControlByIndex(int index)
        {
            RemoveItemAt(index, false);
        }
        internal void AddControlByPNItem(PNItemInformation pnItem)
        {
            AddPNItem(new PNItemState(pnItem), false);
        }
        internal void InsertControlByPNItem(int index, PNItemInformation pnItem)
        {
            InsertItem(index, new PNItemState(pnItem), false);
        }

        protected override void OnLoaded(object sender, RoutedEventArgs e)
        {
            // m_loaded makes the base load handling run once, even though WPF can raise Loaded
            // again when the strip re-enters the visual tree.
            if (!m_loaded)
            {
                base.OnLoaded(sender, e);
                m_loaded = true;
            }
        }
    }
}
