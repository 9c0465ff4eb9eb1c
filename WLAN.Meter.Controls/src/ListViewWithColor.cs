using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Specialized;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// Custom ListView able to change ListViewItem color by even or odd.
    /// </summary>
    public class ListViewWithColor : ListView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewWithColor"/> class.
        /// </summary>
        public ListViewWithColor()
            : base()
        {
            // Single selection keeps only one highlighted row on top of the stripe colours.
            this.SelectionMode = SelectionMode.Single;

            this.HorizontalContentAlignment = HorizontalAlignment.Center;
        }

        #region Properties

        /// <summary>
        /// The stripe brushes come from the theme. Their setters are internal, and changing one
        /// does not repaint existing rows until ReOrderTheColors runs.
        /// </summary>
        private Brush m_oddBrush = WLANTesterTheme.ListViewBrushLighter();

        /// <summary>
        /// Gets or sets the odd brush.
        /// </summary>
        /// <value>The odd brush.</value>
        public Brush OddBrush
        {
            get { return m_oddBrush; }
            internal set { m_oddBrush = value; }
        }

        private Brush m_evenBrush = WLANTesterTheme.ListViewBrushDarker();

        /// <summary>
        /// Gets or sets the even brush.
        /// </summary>
        /// <value>The even brush.</value>
        public Brush EvenBrush
        {
            get { return m_evenBrush; }
            internal set { m_evenBrush = value; }
        }

        /// <summary>
        /// Turning EnableColor off stops further colouring but leaves backgrounds already applied
        /// on existing rows.
        /// </summary>
        private bool m_enableColor = true;

        /// <summary>
        /// Gets or sets a value indicating whether [enable color].
        /// </summary>
        /// <value><c>true</c> if [enable color]; otherwise, <c>false</c>.</value>
        public bool EnableColor
        {
            get { return m_enableColor; }
            set { m_enableColor = value; }
        }

        #endregion

        #region Virtual Method

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.ItemsControl.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        /// <param name="element">Returns <see cref="T:System.Windows.DependencyObject"/>. The element that is used to display the given item.</param>
        /// <param name="item">The item to display.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Striping and centring only apply when the view is a GridView.
            if (this.View is GridView)
            {
                // A container can be prepared again for a different item, so the colour is taken
                // from the index each time rather than cached.
                int index = this.ItemContainerGenerator.IndexFromContainer(element);

                ListViewItem listViewItem = element as ListViewItem;

                listViewItem.HorizontalContentAlignment = HorizontalAlignment.Center;

                if (m_enableColor)
                {
                    // Indices are zero based, so the first row gets EvenBrush.
                    if (index % 2 == 0)
                    {
                        listViewItem.Background = m_evenBrush;
                    }
                    else
                    {
                        listViewItem.Background = m_oddBrush;
                    }
                }
            }
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Controls.ItemsControl.ItemsChanged"/> event.
        /// </summary>
        /// <param name="e">Information about the change that occurred in the collection.</param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);

            // An insert or removal shifts the index of every later row, so all generated rows are
            // recoloured.
            ReOrderTheColors();
        }

        /// <summary>
        /// Reapplies the even and odd colors to all generated items.
        /// </summary>
        public void ReOrderTheColors()
        {
            if (this.View is GridView)
            {
                int count = this.Items.Count;
                for (int i = 0; i < count; i++)
                {
                    // ContainerFromIndex returns null for items with no generated container. Those
                    // rows are coloured when PrepareContainerForItemOverride creates their
                    // container.
                    ListViewItem item = this.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;

                    if (item != null && m_enableColor)
                    {
                        if (i % 2 == 0)
                        {
                            item.Background = m_evenBrush;
                        }
                        else
                        {
                            item.Background = m_oddBrush;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
