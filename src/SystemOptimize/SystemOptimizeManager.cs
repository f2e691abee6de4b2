/*
 * Drives a state machine around the native optimize module: callers initialize, then scan, then
 * optimize, select items or restore. Each operation first checks and sets State under _lockObj,
 * raises StateChangedEvent outside the lock, and awaits the native wrapper. It then records and
 * raises either a completed state or a failed state and rethrows on failure. Scan results are kept
 * in _items, which scanning rebuilds and which selection and optimizing read and change in place.
 * Two shared progress objects are reset at the start of each run, updated per item and passed by
 * reference in progress events. Stop requests only suppress per-item delays and events; the loops
 * still run to the end.
 */
using Ixtelin.SystemOptimize.Events;
using Ixtelin.SystemOptimize.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtelin.SystemOptimize
{
    public class SystemOptimizeManager<TCategory, TItem> : ISystemOptimizeManager<TCategory, TItem>, IDisposable
        where TCategory : SystemOptimizeCategory<TItem>, new()
        where TItem : SystemOptimizeItem, new()
    {
        /// <summary>
        /// Serializes state checks and transitions together with changes to _items and the progress
        /// objects; handlers for every event are invoked outside it.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// May be null. Each use is guarded, and without it selection is neither loaded at scan
        /// time nor saved on change.
        /// </summary>
        private readonly ISystemOptimizeItemSelectionConfig _selectionCfg;
        private readonly INativeSystemOptimize<TCategory,TItem> _native;

        private readonly SystemOptimizeScanProgress<TCategory, TItem> _scanProgress = new SystemOptimizeScanProgress<TCategory, TItem>();
        private readonly SystemOptimizeOptimizeProgress<TCategory,TItem> _optimizeProgress= new SystemOptimizeOptimizeProgress<TCategory, TItem>();
        private readonly List<TCategory> _items = new List<TCategory>();

        private readonly string _dataBaseFile;
        private readonly string _logDir;

        /// <summary>
        /// Set by StopScan and StopOptimize, and cleared at the start of each scan or optimize run.
        /// </summary>
        private bool _requestToStopScan;
        private bool _requestToStopOptimize;

        public SystemOptimizeStates State { get; private set; }
        public ISystemOptimizeScanProgress<TCategory,TItem> ScanProgress { get { return this._scanProgress; } }

        public ISystemOptimizeOptimizeProgress<TCategory, TItem> OptimizeProgress { get { return this._optimizeProgress; } }

        public ISystemOptimizeItemExtensionHandler<TCategory, TItem> ItemExtensionHandler { get; set; }

        public event EventHandler<SystemOptimizeStateArgs> StateChangedEvent;
        public event EventHandler<SystemOptimizeScanProgressArgs<TCategory, TItem>> ScanProgressEvent;
        public event EventHandler<SystemOptimizeOptimizeProgressArgs<TCategory,TItem >> OptimizeProgressEvent;
        public event EventHandler<SystemOptimizeItemsSelectedArgs<TItem>> SelectedChangedEvent;
        public event EventHandler RestoreToBeforeEvent;
        public event EventHandler RestoreToWindowDefaultEvent;

        /// <summary>
        /// Uses the real native wrapper; the other constructor accepts any INativeSystemOptimize
        /// implementation instead.
        /// </summary>
        public SystemOptimizeManager(string dbFile, string logDir, ISystemOptimizeItemSelectionConfig selectionCfg)
            : this(dbFile,logDir, selectionCfg,new NativeSystemOptimize<TCategory,TItem>())
        {
        }

        /// <summary>
        /// Only the two paths are validated, and whitespace-only values count as empty;
        /// selectionCfg and native are stored as given.
        /// </summary>
        public SystemOptimizeManager(string dbFile, string logDir, ISystemOptimizeItemSelectionConfig selectionCfg,INativeSystemOptimize<TCategory,TItem> native)
        {
            if (string.IsNullOrWhiteSpace(dbFile))
                throw new ArgumentException("dbFile can not be null or empty.", "dbFile");

            if (string.IsNullOrWhiteSpace(logDir))
                throw new ArgumentException("logFile can not be null or empty.", "logFile");

            this._selectionCfg = selectionCfg;
            this._native = native;
            this._dataBaseFile = dbFile;
            this._logDir = logDir;

            this.State = SystemOptimizeStates.Created;
        }

        /// <summary>
        /// Allowed only from Created or InitializeFailed, so a failed initialization can be retried
        /// but a successful one cannot be repeated. Moves through Initializing to NotScan, or to
        /// InitializeFailed followed by a rethrow.
        /// </summary>
        public async Task InitializeAsync()
        {
            lock(this._lockObj)
            {
                if(State != SystemOptimizeStates.Created && State!= SystemOptimizeStates.InitializeFailed)
                    throw new SystemOptimizeException("Already initialized.");

                this.State = SystemOptimizeStates.Initializing;
            }

            RaiseStateChanged(SystemOptimizeStates.Initializing);

            try
            {
                await this._native.InitAsync(this._dataBaseFile, this._logDir);
                lock (_lockObj)
                {
                    State = SystemOptimizeStates.NotScan;
                }
            }
            catch
            {
                lock (_lockObj)
                {
                    State = SystemOptimizeStates.InitializeFailed;
                }

                RaiseStateChanged(SystemOptimizeStates.InitializeFailed);
                throw;
            }

            this.RaiseStateChanged(SystemOptimizeStates.NotScan);
        }

        /// <summary>
        /// Returns without doing anything before a successful initialization or after an earlier
        /// Dispose. State becomes Released before the native Release runs, so if Release throws, a
        /// second Dispose still returns early.
        /// </summary>
        public void Dispose()
        {
            lock(this._lockObj)
            {
                if(!StateInit() || State == SystemOptimizeStates.Released)
                    return;

                State = SystemOptimizeStates.Released;
            }

            RaiseStateChanged(SystemOptimizeStates.Released);
            _native.Release();
        }

        /// <summary>
        /// Accepted from any initialized idle state, including after a failed scan or optimize, so
        /// it also serves as a rescan. It rebuilds _items from the native result and ends in
        /// AllOptimized or Scanned.
        /// </summary>
        public async Task ScanAsync()
        {
            lock(this._lockObj)
            {
                if (!StateInitAndIdle())
                    throw new SystemOptimizeException($"State error: {State}");
                
                this.State = SystemOptimizeStates.Scanning;
                this._requestToStopScan = false;
                this.ScanProgressStart();
            }
         
            RaiseStateChanged(SystemOptimizeStates.Scanning);

            SystemOptimizeStates completeState;
            try
            {
                // Read once, so assigning a different handler during the scan does not affect this
                // run.
                ISystemOptimizeItemExtensionHandler<TCategory, TItem> itemExtensionHandler = this.ItemExtensionHandler;
                List<TCategory> items = await this._native.ScanAsync();

                int totalItemCount = items.Sum(ct => ct.Items.Count);
                // Because this is 0, the per-item delay and per-item events are skipped, and a
                // single ScanProgressEvent fires after the loop.
                int timeCostPerItem = 0; // Delay on raising ScanProgressEvent.

                lock (this._lockObj)
                {
                    // Previous results are dropped before repopulating, so GetItems called during
                    // the scan sees only what has been added so far.
                    this._items.Clear();
                }

                foreach (TCategory category in items)
                {
                    // Each category is added to _items empty and refilled one item at a time.
                    // CategoryPercentage therefore follows Items.Count against subItems.Length: 3
                    // of 4 items re-added gives 0.75.
                    TItem[] subItems = category.Items.ToArray();
                    category.Items.Clear();
                    
                    lock (this._lockObj)
                    {
                        this._items.Add(category);
                    }

                    foreach (TItem subItem in subItems)
                    {
                        if (!this._requestToStopScan && timeCostPerItem > 0)
                            await Task.Delay(timeCostPerItem);

                        // The configuration's stored choice overrides any selection carried on the
                        // scanned item.
                        if (this._selectionCfg != null)
                            subItem.IsSelected = this._selectionCfg.GetIsSelected(subItem.Id);

                        // The handler sees the item before it is added back to its category.
                        if (itemExtensionHandler != null)
                            itemExtensionHandler.Scanned(category, subItem);

                        lock (this._lockObj)
                        {
                            category.Items.Add(subItem);
                            this.ScanProgressNext(totalItemCount, subItems.Length, category, subItem);
                        }

                        if (!this._requestToStopScan && timeCostPerItem > 0)
                            this.ScanProgressEvent?.Invoke(this, new SystemOptimizeScanProgressArgs<TCategory, TItem>(this._scanProgress));
                    }
                }

                if (this._requestToStopScan || timeCostPerItem <= 0)
                    this.ScanProgressEvent?.Invoke(this, new SystemOptimizeScanProgressArgs<TCategory, TItem>(this._scanProgress));

                lock (_lockObj)
                {
                    // AllOptimized when no item has NeedOptimizeSubItemCount above 0, which
                    // includes a scan that returned no items.
                    if (this.IsAllOptimized(this._items))
                        State = completeState = SystemOptimizeStates.AllOptimized;
                    else
                        State = completeState = SystemOptimizeStates.Scanned;
                }
            }
            catch
            {
                // If the failure happens after the clear, _items may hold a partly rebuilt list.
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.StartScannFailed;
                }

                RaiseStateChanged(SystemOptimizeStates.StartScannFailed);
                throw;
            }

            RaiseStateChanged(completeState);
        }

        /// <summary>
        /// Throws unless a scan is running. The flag only silences delays and events; the scan
        /// still processes every item.
        /// </summary>
        public void StopScan()
        {
            lock(this._lockObj)
            {
                if(this.State!= SystemOptimizeStates.Scanning)
                    throw new SystemOptimizeException($"State error:{State}");

                this._requestToStopScan = true;
            }
        }

        /// <summary>
        /// Needs a completed scan. Under the lock it picks selected items whose
        /// NeedOptimizeSubItemCount is above 0, grouped by category, and flattens them for the
        /// native call. The native step is skipped when nothing qualifies. The refreshed counts are
        /// then copied onto the existing items with paced progress events. Returns how many of the
        /// sent items the rescan reports as fully optimized.
        /// </summary>
        public async Task<int> OptimizeAsync()
        {
            Dictionary<TCategory, List<TItem>> categoryItems;
            List<TItem> optimizeItems;
            lock (this._lockObj)
            {
                if (!StateScannedAndIdle())
                    throw new SystemOptimizeException($"State error: {State}");

                this.State = SystemOptimizeStates.Optimizing;
                categoryItems = GetReadyToOptimizeItems();
                optimizeItems = GetReadyToOptimizeNotCategoryItems(categoryItems);
                this._requestToStopOptimize = false;
                this.OptimizeProgressStart(optimizeItems.Count);
            }
            
            RaiseStateChanged(SystemOptimizeStates.Optimizing);
     

            int currentOptimizedCount;
            try
            {
                List<TItem> newItems;
                if (optimizeItems.Count > 0)
                    newItems = await this._native.OptimizeAsync(optimizeItems);
                else
                    newItems = new List<TItem>();

                // If three items are sent and the rescan reports remaining counts of 0, 2 and 0,
                // the return value is 2.
                currentOptimizedCount = newItems.Count(i => i.NeedOptimizeSubItemCount == 0);

                // Pacing delay of 50 ms per item, so four items add about 200 ms before completion
                // unless a stop is requested.
                int timeCostPerItem = 50;
                for (int cIndex = 0; cIndex < categoryItems.Count; cIndex++)
                {
                    KeyValuePair<TCategory, List<TItem>> kv = categoryItems.ElementAt(cIndex);
                    for (int i = 0; i < kv.Value.Count; i++)
                    {
                        TItem item = kv.Value[i];

                        if (!this._requestToStopOptimize && timeCostPerItem > 0)
                            await Task.Delay(timeCostPerItem);

                        lock (this._lockObj)
                        {
                            // Matched by Id. An item the rescan did not report keeps its old
                            // count.
                            TItem newItem = newItems.FirstOrDefault(newI => newI.Id == item.Id);
                            if (newItem != null)
                                item.NeedOptimizeSubItemCount = newItem.NeedOptimizeSubItemCount;

                            this.OptimizeProgressNext(categoryItems.Count, kv.Key, cIndex, kv.Value.Count, item, i);
                        }

                        if (!this._requestToStopOptimize && timeCostPerItem > 0)
                            this.OptimizeProgressEvent?.Invoke(this, new SystemOptimizeOptimizeProgressArgs<TCategory,TItem>(this._optimizeProgress));
                    }

                    // A category with nothing to optimize still produces one progress step, with
                    // CategoryPercentage 1 and, for the last category, Percentage 1.
                    if (kv.Value.Count == 0)
                    {
                        lock (this._lockObj)
                        {
                            this.OptimizeProgressNext(categoryItems.Count, kv.Key, cIndex, 0,default(TItem), 0);
                        }

                        if (!this._requestToStopOptimize && timeCostPerItem > 0)
                        {
                            await Task.Delay(timeCostPerItem);
                            this.OptimizeProgressEvent?.Invoke(this, new SystemOptimizeOptimizeProgressArgs<TCategory, TItem>(this._optimizeProgress));
                        }
                    }
                }

                // With no categories no step ran, so Percentage is forced to 1 before the single
                // closing event. A stop request or disabled pacing also leads to one closing event
                // here.
                if (categoryItems.Count == 0 || this._requestToStopOptimize || timeCostPerItem <= 0)
                {
                    if (categoryItems.Count == 0)
                    {
                        lock (this._lockObj)
                        {
                            this._optimizeProgress.Percentage = 1.0d;
                        }
                    }

                    this.OptimizeProgressEvent?.Invoke(this, new SystemOptimizeOptimizeProgressArgs<TCategory, TItem>(this._optimizeProgress));
                }

                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.Optimized;
                }
            }
            catch
            {
                // StartOptimizeFailed counts as scanned and idle, so the caller may optimize again
                // without rescanning.
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.StartOptimizeFailed;
                }

                RaiseStateChanged(SystemOptimizeStates.StartOptimizeFailed);
                throw;
            }

            RaiseStateChanged(SystemOptimizeStates.Optimized);
            return currentOptimizedCount;
        }

        public void StopOptimize()
        {
            lock(this._lockObj)
            {
                if(this.State!= SystemOptimizeStates.Optimizing)
                    throw new SystemOptimizeException($"State error:{State}");

                this._requestToStopOptimize = true;
            }
        }

        /// <summary>
        /// Needs a completed scan and ends in Restored or RestoreFailed. It does not rescan, so
        /// _items keeps its counts from before the restore until the next ScanAsync.
        /// RestoreToBeforeEvent fires only on success, after the state change.
        /// </summary>
        public async Task RestoreToBeforeAsync()
        {
            lock(this._lockObj)
            {
                if (!StateScannedAndIdle())
                    throw new SystemOptimizeException($"State error:{State}");

                this.State = SystemOptimizeStates.Restoring;
            }

            RaiseStateChanged(SystemOptimizeStates.Restoring);
            try
            {
                await this._native.RestoreToBeforeAsync();
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.Restored;
                }
            }
            catch
            {
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.RestoreFailed;
                }


                RaiseStateChanged(SystemOptimizeStates.RestoreFailed);
                throw;
            }
          
            RaiseStateChanged(SystemOptimizeStates.Restored);
            this.RestoreToBeforeEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same state flow as RestoreToBeforeAsync, but it calls the native Windows-default restore
        /// and raises RestoreToWindowDefaultEvent.
        /// </summary>
        public async Task RestoreToWindowsDefaultAsync()
        {
            lock (this._lockObj)
            {
                if (!StateScannedAndIdle())
                    throw new SystemOptimizeException($"State error:{State}");

                this.State = SystemOptimizeStates.Restoring;
            }

            RaiseStateChanged(SystemOptimizeStates.Restoring);
            try
            {
                await this._native.RestoreToWindowsDefaultAsync();
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.Restored;
                }
            }
            catch
            {
                lock (_lockObj)
                {
                    this.State = SystemOptimizeStates.RestoreFailed;
                }

                RaiseStateChanged(SystemOptimizeStates.RestoreFailed);
                throw;
            }
            RaiseStateChanged(SystemOptimizeStates.Restored);
            this.RestoreToWindowDefaultEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies only the list. The category and item objects are shared, so later scan, selection
        /// or optimize changes show through them.
        /// </summary>
        public List<TCategory> GetItems()
        {
            lock(this._lockObj)
            {
                return this._items.ToList();
            }
        }

        /// <summary>
        /// Only items whose flag actually changes are updated, saved to the configuration and
        /// reported. With ids {1, 2} and isSelected true where item 1 is already selected, only
        /// item 2 appears in the event. No event is raised if nothing changed.
        /// </summary>
        public void SelectItems(IEnumerable<int> ids,bool isSelected)
        {
            if (ids == null)
                throw new ArgumentNullException("ids");

            lock (this._lockObj)
            {
                if (!StateScannedAndIdle())
                    throw new SystemOptimizeException($"State error:{State}");
            }

            List<TItem> selectedItems = new List<TItem>();
            List<TItem> unSelectedItems = new List<TItem>();
            lock (this._lockObj)
            {
                foreach (TItem item in GetNoCategoryItems())
                {
                    if (ids.Contains(item.Id) && isSelected != item.IsSelected)
                    {
                        item.IsSelected = isSelected;
                        if (isSelected)
                            selectedItems.Add(item);
                        else
                            unSelectedItems.Add(item);

                        if (this._selectionCfg != null)
                            this._selectionCfg.SetIsSelected(item.Id, isSelected);
                    }
                }
            }

            if (selectedItems.Count != 0 || unSelectedItems.Count != 0)
            {
                this.SelectedChangedEvent?.Invoke(this, new SystemOptimizeItemsSelectedArgs<TItem>(selectedItems, unSelectedItems));
            }
        }

        private void ScanProgressStart()
        {
            this._scanProgress.CurrentScannedItem = default(TItem);
            this._scanProgress.CurrentScanningCategory = default(TCategory);
            this._scanProgress.CategoryPercentage = 0.0d;
            this._scanProgress.Percentage = 0.0d;
            this._scanProgress.ScannedNeedOptimizeCount = 0;
            this._scanProgress.ScannedTotalCount = 0;
        }

        /// <summary>
        /// Percentage is scanned items over all items, and CategoryPercentage is items re-added to
        /// this category over its full count, both rounded to three places. For example, the 3rd of
        /// 8 items gives 0.375, and 1 of 3 in a category gives 0.333.
        /// </summary>
        private void ScanProgressNext(int totalItemCount,int totalCategoryItemCount,TCategory category, TItem item)
        {
            this._scanProgress.CurrentScannedItem = item;
            this._scanProgress.CurrentScanningCategory = category;
            this._scanProgress.ScannedTotalCount++;
            if (item.NeedOptimizeSubItemCount>0)
                this._scanProgress.ScannedNeedOptimizeCount++;

            this._scanProgress.Percentage = Math.Round((double)this._scanProgress.ScannedTotalCount / totalItemCount, 3);
            this._scanProgress.CategoryPercentage = Math.Round((double)category.Items.Count / totalCategoryItemCount, 3);
        }

        private void OptimizeProgressStart(int needOptimizeCount)
        {
            this._optimizeProgress.CurrentOptimizedItem = default(TItem);
            this._optimizeProgress.CurrentOptimizingCategory = default(TCategory);
            this._optimizeProgress.NeedOptimizeCount = needOptimizeCount;
            this._optimizeProgress.OptimizedCount = 0;
            this._optimizeProgress.Percentage = 0.0d;
            this._optimizeProgress.CategoryPercentage = 0.0d;
        }

        /// <summary>
        /// A nonzero item count counts one optimized item: 2 of 6 overall gives 0.333, and
        /// itemIndex 1 of 4 in a category gives 0.5. A zero count marks an empty category, which
        /// sets CategoryPercentage to 1 without changing OptimizedCount. The division by
        /// NeedOptimizeCount is reached only when some category has items, so that count is not
        /// zero there.
        /// </summary>
        private void OptimizeProgressNext(int needOptimizeCategoryCount, TCategory category,int categoryIndex, int needOptimizeItemCountInCategory, TItem item,int itemIndex)
        {
            this._optimizeProgress.CurrentOptimizedItem = item;
            this._optimizeProgress.CurrentOptimizingCategory = category;
            if (needOptimizeItemCountInCategory != 0)
            {
                this._optimizeProgress.OptimizedCount++;
                this._optimizeProgress.Percentage = Math.Round((double)this._optimizeProgress.OptimizedCount / this._optimizeProgress.NeedOptimizeCount, 3);
                this._optimizeProgress.CategoryPercentage = Math.Round((double)(itemIndex + 1) / needOptimizeItemCountInCategory, 3);
            }
            else
            {
                this._optimizeProgress.CategoryPercentage = 1.0d;
                if(needOptimizeCategoryCount == categoryIndex+1)
                    this._optimizeProgress.Percentage = 1.0d;
            }
        }


        /// <summary>
        /// Null or empty categories are skipped, so an empty list counts as all optimized.
        /// </summary>
        private bool IsAllOptimized(IEnumerable<TCategory> categories)
        {
            foreach (TCategory category in categories)
            {
                if (category.Items == null || category.Items.Count == 0)
                    continue;

                foreach (TItem item in category.Items)
                {
                    if (item.NeedOptimizeSubItemCount > 0)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Flattens the items of _items in category order; callers hold _lockObj.
        /// </summary>
        private List<TItem> GetNoCategoryItems()
        {
            List<TItem> result = new List<TItem>();
            foreach (TCategory category in this._items)
            {
                result.AddRange(category.Items);
            }

            return result;
        }

        /// <summary>
        /// Every category gets a key even when no item qualifies, which is what produces the
        /// empty-category progress steps during optimizing.
        /// </summary>
        private Dictionary<TCategory,List<TItem>> GetReadyToOptimizeItems()
        {
            Dictionary<TCategory, List<TItem>> results = new Dictionary<TCategory, List<TItem>>();

            foreach (TCategory category in this._items)
            {
                List<TItem> subResults = new List<TItem>();
                results.Add(category, subResults);

                foreach (TItem item in category.Items)
                {
                    if(item.IsSelected && item.NeedOptimizeSubItemCount>0)
                        subResults.Add(item);
                }
            }

            return results;
        }

        private List<TItem> GetReadyToOptimizeNotCategoryItems(Dictionary<TCategory, List<TItem>> src)
        {
            List<TItem> items = new List<TItem>();
            foreach (List<TItem> item in src.Values)
            {
                items.AddRange(item);
            }

            return items;
        }

        private void RaiseStateChanged(SystemOptimizeStates state)
        {
            this.StateChangedEvent?.Invoke(this, new SystemOptimizeStateArgs(state));
        }

        /// <summary>
        /// True for any state after a successful initialization, including busy states and
        /// Released.
        /// </summary>
        private bool StateInit()
        {
            switch(this.State)
            {
                case SystemOptimizeStates.Created:
                case SystemOptimizeStates.Initializing:
                case SystemOptimizeStates.InitializeFailed:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The idle states from which a scan may start; busy states such as Scanning, Optimizing
        /// and Restoring fall to false.
        /// </summary>
        private bool StateInitAndIdle()
        {
            switch (this.State)
            {
                case SystemOptimizeStates.NotScan:
                case SystemOptimizeStates.StartScannFailed:
                case SystemOptimizeStates.Scanned:
                case SystemOptimizeStates.AllOptimized:
                case SystemOptimizeStates.StartOptimizeFailed:
                case SystemOptimizeStates.Optimized:
                case SystemOptimizeStates.RestoreFailed:
                case SystemOptimizeStates.Restored:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Same as StateInitAndIdle without NotScan and StartScannFailed, so optimizing, selecting
        /// and restoring all require a scan that completed.
        /// </summary>
        private bool StateScannedAndIdle()
        {
            switch(this.State)
            {
                case SystemOptimizeStates.Scanned:
                case SystemOptimizeStates.AllOptimized:
                case SystemOptimizeStates.StartOptimizeFailed:
                case SystemOptimizeStates.Optimized:
                case SystemOptimizeStates.RestoreFailed:
                case SystemOptimizeStates.Restored:
                    return true;
                default:
                    return false;
            }
        }
    }
}
