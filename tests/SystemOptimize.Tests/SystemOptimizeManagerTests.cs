/*
 * Tests the manager end to end against a small text database that is written into a fresh
 * temporary folder for each test. The tests cover initialization, scanning, selection, optimizing,
 * stopping, both restore paths and disposal. Managers are built through Create, which tracks them
 * so that Dispose can release them all and delete the folder. The selection config and extension
 * handler test doubles let assertions see what the manager reads and writes. Describe flattens the
 * items into one string so that a whole state can be compared at once.
 */
using Ixtelin.SystemOptimize;
using Ixtelin.SystemOptimize.Events;
using Ixtelin.SystemOptimize.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

// The native module keeps one state per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ixtelin.SystemOptimize.Tests
{
    using Manager = SystemOptimizeManager<SystemOptimizeCategory<SystemOptimizeItem>, SystemOptimizeItem>;

    public class SystemOptimizeManagerTests : IDisposable
    {
        /// <summary>
        /// Each line reads category, name, id and the count still to optimize, as the assertions
        /// show: "Startup Updater 1 2" becomes item 1, Updater, with 2 to optimize. Item 2 starts
        /// at zero and has a non-ASCII name.
        /// </summary>
        private const string Database = "Startup Updater 1 2\nStartup 输入法 2 0\nServices Indexer 3 1\n";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own random folder,
        /// which holds both the database and the log.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly List<Manager> _managers = new List<Manager>();

        public SystemOptimizeManagerTests()
        {
            Directory.CreateDirectory(this._dir);
        }

        public void Dispose()
        {
            // Tracked managers are disposed before the folder with its database and log files is
            // deleted; this includes managers a test has already disposed.
            this._managers.ForEach(m => m.Dispose());
            Directory.Delete(this._dir, true);
        }

        [Fact]
        public async Task InitializeAsync_LoadsModule_OrFailsOnMissingDatabase()
        {
            Manager manager = this.Create(Database);
            await manager.InitializeAsync();
            Assert.Equal(SystemOptimizeStates.NotScan, manager.State);
            // Initialization is expected to create Tweaks.log in the log folder passed to the
            // constructor.
            Assert.True(File.Exists(Path.Combine(this._dir, "Tweaks.log")));
            manager.Dispose();

            // A database path that does not exist must make InitializeAsync throw the native
            // exception and leave the state at InitializeFailed.
            Manager missing = this.Track(new Manager(Path.Combine(this._dir, "missing.db"), this._dir, null));
            await Assert.ThrowsAsync<SystemOptimizeNativeException>(() => missing.InitializeAsync());
            Assert.Equal(SystemOptimizeStates.InitializeFailed, missing.State);
        }

        [Fact]
        public async Task ScanAsync_ReadsItems_AppliesConfigAndHandler_AndDetectsAllOptimized()
        {
            // With ids 1 and 3 preselected, the scan must mark items True, False and True, and the
            // handler must see all three items in database order.
            SelectionConfig config = new SelectionConfig(1, 3);
            Manager manager = this.Create(Database, config);
            ExtensionHandler handler = new ExtensionHandler();
            manager.ItemExtensionHandler = handler;
            ISystemOptimizeScanProgress<SystemOptimizeCategory<SystemOptimizeItem>, SystemOptimizeItem> progress = null;
            manager.ScanProgressEvent += (s, e) => progress = e.ProgressInfo;
            await manager.InitializeAsync();

            await manager.ScanAsync();

            Assert.Equal(SystemOptimizeStates.Scanned, manager.State);
            List<SystemOptimizeCategory<SystemOptimizeItem>> categories = manager.GetItems();
            Assert.Equal(new[] { "Startup", "Services" }, categories.Select(c => c.Name));
            Assert.Equal("1 Updater 2 True|2 输入法 0 False|3 Indexer 1 True", Describe(manager));
            Assert.Equal(new[] { "Startup/Updater", "Startup/输入法", "Services/Indexer" }, handler.Scanned);
            Assert.Equal(1.0d, progress.Percentage);
            // Three items are scanned, and two of them (ids 1 and 3) have a count above zero.
            Assert.Equal(3, progress.ScannedTotalCount);
            Assert.Equal(2, progress.ScannedNeedOptimizeCount);

            manager.Dispose();
            // Create writes to the same test.db again, replacing its contents; with the single
            // item already at zero, a scan reports AllOptimized, and a repeated scan keeps that
            // state.
            Manager optimized = this.Create("Startup Updater 1 0\n");
            await optimized.InitializeAsync();
            await optimized.ScanAsync();
            Assert.Equal(SystemOptimizeStates.AllOptimized, optimized.State);
            await optimized.ScanAsync();
            Assert.Equal(SystemOptimizeStates.AllOptimized, optimized.State);
        }

        [Fact]
        public async Task SelectItems_ChangesSelection_SavesConfig_AndRaisesEvent()
        {
            SelectionConfig config = new SelectionConfig(1);
            Manager manager = await this.CreateScanned(config);
            SystemOptimizeItemsSelectedArgs<SystemOptimizeItem> args = null;
            manager.SelectedChangedEvent += (s, e) => args = e;

            // Item 1 is already selected, so the event lists only id 2 as newly selected, and the
            // config records 2 as selected.
            manager.SelectItems(new[] { 1, 2 }, true);
            Assert.Equal(new[] { 2 }, args.SelectedItems.Select(i => i.Id));
            Assert.Empty(args.UnselectedItems);
            Assert.True(config.GetIsSelected(2));

            // Deselecting item 1 reports it as unselected, which leaves only item 2 selected.
            manager.SelectItems(new[] { 1 }, false);
            Assert.Equal(new[] { 1 }, args.UnselectedItems.Select(i => i.Id));
            Assert.Equal("1 Updater 2 False|2 输入法 0 True|3 Indexer 1 False", Describe(manager));

            Assert.Throws<ArgumentNullException>(() => manager.SelectItems(null, true));
        }

        [Fact]
        public async Task OptimizeAsync_OptimizesSelectedItemsThatNeedIt()
        {
            Manager notScanned = this.Create(Database);
            await notScanned.InitializeAsync();
            // Optimizing before any scan must throw SystemOptimizeException.
            await Assert.ThrowsAsync<SystemOptimizeException>(() => notScanned.OptimizeAsync());
            notScanned.Dispose();

            Manager manager = await this.CreateScanned(new SelectionConfig(1, 2));
            List<double> percentages = new List<double>();
            manager.OptimizeProgressEvent += (s, e) => percentages.Add(e.ProgressInfo.Percentage);

            // Items 1 and 2 are selected, but item 2 has nothing to optimize, so only one item is
            // optimized; the rescan then shows item 1 at zero.
            Assert.Equal(1, await manager.OptimizeAsync());
            Assert.Equal(SystemOptimizeStates.Optimized, manager.State);
            Assert.Equal(1.0d, percentages.Last());

            await manager.ScanAsync();
            Assert.Equal("1 Updater 0 True|2 输入法 0 True|3 Indexer 1 False", Describe(manager));
        }

        [Fact]
        public async Task StopScanAndStopOptimize_StopPacing_OnlyWhileRunning()
        {
            Manager manager = this.Create(Database, new SelectionConfig(1, 3));
            // Stop requests are sent from inside the state-change handler as soon as each phase
            // starts. The test then asserts that both runs still finish: Scanned, two items
            // optimized and 100% progress.
            manager.StateChangedEvent += (s, e) =>
            {
                if (e.State == SystemOptimizeStates.Scanning)
                    manager.StopScan();
                else if (e.State == SystemOptimizeStates.Optimizing)
                    manager.StopOptimize();
            };
            await manager.InitializeAsync();
            // Calling a stop method outside its running phase must throw.
            Assert.Throws<SystemOptimizeException>(() => manager.StopScan());

            await manager.ScanAsync();
            Assert.Equal(SystemOptimizeStates.Scanned, manager.State);
            Assert.Throws<SystemOptimizeException>(() => manager.StopOptimize());

            Assert.Equal(2, await manager.OptimizeAsync());
            Assert.Equal(SystemOptimizeStates.Optimized, manager.State);
            Assert.Equal(1.0d, manager.OptimizeProgress.Percentage);
        }

        [Fact]
        public async Task RestoreToBeforeAsync_RollsBackLastOptimization()
        {
            SelectionConfig config = new SelectionConfig(1);
            Manager manager = await this.CreateScanned(config);
            bool raised = false;
            manager.RestoreToBeforeEvent += (s, e) => raised = true;
            // The first run optimizes item 1, and the second, after item 3 is also selected,
            // optimizes only item 3. Restoring undoes just the second run, so item 3 goes back to
            // 1 while item 1 stays at 0.
            await manager.OptimizeAsync();
            manager.SelectItems(new[] { 3 }, true);
            await manager.OptimizeAsync();

            await manager.RestoreToBeforeAsync();
            Assert.True(raised);
            Assert.Equal(SystemOptimizeStates.Restored, manager.State);
            await manager.ScanAsync();
            Assert.Equal("1 Updater 0 True|2 输入法 0 False|3 Indexer 1 True", Describe(manager));
        }

        [Fact]
        public async Task RestoreToWindowsDefaultAsync_PutsBackDatabaseCounts()
        {
            Manager manager = await this.CreateScanned(new SelectionConfig(1, 3));
            bool raised = false;
            manager.RestoreToWindowDefaultEvent += (s, e) => raised = true;
            // With items 1 and 3 optimized, the rescan finds nothing left and reports
            // AllOptimized. Restoring to defaults then puts back the database counts of 2 and 1.
            await manager.OptimizeAsync();
            await manager.ScanAsync();
            Assert.Equal(SystemOptimizeStates.AllOptimized, manager.State);

            await manager.RestoreToWindowsDefaultAsync();
            Assert.True(raised);
            await manager.ScanAsync();
            Assert.Equal("1 Updater 2 True|2 输入法 0 False|3 Indexer 1 True", Describe(manager));
        }

        [Fact]
        public async Task Dispose_ReleasesModule_AndANewManagerCanInitialize()
        {
            Manager manager = await this.CreateScanned(null);
            manager.Dispose();
            // After Dispose the state is Released, and a second manager in the same process can
            // initialize and scan all three items.
            Assert.Equal(SystemOptimizeStates.Released, manager.State);

            Manager next = this.Create(Database);
            await next.InitializeAsync();
            await next.ScanAsync();
            Assert.Equal(3, next.GetItems().Sum(c => c.Items.Count));
        }

        /// <summary>
        /// Writes the database text to test.db, uses the same folder as the log folder and
        /// registers the manager for cleanup.
        /// </summary>
        private Manager Create(string database, ISystemOptimizeItemSelectionConfig config = null)
        {
            string file = Path.Combine(this._dir, "test.db");
            File.WriteAllText(file, database);
            return this.Track(new Manager(file, this._dir, config));
        }

        private async Task<Manager> CreateScanned(ISystemOptimizeItemSelectionConfig config)
        {
            Manager manager = this.Create(Database, config);
            await manager.InitializeAsync();
            await manager.ScanAsync();
            return manager;
        }

        private Manager Track(Manager manager)
        {
            this._managers.Add(manager);
            return manager;
        }

        private static string Describe(Manager manager)
        {
            // Joins all items across categories, in category order, as "id name count selected"
            // separated by "|".
            return string.Join("|", manager.GetItems().SelectMany(c => c.Items).Select(i => $"{i.Id} {i.Name} {i.NeedOptimizeSubItemCount} {i.IsSelected}"));
        }

        /// <summary>
        /// The caller's selection config: ids selected until set otherwise.
        /// </summary>
        private class SelectionConfig : ISystemOptimizeItemSelectionConfig
        {
            /// <summary>
            /// Ids currently selected; any id not in the set counts as unselected.
            /// </summary>
            private readonly HashSet<int> _selected;

            /// <summary>
            /// With no arguments, nothing starts selected.
            /// </summary>
            public SelectionConfig(params int[] selected)
            {
                this._selected = new HashSet<int>(selected);
            }

            public bool GetIsSelected(int id)
            {
                return this._selected.Contains(id);
            }

            public void SetIsSelected(int id, bool isSelected)
            {
                // HashSet makes repeated selects and deselects of absent ids no-ops, so the config
                // stays consistent whatever order the calls come in.
                if (isSelected)
                    this._selected.Add(id);
                else
                    this._selected.Remove(id);
            }
        }

        /// <summary>
        /// The caller's extension handler: records each scanned item.
        /// </summary>
        private class ExtensionHandler : ISystemOptimizeItemExtensionHandler<SystemOptimizeCategory<SystemOptimizeItem>, SystemOptimizeItem>
        {
            public List<string> Scanned { get; } = new List<string>();

            /// <summary>
            /// Implemented explicitly because a method named Scanned could not sit beside the
            /// Scanned property in the same class.
            /// </summary>
            void ISystemOptimizeItemExtensionHandler<SystemOptimizeCategory<SystemOptimizeItem>, SystemOptimizeItem>.Scanned(SystemOptimizeCategory<SystemOptimizeItem> category, SystemOptimizeItem item)
            {
                this.Scanned.Add(category.Name + "/" + item.Name);
            }
        }
    }
}
