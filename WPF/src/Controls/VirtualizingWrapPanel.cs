/*
 * Lays out items from a collection as a centered grid of fixed-size cells on a Canvas, creating a
 * ContentControl only for rows near the visible area. Changes to the source, the template, item
 * sizes, spacing, the vertical offset or the panel's own size all go through
 * StartRefreshVisibleItems, which runs RefreshVisibleItems on the dispatcher thread. Each refresh
 * snapshots the items, recomputes VirtualHeight and MaxVerticalOffset, places or reuses containers
 * kept in _itemsViewDictionary, drops those outside the window and raises VirtualViewChanged.
 * Scrolling is driven by VerticalOffset, set from outside or by the mouse wheel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Utils.MVVM;

namespace WPF.Controls
{
    public class VirtualizingWrapPanel :Canvas
    {
        /// <summary>
        /// Changing the source rewires collection-change notifications and triggers a refresh; a
        /// source that does not implement INotifyCollectionChanged is only laid out again when
        /// something else changes.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ICollection), typeof(VirtualizingWrapPanel), new PropertyMetadata(null, OnItemsSourceChanged));

        public ICollection ItemsSource
        {
            get { return (ICollection)GetValue(ItemsSourceProperty); }
            set { SetCurrentValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Total height of all rows including spacing, written by each refresh; it has no change
        /// callback, so setting it does not trigger layout.
        /// </summary>
        public static readonly DependencyProperty VirtualHeightProperty = DependencyProperty.Register("VirtualHeight", typeof(double), typeof(VirtualizingWrapPanel));

        public double VirtualHeight
        {
            get
            {
                return (double)GetValue(VirtualHeightProperty);
            }
            protected set
            {
                SetCurrentValue(VirtualHeightProperty, value);
            } 
        }


        public static readonly DependencyProperty VerticalOffsetProperty = DependencyProperty.Register("VerticalOffsetProperty", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0, OnVisualChanged));

        /// <summary>
        /// Largest useful VerticalOffset: VirtualHeight minus ActualHeight, never below zero, as
        /// computed by the last refresh that got past the size checks.
        /// </summary>
        public static readonly DependencyProperty MaxVerticalOffsetProperty = DependencyProperty.Register("MaxVerticalOffsetProperty", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0));

        public double MaxVerticalOffset
        {
            get
            {
                return (double)GetValue(MaxVerticalOffsetProperty);
            }
            protected set
            {
                SetCurrentValue(MaxVerticalOffsetProperty, value);
            }
        }

        public double VerticalOffset
        {
            get
            {
                return (double)GetValue(VerticalOffsetProperty);
            }
            set
            {
                SetCurrentValue(VerticalOffsetProperty, value);
            }
        }


        public static readonly DependencyProperty RowSpaceProperty = DependencyProperty.Register("RowSpace", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0, OnVisualChanged));

        public static readonly DependencyProperty ColumnSpaceProperty = DependencyProperty.Register("ColumnSpace", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0, OnVisualChanged));

        public static readonly DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0, OnVisualChanged));

        public static readonly DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(VirtualizingWrapPanel), new PropertyMetadata(0.0, OnVisualChanged));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(VirtualizingWrapPanel), new PropertyMetadata(null, OnItemTemplateChanged));

        public double RowSpace
        {
            get
            {
                return (double)GetValue(RowSpaceProperty);
            }
            set
            {
                SetCurrentValue(RowSpaceProperty, value);
            }
        }

        public double ItemWidth
        {
            get
            {
                return (double)GetValue(ItemWidthProperty);
            }
            set
            {
                SetCurrentValue(ItemWidthProperty, value);
            }
        }

        public double ItemHeight
        {
            get
            {
                return (double)GetValue(ItemHeightProperty);
            }
            set
            {
                SetCurrentValue(ItemHeightProperty, value);
            }
        }

        public double ColumnSpace
        {
            get
            {
                return (double)GetValue(ColumnSpaceProperty);
            }
            set
            {
                SetCurrentValue(ColumnSpaceProperty, value);
            }
        }

        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }
            set
            {
                SetCurrentValue(ItemTemplateProperty, value);
            }
        }

        protected virtual void StartRefreshVisibleItems()
        {
            // Work arriving off the UI thread is queued with BeginInvoke because Children and the
            // containers may only be touched on the dispatcher thread; on that thread the refresh
            // runs at once.
            if (System.Threading.Thread.CurrentThread == Dispatcher.Thread)
            {
                RefreshVisibleItems();
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(RefreshVisibleItems));
            }
        }

        public object ObjectForLock
        {
            get { return _objectForLock; }
        }
        protected virtual void RefreshVisibleItems()
        {
            try
            {
                // With no source or no template nothing can be shown, so all containers are
                // discarded and both offsets reset to zero.
                if (ItemsSource == null || ItemTemplate == null)
                {
                    Children.Clear();
                    _itemsViewDictionary.Clear();
                    VerticalOffset = 0;
                    MaxVerticalOffset = 0;
                    return;
                }
                object[] itemArray=null;
                // The items are copied into an array first so layout works on a fixed snapshot; a
                // source implementing IThreadSafe is copied while holding its ObjectForLock.
                if (ItemsSource is IThreadSafe)
                {
                    lock (((IThreadSafe)ItemsSource).ObjectForLock)
                    {
                        itemArray = new List<object>(ItemsSource.Cast<object>()).ToArray();
                    }
                }
                else
                {
                    itemArray = new List<object>(ItemsSource.Cast<object>()).ToArray();
                }

                if (itemArray.Length == 0)
                {
                    Children.Clear();
                    _itemsViewDictionary.Clear();
                    VerticalOffset = 0;
                    MaxVerticalOffset = 0;
                    return;
                }
                double width = ActualWidth;
                double height = ActualHeight;
                // Without a usable panel size or a positive item size the pass returns and leaves
                // existing containers where they were; the finally block still raises
                // VirtualViewChanged.
                if (double.IsNaN(width) || double.IsInfinity(width) || double.IsNaN(height) || double.IsInfinity(height))
                {
                    return;
                }

                if (double.IsNaN(ItemWidth) || ItemWidth <= 0 || double.IsNaN(ItemHeight) || ItemHeight <= 0) 
                {
                    return;
                }
                // Columns are the number of whole cells plus their column gaps that fit the width:
                // width 500, ItemWidth 100 and ColumnSpace 20 give 4 columns, so 10 items need 3
                // rows, and with ItemHeight 80 and RowSpace 10 VirtualHeight is 3 × 90 + 10 = 280.
                int columnCount = (int)Math.Floor(width / (ItemWidth + ColumnSpace));
                int rowCount = (int)Math.Ceiling((double)itemArray.Length / (double)columnCount);
                VirtualHeight = rowCount * (ItemHeight + RowSpace) + RowSpace;


                double  maxVerticalOffset = VirtualHeight - ActualHeight;
                if (maxVerticalOffset < 0)
                {
                    maxVerticalOffset = 0;
                }
                MaxVerticalOffset = maxVerticalOffset;

                // The offset is clamped to 0..MaxVerticalOffset only for this pass; the
                // VerticalOffset property keeps whatever value was set.
                double verticalOffset = VerticalOffset;
                if (verticalOffset > maxVerticalOffset)
                {
                    verticalOffset = maxVerticalOffset;
                }
                if (verticalOffset <= 0)
                {
                    verticalOffset = 0;
                }
                


                
                // The realization window starts one viewport above the current offset and spans
                // three viewport heights, so a viewport's worth of rows on each side stays
                // realized; with height 300, offset 450 and a row pitch of 90 the window is
                // 150..1050, giving rows 1 through 11.
                Rect viewRect = new Rect(0, verticalOffset- height, width, height * 3);
                int startPosition = (int)Math.Floor(viewRect.Top / (ItemHeight + RowSpace));
                int endPostiion = (int)Math.Ceiling(viewRect.Bottom / (ItemHeight + RowSpace));
                // Horizontal margin that centers a full row: with the 4-column example, (500 - 400
                // - 60) / 2 = 20.
                double left = (width - columnCount * ItemWidth - ColumnSpace * (columnCount - 1)) / 2;
                if (startPosition < 0)
                {
                    startPosition = 0;
                }

                List<object> currentObjectList = new List<object>();

                // The dictionary is copied before layout so the removal loop below can delete
                // entries without enumerating the dictionary it modifies.
                var keyValueList = _itemsViewDictionary.ToList();
                for (int i = startPosition;i<endPostiion;i++)
                {
                    int startIndex = i*columnCount;
                    if (startIndex>=itemArray.Length)
                    {
                        break;
                    }
                    // A partly filled last row is centered on its own item count instead of the
                    // full column count.
                    if (startIndex+columnCount>itemArray.Length)
                    {
                        int dis = itemArray.Length - startIndex;
                        left = (width - dis * ItemWidth - ColumnSpace * (dis - 1)) / 2;
                    }
                    for (int j=0;j<columnCount;j++)
                    {
                        if (startIndex>=itemArray.Length)
                        {
                            break;
                        }

                        object obj = itemArray[startIndex];
                        ContentControl content=null;
                        // Containers are keyed by the item object, so an item that stays in the
                        // window keeps its ContentControl across refreshes; items that compare
                        // equal share one container, which ends at the last position assigned.
                        if (_itemsViewDictionary.ContainsKey(obj))
                        {
                            content = _itemsViewDictionary[obj];
                        }
                        else
                        {
                            content = new ContentControl();
                            content.ContentTemplate = ItemTemplate;
                            content.Content = obj;
                            _itemsViewDictionary[obj] = content;
                            Children.Add(content);
                        }
                        // Each row is preceded by one RowSpace, so row 2 with RowSpace 10 and
                        // ItemHeight 80 sits at 3 × 10 + 2 × 80 = 190, minus the offset.
                        double topOffset = (i + 1) * RowSpace + i * ItemHeight - verticalOffset;
                        double leftOffset = left + j * (ColumnSpace + ItemWidth);
                        content.Width = ItemWidth;
                        content.Height = ItemHeight;
                        SetLeft(content, leftOffset);
                        SetTop(content, topOffset);
                        currentObjectList.Add(obj);
                        startIndex++;
                    }
                }

                // remove
                foreach(var kv in keyValueList)
                {
                    // Any container whose item was not placed in this pass, whether scrolled out
                    // of the window or removed from the source, is dropped from both the
                    // dictionary and Children.
                    if (!currentObjectList.Contains(kv.Key))
                    {
                        _itemsViewDictionary.Remove(kv.Key);
                        this.Children.Remove(kv.Value);
                    }
                }


            }
            catch(Exception)
            {

            }
            finally
            {
                // Raised after every pass, including the early returns and passes that threw, so
                // listeners such as the scroll bar can re-read MaxVerticalOffset.
                if (VirtualViewChanged != null)
                {
                    VirtualViewChanged(this, new EventArgs());
                }
            }
           
        }

        /// <summary>
        /// Maps each realized item to its container; every path that clears, adds to or removes
        /// from this dictionary does the same to Children.
        /// </summary>
        protected Dictionary<object, ContentControl> _itemsViewDictionary = new Dictionary<object, ContentControl>();

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            StartRefreshVisibleItems();
        }

        private static void OnItemsSourceChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VirtualizingWrapPanel panel = sender as VirtualizingWrapPanel;
            // The handler is detached from the old collection so it no longer refreshes this
            // panel; removing before adding on the new one keeps a single subscription if the
            // handler was already attached.
            if (args.OldValue != null && args.OldValue is INotifyCollectionChanged)
            {
                ((INotifyCollectionChanged)args.OldValue).CollectionChanged -= panel.OnVisualChanged;
            }
            if (args.NewValue != null && args.NewValue is INotifyCollectionChanged)
            {
                INotifyCollectionChanged collectionChanged= (INotifyCollectionChanged)args.NewValue;
                collectionChanged.CollectionChanged -= panel.OnVisualChanged;
                collectionChanged.CollectionChanged += panel.OnVisualChanged;
            }
            panel.StartRefreshVisibleItems();
        }

        /// <summary>
        /// Shared callback for VerticalOffset, RowSpace, ColumnSpace, ItemHeight and ItemWidth,
        /// each of which only needs a new layout pass.
        /// </summary>
        private static void OnVisualChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            var source = sender as VirtualizingWrapPanel;
            source.StartRefreshVisibleItems();
        }

        /// <summary>
        /// Attached to CollectionChanged; the EventArgs parameter accepts
        /// NotifyCollectionChangedEventArgs through delegate parameter contravariance.
        /// </summary>
        private void OnVisualChanged(object sender, EventArgs args)
        {
            StartRefreshVisibleItems();
        }

        private static void OnItemTemplateChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            VirtualizingWrapPanel panel = sender as VirtualizingWrapPanel;
            panel.OnItemTempldateChanged();
        }

        /// <summary>
        /// Existing containers were built with the previous template, so all of them are discarded
        /// and recreated by the refresh.
        /// </summary>
        protected virtual void OnItemTempldateChanged()
        {
            Children.Clear();
            _itemsViewDictionary.Clear();
            StartRefreshVisibleItems();
        }

        protected override void OnMouseWheel(System.Windows.Input.MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            double offset = 0;
            // One wheel notch moves a quarter of an item height plus one RowSpace, e.g. 80 / 4 +
            // 10 = 30; a negative Delta scrolls down, and the result is clamped to
            // 0..MaxVerticalOffset before being stored.
            double unitDis = ItemHeight/4;
            if (e.Delta < 0)
            {
                offset = VerticalOffset += ( unitDis + RowSpace);
            }
            else{
                offset = VerticalOffset - ( unitDis + RowSpace);
            }
            if (offset < 0) {
                offset = 0;
            }
            if (offset > MaxVerticalOffset) {
                offset = MaxVerticalOffset;
            }
            VerticalOffset = offset;

        }

        public event EventHandler VirtualViewChanged;
        

        private object _objectForLock=new object();
    }
}
