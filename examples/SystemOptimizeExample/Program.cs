/*
 * Command-line demo that takes a manager through a full cycle: load it from a database file and a
 * log folder, scan and print, select every item with sub-items still to optimize, optimize, scan
 * again, roll back that optimization and scan once more. State changes and optimize progress are
 * echoed to the console as they are raised. Wrong argument counts and any thrown exception both
 * end with exit code 1.
 */
using Ixtelin.SystemOptimize;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtelin.SystemOptimize.Example
{
    using Manager = SystemOptimizeManager<SystemOptimizeCategory<SystemOptimizeItem>, SystemOptimizeItem>;

    /// <summary>
    /// Usage: SystemOptimizeExample &lt;database file&gt; &lt;log folder&gt;
    /// </summary>
    public static class Program
    {
        public static async Task<int> Main(string[] args)
        {
            // Exactly two arguments are needed, the database file and the log folder, in that
            // order.
            if (args.Length != 2)
            {
                Console.WriteLine("Usage: SystemOptimizeExample <database file> <log folder>");
                return 1;
            }

            try
            {
                // Null is passed in place of a selection config; the using block disposes the
                // manager even when a later step throws.
                using (Manager manager = new Manager(args[0], args[1], null))
                {
                    manager.StateChangedEvent += (s, e) => Console.WriteLine($"State: {e.State}");
                    manager.OptimizeProgressEvent += (s, e) => Console.WriteLine($"Optimizing: {e.ProgressInfo.Percentage:P0}");

                    await manager.InitializeAsync();
                    await ScanAndPrint(manager);

                    // Flattens every category and keeps only the ids of items with at least one
                    // sub-item left to optimize, so items already at zero keep their current
                    // selection.
                    int[] ids = manager.GetItems().SelectMany(c => c.Items).Where(i => i.NeedOptimizeSubItemCount > 0).Select(i => i.Id).ToArray();
                    manager.SelectItems(ids, true);
                    // The awaited result printed here is the number of items that were optimized.
                    Console.WriteLine($"Optimized items: {await manager.OptimizeAsync()}");
                    await ScanAndPrint(manager);

                    // Undoes the optimization just run, so the scan that follows shows the counts
                    // from before it.
                    await manager.RestoreToBeforeAsync();
                    await ScanAndPrint(manager);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Error: {ex.Message}");
                return 1;
            }
        }

        /// <summary>
        /// Scans and prints each category and item.
        /// </summary>
        private static async Task ScanAndPrint(Manager manager)
        {
            await manager.ScanAsync();
            foreach (SystemOptimizeCategory<SystemOptimizeItem> category in manager.GetItems())
            {
                Console.WriteLine(category.Name);
                foreach (SystemOptimizeItem item in category.Items)
                {
                    Console.WriteLine($"  {item.Id} {item.Name}: {item.NeedOptimizeSubItemCount} to optimize");
                }
            }
        }
    }
}
