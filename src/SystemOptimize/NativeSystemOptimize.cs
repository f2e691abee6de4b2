/*
 * Wraps the native tweak module's exported calls as async methods. Each blocking call runs on the
 * thread pool, and any nonzero return code becomes a SystemOptimizeNativeException carrying that
 * code. Scanning receives the module's status as XML through a callback and parses it into
 * categories of items. Optimizing sends the chosen item IDs as XML, then rescans and returns
 * refreshed copies of those items. The manager calls InitAsync before the other methods and
 * Release when it is disposed.
 */
using Ixtelin.SystemOptimize.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Ixtelin.SystemOptimize
{
    using TNS = NativeSystemOptimizeImport;

    /// <summary>
    /// [For Internal Use] A wrapper for native system optimize module.
    /// </summary>
    internal class NativeSystemOptimize<TCategory, TItem> : INativeSystemOptimize<TCategory, TItem>
        where TCategory : SystemOptimizeCategory<TItem>, new()
        where TItem : SystemOptimizeItem, new()
    {
        public async Task InitAsync(string dataBaseFile, string logDir)
        {
            // Each backslash is doubled before the path reaches the native side, so C:\data\db
            // becomes C:\\data\\db.
            dataBaseFile = dataBaseFile.Replace("\\", "\\\\");
            logDir = logDir.Replace("\\", "\\\\");
            // Zero means success; any other value is reported in the exception message.
            int errorCode = await Task.Run(() => TNS.InitModule(dataBaseFile, logDir));
            if(errorCode!=0)
                throw new SystemOptimizeNativeException($"__InitModule failed, code={errorCode}");
        }

        /// <summary>
        /// Synchronous, unlike the other calls; the manager calls it from Dispose.
        /// </summary>
        public void Release()
        {
            int errorCode = TNS.FreeModule();
            if(errorCode!=0)
                throw new SystemOptimizeNativeException($"__FreeModule failed, code={errorCode}");
        }

        public async Task<List<TCategory>> ScanAsync()
        {
            // The scan result arrives through the callback rather than the return value, so it is
            // carried out through this completion source. Parse errors become the exception of the
            // awaited task.
            var tcs = new TaskCompletionSource<List<TCategory>>();

            int errorCode = await Task.Run(()=>TNS.OptimizeStatus(
                xml =>
                {
                    List<TCategory> items = null;
                    try
                    {
                        items = this.ParseItemsFromXml(xml);
                    }
                    catch (Exception ex)
                    {
                        tcs.SetException(ex);
                        return;
                    }

                    tcs.SetResult(items);
                }));

            // The return code is checked before the callback's result is awaited, so a failing
            // call throws without waiting on the completion source.
            if (errorCode != 0)
                throw new SystemOptimizeNativeException($"__OptimizeStatus failed, code={errorCode}");

            return await tcs.Task;
        }

        public async Task<List<TItem>> OptimizeAsync(IEnumerable<TItem> items)
        {
            // An empty sequence is rejected before any native call is made.
            if(!items.Any())
                throw new SystemOptimizeNativeException("items is empty.");

            // For items with Id 4 and 9 this builds
            // <ToTweakCategory><ID>4</ID><ID>9</ID></ToTweakCategory>. There is one ID element per
            // item, and duplicates are kept.
            XDocument doc = new XDocument();
            XElement root = new XElement("ToTweakCategory");
            doc.Add(root);
            foreach (TItem item in items)
            {
                root.Add(new XElement("ID",item.Id));
            }

            string xml = doc.ToString();
            int errorCode = await Task.Run(() => TNS.StartTweak(xml));
            if (errorCode != 0)
                throw new SystemOptimizeNativeException($"__StartTweak failed, code={errorCode}");

            // A full rescan supplies the state after tweaking. Only items whose Id appears in the
            // input are returned, as new objects rather than the ones passed in. Items the rescan
            // does not report are left out, so the result can be shorter than the input.
            List<TCategory> newCategories = await ScanAsync();
            List<TItem> newItems = new List<TItem>();
            foreach (TCategory newCategory in newCategories)
            {
                foreach (TItem newItem in newCategory.Items)
                {
                    if (items.Any(i => i.Id == newItem.Id))
                        newItems.Add(newItem);
                }
            }

            return newItems;
        }

        public async Task RestoreToBeforeAsync()
        {
            int errorCode = await Task.Run(() => TNS.RestoreToBeforeOptimize());
            if (errorCode != 0)
                throw new SystemOptimizeNativeException($"__RestoreToBeforeOptimize failed, code={errorCode}");
        }

        public async Task RestoreToWindowsDefaultAsync()
        {
            int errorCode = await Task.Run(() => TNS.RestoreToWindowsDefault());
            if (errorCode != 0)
                throw new SystemOptimizeNativeException($"__RestoreToWindowsDefault failed, code={errorCode}");
        }

        /// <summary>
        /// Expects root, then category elements, then item elements, then field elements; the
        /// category and item element names become their Name. For
        /// &lt;R&gt;&lt;CatA&gt;&lt;ItemB&gt;&lt;ID&gt;3&lt;/ID&gt;&lt;OptNum&gt;2&lt;/OptNum&gt;&lt;/ItemB&gt;&lt;/CatA&gt;&lt;/R&gt;
        /// the result is category CatA holding item ItemB, with Id 3 and NeedOptimizeSubItemCount
        /// 2.
        /// </summary>
        private List<TCategory> ParseItemsFromXml(string xml)
        {
            List<TCategory> categories = new List<TCategory>();
            if (string.IsNullOrWhiteSpace(xml))
            {
                throw new FormatException("xml is null or empty or whitespace");
            }

            XDocument doc = XDocument.Parse(xml);
            if (doc.Root == null)
            {
                throw new FormatException("xml not found root node");
            }

            foreach (XElement catEle in doc.Root.Elements())
            {
                TCategory category = new TCategory()
                {
                    Name = catEle.Name.LocalName,
                };

                foreach (XElement itemEle in catEle.Elements())
                {
                    TItem item = new TItem()
                    {
                        Name = itemEle.Name.LocalName,
                    };

                    // Only ID and OptNum children are read and any others are skipped. A missing
                    // field leaves that property as the new item has it.
                    foreach (XElement subItemEle in itemEle.Elements())
                    {
                        if (subItemEle.Name.LocalName == "ID")
                        {
                            int id;
                            // A non-integer value fails the whole parse instead of skipping the
                            // item.
                            if (int.TryParse(subItemEle.Value, out id))
                                item.Id = id;
                            else
                            {
                                throw new FormatException($"ID format error: Name={item.Name}, ID={subItemEle.Value}");
                            }
                        }
                        else if (subItemEle.Name.LocalName == "OptNum")
                        {
                            int num;
                            if (int.TryParse(subItemEle.Value, out num))
                                item.NeedOptimizeSubItemCount = num;
                            else
                            {
                                throw new FormatException($"OptNum format error: Name={item.Name}, OptNum={subItemEle.Value}");
                            }
                        }
                    }

                    category.Items.Add(item);
                }

                categories.Add(category);
            }

            return categories;
        }
    }
}
