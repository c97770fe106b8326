/*
 * Provides the same cache-backed download object as CacheWWW, but fetches with
 * System.Net.WebClient: the constructor starts DownloadDataAsync. OnDownloadCompleted either
 * copies the bytes and writes them straight to the cache file, or records the error text, and then
 * marks the instance done. LoadFromCacheOrDownload resolves the cache path the same way and loads
 * through the shared CacheManager. UpdateCacheAfterDL then deletes a file with an outdated
 * extension using an in-memory map from name to extension. A crc query and the text from
 * WWWDef.GetMobileQuery are added before the instance is built. isDone, bytes, error and
 * assetBundle are polled by callers and filled in by the completion callback.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Quarotor.Common.Resource
{
        /// <summary>
        /// ゲーム用のキャッシュ付き通信WWW.
        /// </summary>
        /// <note>
        /// WWW同様の機能をWebClientで実装しています
        /// </note>
        public class CacheWWWC : IDisposable, IEnumerator
        {
            /// <summary>
            /// Subfolder under the captured temporary cache path that GetCacheDirPath appends and
            /// CleanCache deletes.
            /// </summary>
            public const string CacheDirName = "cache";  //キャッシュ用フォルダ
            private const int CRCByteLength = 4;
            /// <summary>
            /// Signature compared with the first payload bytes; only data that starts with all of
            /// them counts as an asset bundle.
            /// </summary>
            private static readonly byte[] AssetBundleHead = {
                0x55, 0x6E, 0x69, 0x74, 0x79,   // Unity
                0x46, 0x53                      // FS
            };

            //========================================
            #region キャッシュ処理用スレッドマネージャ

            /// <summary>
            /// キャッシュ用スレッドマネージャ
            /// </summary>
            private class CacheManager : IDisposable
            {
                /// <summary>
                /// Milliseconds SaveRun sleeps between checks of an empty queue.
                /// </summary>
                private const int ThreadSleepTime = 500;
                /// <summary>
                /// Serves as both the idle-check limit (the thread exits on the 11th consecutive
                /// empty check, after about 5 seconds) and the 10 ms pause after each write.
                /// </summary>
                private const int AbortSleepCounts = 10;
                /// <summary>
                /// A failed write is tried again at most this many times before its record is dropped.
                /// </summary>
                private const int SaveRetryCounts = 10;

                /// <summary>
                /// Shared instance, created on the first GetInstance call without a lock.
                /// </summary>
                private static CacheManager cacheManager = null;
                public static CacheManager GetInstance()
                {
                    if (cacheManager == null)
                    {
                        cacheManager = new CacheManager();
                    }

                    return cacheManager;
                }

                /// <summary>
                /// Maps a cache file's name without its last extension to that extension, dot
                /// included, for example "b.bundle" to ".3". It is read from the folder on first
                /// use and afterwards kept only in memory.
                /// </summary>
                private Dictionary<string, string> cacheDict;

                /// <summary>
                /// Queue of records waiting to be written, plus a map from path to the pending
                /// record so Load can return bytes before they reach disk.
                /// </summary>
                private volatile Queue<CacheRecord> saveQueue = new Queue<CacheRecord>();
                private volatile Dictionary<string, CacheRecord> refSaveCache = new Dictionary<string, CacheRecord>();

                private object syncObj = new object();
                /// <summary>
                /// Bytes queued and not yet written or dropped. The defaults are 10485760 bytes and
                /// 10 records, and both setters turn zero or negative values into 1.
                /// </summary>
                private volatile int  queueTotalSize = 0;
                private int queueLimitSize = 10 * 1024 * 1024;
                private int queueLimitCount = 10;
                public int QueueLimitSize
                {
                    set { queueLimitSize = (value > 0) ? (value) : (1); }
                    get { return queueLimitSize; }
                }

                public int QueueSize
                {
                    get { return queueTotalSize; }
                }

                public int QueueLimitCount
                {
                    set { queueLimitCount = (value > 0) ? (value) : (1); }
                    get { return queueLimitCount; }
                }

                public int QueueCount
                {
                    get { return saveQueue.Count; }
                }

                /// <summary>
                /// True only when a limit is strictly exceeded, for example 11 records.
                /// </summary>
                public bool isSaveLimit
                {
                    get { return (queueTotalSize > QueueLimitSize) || ((saveQueue.Count > queueLimitCount)); }
                }


                /// <summary>
                /// Counters of threads started and of threads aborted in order to be replaced.
                /// </summary>
                public int runningThreads = 0;
                public int killThreads = 0;
                /// <summary>
                /// isAlive keeps SaveRun looping; thread is the current writer and is cleared when
                /// SaveRun ends.
                /// </summary>
                private volatile bool isAlive = false;
                private volatile Thread thread = null;

                private CacheManager()
                {
                }

                // キャッシュディレクトリから内容を取得して、
                // ファイル名と拡張子を保存しておく
                private void CreateCacheDict()
                {
                    // Each file in the cache folder becomes one entry. Two files that differ only
                    // in their last extension make Add throw: b.bundle.3 and b.bundle.4 both map
                    // to the key b.bundle.
                    cacheDict = new Dictionary<string, string>();
                    string[] files = Directory.GetFiles(GetCacheDirPath());
                    for (int i = 0; i < files.Length; i++)
                    {
                        string fileName = Path.GetFileNameWithoutExtension(files[i]);
                        string ext = Path.GetExtension(files[i]);
                        cacheDict.Add(fileName, ext);
                    }
                }

                // キャッシュの拡張子を更新し、拡張子が異なる古いファイルは削除する
                public void UpdateCacheAfterDL(string fileName, string fileExt)
                {
                    // The folder is read only on the first call; after that the map changes only
                    // through this method.
                    if (this.cacheDict == null)
                    {
                        CreateCacheDict();
                    }

                    // A known name with a different extension has its old file deleted at once,
                    // before any new download finishes. If the map holds b.bundle→.3 and the call
                    // passes .4, <cache>/b.bundle.3 is deleted and .4 stored. An unknown name is
                    // only recorded.
                    if (this.cacheDict.ContainsKey(fileName))
                    {
                        if (this.cacheDict[fileName] != fileExt)
                        {
                            string filePath = GetCacheDirPath() + fileName + this.cacheDict[fileName];
                            File.Delete(filePath);
                            this.cacheDict[fileName] = fileExt;
                        }
                    }
                    else
                    {
                        this.cacheDict.Add(fileName, fileExt);
                    }
                }

                /// <summary>
                /// キャッシュを読み込む（保存待ちのキャッシュを優先）
                /// </summary>
                /// <returns>読み込んだデータ、なければnull</returns>
                public byte[] Load(string path)
                {
                    // A queued record for the path takes priority over the disk file, and its
                    // buffer is returned as it is.
                    if (refSaveCache.ContainsKey(path))
                    {
                        // 保存待ちのキャッシュ
                        return refSaveCache[path].saveBuff;
                    }

                    // A missing, empty or unopenable file gives null, which leads to a download.
                    byte[] retBytes = null;
                    if (File.Exists(path))
                    {
                        try
                        {
                            // Read-only, and sharing only reads: a file SaveCache has open on the
                            // download thread throws here instead of being read half written.
                            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                // The whole file goes into one array. Read is repeated because one
                                // call may return fewer bytes than asked for; each pass asks for
                                // the remainder at the running offset.
                                int fileSize = (int)(fs.Length);
                                if (fileSize > 0)
                                {
                                    retBytes = new byte[fileSize];

                                    int readSize = 0;
                                    while (fileSize > 0)
                                    {
                                        int read = fs.Read(retBytes, readSize, fileSize);
                                        readSize += read;
                                        fileSize -= read;
                                    }
                                }
                            }
                        }
                        catch (IOException)
                        {
                            // 書き込み中のキャッシュは無いものとして扱う（再ダウンロード）
                            retBytes = null;
                        }
                    }
                    return retBytes;
                }

                public void SaveAsync(string path, byte[] buff)
                {
                    // A path that is already pending has its buffer replaced and the total
                    // adjusted by the difference: 300 bytes replaced by 500 adds 200.
                    if (refSaveCache.ContainsKey(path))
                    {
                        // 保存待ちのキャッシュ --> 更新
                        queueTotalSize -= refSaveCache[path].saveBuff.Length;
                        refSaveCache[path].saveBuff = buff;
                        queueTotalSize += buff.Length;
                        return;
                    }

                    // A new record is added to both the map and the queue and its length to the
                    // total.
                    CacheRecord record = null;
                    record = new CacheRecord(path, buff);
                    queueTotalSize += buff.Length;

                    lock (syncObj)
                    {
                        refSaveCache.Add(path, record);
                        saveQueue.Enqueue(record);
                    }

                    // Starts a writer when none is active. A thread object still held is aborted
                    // and counted before the replacement starts.
                    if ((isAlive == false) || (thread == null) || (thread.IsAlive == false))
                    {
                        runningThreads++;
                        if (thread != null)
                        {
                            isAlive = false;
                            thread.Abort();
                            killThreads++;
                        }

                        isAlive = true;
                        thread = new Thread(SaveRun);
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }

                /// <summary>
                /// One pending write: path, bytes, and the number of failed attempts.
                /// </summary>
                private class CacheRecord
                {
                    public string savePath;
                    public byte[] saveBuff;
                    public int failCount;
                    public CacheRecord(string path, byte[] buff) { savePath = path; saveBuff = buff; }
                }

                /// <summary>
                /// Drains the queue one record at a time, then idles in 500 ms steps until it is
                /// told to stop or the idle limit is reached.
                /// </summary>
                private void SaveRun()
                {
                    int continueAbortCount = 0;
                    while (isAlive == true)
                    {
                        while (saveQueue.Count > 0)
                        {
                            // Work resets the idle counter.
                            continueAbortCount = 0;

                            Thread.Sleep(0);

                            CacheRecord record = null;
                            lock (syncObj)
                            {
                                // The record leaves the map together with the queue, so a later
                                // save for that path creates a new record instead of touching this
                                // one.
                                record = saveQueue.Dequeue();
                                refSaveCache.Remove(record.savePath);
                            }

                            try
                            {
                                // FileMode.Create truncates an existing file. The size is removed
                                // from the total only after a successful write.
                                using (FileStream fs = new FileStream(record.savePath, FileMode.Create))
                                {
                                    fs.Write(record.saveBuff, 0, record.saveBuff.Length);
                                }
                                queueTotalSize -= record.saveBuff.Length;
                            }
                            catch
                            {
                                // A failed write goes back to the queue, up to SaveRetryCounts times,
                                // unless a newer save for that path is already pending; a record
                                // not queued again stops counting in the total.
                                lock (syncObj)
                                {
                                    // With SaveRetryCounts at 10, a record gets at most 11
                                    // attempts; the 11th failure drops it.
                                    if (false == refSaveCache.ContainsKey(record.savePath) && ++record.failCount <= SaveRetryCounts)
                                    {
                                        refSaveCache.Add(record.savePath, record);
                                        saveQueue.Enqueue(record);
                                    }
                                    else
                                    {
                                        queueTotalSize -= record.saveBuff.Length;
                                    }
                                }
                            }
                            // Pauses 10 ms between records.
                            Thread.Sleep(AbortSleepCounts);
                        }

                        // Reached only once the queue is empty.
                        if ((++continueAbortCount) > AbortSleepCounts)
                        {
                            break;
                        }
                        Thread.Sleep(ThreadSleepTime);
                    }
                    // Clearing these lets the next SaveAsync start a fresh writer.
                    thread = null;
                    isAlive = false;
                    runningThreads--;
                }

                /// <summary>
                /// The inner loop still drains the queue before the outer check sees this flag.
                /// </summary>
                public void Abort()
                {
                    isAlive = false;
                }

                /// <summary>
                /// 管理解除
                /// </summary>
                public void Dispose()
                {
                    // Stops the writer immediately instead of letting it drain the queue.
                    if (thread != null)
                    {
                        thread.Abort();
                    }

                    thread = null;
                    isAlive = false;
                }
            }

            #endregion
            //========================================

            private WebClient webClient;      //自身で使う通信クラス.
            /// <summary>
            /// Request URL including the crc query and the mobile query added by
            /// LoadFromCacheOrDownload; null for instances built from cached bytes.
            /// </summary>
            private string urlString;

            /// <summary>
            /// Set only on failure, to the exception text; stays null on success and for cached
            /// instances.
            /// </summary>
            private string errorString;
            /// <summary>
            /// Written last in OnDownloadCompleted, after binaly or errorString, so a poller that
            /// sees true also sees the result. It is volatile because the callback and the poller
            /// may run on different threads.
            /// </summary>
            private volatile bool isWebClientDone = false;

            /// <summary>
            /// Download fraction from 0 to 1.
            /// </summary>
            private float dlProgress;

            private uint valueCRC;             // リソース本体のCRC値.

            // アセットバンドル読み込み用.
            private System.Collections.IEnumerator coroutineAssetLoad = null;
            private AssetBundle loadedAssetBundle = null;
            private byte[] binaly;


            //コンストラクタ
            public CacheWWWC(string url, uint crc = 0, byte[] cachedata = null)
            {
                this.valueCRC = crc;

                // With cachedata, nothing is requested and binaly is a private copy, so the
                // instance is done at once.
                if (cachedata != null)
                {   
                    this.binaly = new byte[cachedata.Length];
                    cachedata.CopyTo(this.binaly, 0);
                }
                else
                {
                    this.urlString = url;
                    this.webClient = new WebClient();
                    // A null Proxy makes WebClient connect directly without looking up a system
                    // proxy.
                    this.webClient.Proxy = null;
                    this.webClient.DownloadDataCompleted += OnDownloadCompleted;
                    this.dlProgress = 0;
                    // ProgressPercentage is divided by 100, so 45 gives 0.45.
                    this.webClient.DownloadProgressChanged +=
                        delegate(object sender, DownloadProgressChangedEventArgs e)
                    {
                        this.dlProgress = e.ProgressPercentage / 100.0f;
                    };
                    // The request starts here in the constructor; the result arrives through
                    // OnDownloadCompleted.
                    this.webClient.DownloadDataAsync(new Uri(this.urlString));
                }
            }

            /// <summary>
            /// Read once when the class is initialized. GetCacheDirPath uses this copy, including
            /// when SaveCache runs inside the download completion callback.
            /// </summary>
            private static string temporaryCachePath = Application.temporaryCachePath;

            // WebClientのコールバック.
            void OnDownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
            {
                // On success, SaveCache sets binaly before it writes the file, so if the write
                // throws, isDone still reports true through binaly.
                if (e.Error == null)
                {
                    this.SaveCache(e.Result);
                }
                else
                {
                    // Stores the full exception string, type name and message included.
                    errorString = e.Error.ToString();    
                }
                 
                // Marks completion for isDone, together with WebClient.IsBusy.
                isWebClientDone = true;
            }

            /// <summary>
            /// アセットバンドル用のロードを開始します.
            /// </summary>
            public Coroutine StartLoadAsset(MonoBehaviour mono)
            {
                // The enumerator is kept so TryLoadAssetBundle can tell a load is running; the
                // coroutine clears it when it finishes.
                this.coroutineAssetLoad = this.CheckAndLoadAssetBundle();
                return mono.StartCoroutine(this.coroutineAssetLoad);
            }

            /// <summary>
            /// アセットバンドルとして読み込み可能か.
            /// </summary>
            private bool CanAssetLoadBundle()
            {
                // Null data, or data shorter than the signature, is not a bundle.
                if (this.binaly == null || this.binaly.Length < AssetBundleHead.Length)
                {
                    return false;
                }

                // Checks the signature from its last byte to its first; any mismatch fails.
                for (int i = AssetBundleHead.Length; i-- > 0; )
                {
                    if (AssetBundleHead[i] != this.binaly[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            // アセットバンドル読み込み用のコルーチン.
            private System.Collections.IEnumerator CheckAndLoadAssetBundle()
            {
                // A previous bundle is unloaded with false, keeping objects already taken from it,
                // before loading again.
                if (!this.CanAssetLoadBundle())
                {
                    yield break;
                }

                //  ロード済みならアンロード.
                if (this.loadedAssetBundle != null)
                {
                    this.loadedAssetBundle.Unload(false);
                    this.loadedAssetBundle = null;
                }

                AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(this.binaly);

                // Polls once per frame.
                while (!request.isDone)
                {
                    yield return null;
                }

                this.loadedAssetBundle = request.assetBundle;
                this.coroutineAssetLoad = null;  //  done!
            }

            // ロード済みのアセットバンドル、つまりWWW.assetBundleをまねたプロパティ.
            // 読み込めてなければnullで返しておく.
            private AssetBundle TryLoadAssetBundle()
            {
                // ロード済みのデータで？.
                if (this.loadedAssetBundle != null)
                {
                    return this.loadedAssetBundle;
                }

                // ロード処理中？.
                if (this.coroutineAssetLoad != null)
                {
                    return this.loadedAssetBundle;    // ロード済み（今はない）ものを返す.
                }

                // アセットバンドルとして読み込めない？.
                if (!this.CanAssetLoadBundle())
                {
                    return null;
                }

                // あまりやりたくないが、
                // 明らかにアセットバンドルで、かつキャッシュなしで読み込みたいというなら
                // 仕方なく同期でロードして返す方向で・・・
                return AssetBundle.LoadFromMemory(this.binaly);
            }

            /// <summary>
            /// 読み込んだWWWクラスをたくさん保持するくらいなら、
            /// 読んで効果しているアセットバンドルとやらだけ保持しておきたい・・・というか、そうする.
            /// </summary>
            public AssetBundle assetBundle
            {
                get
                {
                    // Without a coroutine-loaded bundle, each read of valid data loads
                    // synchronously and does not store the result, so Dispose won't unload it.
                    return this.TryLoadAssetBundle();
                }
            }

            /// <summary>
            /// キャッシュ読み込みの際などに直接呼び出される.
            /// 外部より処理が完了したかを確認する必要がある.
            /// 終了状態にある時はTrue、そうでないときはFalse.
            /// </summary>
            public bool isDone
            {
                get
                {
                    // Cached or downloaded-and-saved instances are done through binaly. A download
                    // counts as done only when WebClient is no longer busy and the callback has
                    // run; a failed download ends with error set and bytes null. The save queue
                    // limits are not consulted here.
                    if (this.binaly != null)
                    {
                        return true;
                    }

                    if (this.webClient != null)
                    {
                        return !this.webClient.IsBusy && isWebClientDone;
                    }

                    // Reached only after Dispose, since every instance starts with either binaly
                    // or a WebClient.
                    return false;
                }
            }

            /// <summary>
            /// 指定されているURLを返す.
            /// </summary>
            public string url
            {
                get
                {
                    // Includes the appended queries, so it differs from the URL passed to
                    // LoadFromCacheOrDownload.
                    return this.urlString;
                }
            }

            /// <summary>
            /// 現在のダウンロードされたサイズを返す.
            /// 値の範囲は0.0から1.0
            /// </summary>
            public float progress
            {
                get
                {
                    if (this.webClient != null)
                    {
                        // Last fraction reported by the progress event; cached instances report 0.
                        return dlProgress;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }

            /// <summary>
            /// 読み込み処理がエラーならば、エラーテキストを返す.
            /// そうでないならばnullを返す.
            /// </summary>
            public string error
            {
                get
                {
                    // Null for cached instances and successful downloads.
                    return errorString;
                }
            }

            public byte[] bytes
            {
                get { return binaly; }
            }

            /// <summary>
            /// バックグラウンドで取得するため、処理途中で破棄すると例外がおきる可能性があります
            /// </summary>
            public void Dispose()
            {
                // Clears the payload, unloads a stored bundle while keeping its loaded objects,
                // and disposes the client.
                this.binaly = null;

                if (this.loadedAssetBundle != null)
                {
                    this.loadedAssetBundle.Unload(false);
                }
                this.loadedAssetBundle = null;

                if (this.webClient != null)
                {
                    this.webClient.Dispose();
                }
                this.webClient = null;
            }

            #region IEnumerator
            public object Current
            {
                get
                {
                    // Yielding this instance exposes the WebClient as Current, or null for cached
                    // or disposed instances.
                    if (this.webClient == null)
                    {
                        return null;
                    }
                    return webClient;
                }
            }

            public bool MoveNext()
            {
                // A coroutine yielding this instance waits while isDone is false.
                return !this.isDone;
            }

            public void Reset()
            {
            }
            #endregion       //IEnumerator

            /// <summary>
            /// CRC 77 gives ".77"; CRC 0 gives ".0".
            /// </summary>
            private static string CRCFileExtension(uint crc)
            {
                return string.Format(".{0}", crc);
            }

            /// <summary>
            /// ダウンロード結果をキャッシュに保存
            /// </summary>
            private void SaveCache(byte[] buff)
            {
                // Runs inside the completion callback. It copies the bytes and writes them
                // synchronously to <cache>/<name>.<crc>, not through the CacheManager queue.
                // UrlToCacheName drops everything from the last '?' of urlString.
                string savePath = GetCacheDirPath(true) + UrlToCacheName(urlString) + CRCFileExtension(this.valueCRC);

                this.binaly = new byte[buff.Length];
                buff.CopyTo(this.binaly, 0);

                using (FileStream cacheFile = new FileStream(savePath, FileMode.Create))
                {
                    cacheFile.Write(buff, 0, buff.Length);
                }
            }


            public static string GetCacheDirPath(bool isMakeDir = true)
            {
                // Always ends in "cache/"; with isMakeDir false the folder is not created.
                string path = temporaryCachePath;
                if (!path.EndsWith("/"))
                {
                    path += "/";
                }
                path += CacheDirName + "/";

                if (isMakeDir && !Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }

            /// <summary>
            /// URLからキャッシュ保存のための名前を取得
            /// </summary>
            public static string UrlToCacheName(string url)
            {
                // "x/y/file.ab?crc=5" gives "file.ab". A URL without '/' or ending in '/' gives an
                // empty name.
                string cacheName = string.Empty;

                int locate;
                if ((locate = url.LastIndexOf("/")) >= 0)
                {
                    cacheName = url.Substring(locate + 1);
                }

                if ((locate = cacheName.LastIndexOf("?")) >= 0)
                {
                    cacheName = cacheName.Substring(0, locate);
                }

                return cacheName;
            }


            // CacheWWWの改造:
            // 不一致ファイルの削除はキャッシュ辞書を使って行う.
            public static CacheWWWC LoadFromCacheOrDownload(string url, int version, uint crc)
            {
                // CRC !=0 なら、CRCでキャッシュ探索
                // CRC ==0 なら、拡張子省略検索で、同じファイル名のファイルが1つだけならその拡張子を使う
                string path = GetCacheDirPath(true) + UrlToCacheName(url);

                string fileCRCExtension = CRCFileExtension(crc);
                string dirName = Path.GetDirectoryName(path);
                string fileName = Path.GetFileName(path);
                // With crc 0, a lone match such as b.bundle.77 supplies ".77"; zero or several
                // matches keep ".0".
                if (crc == 0)
                {
                    string[] fileList = Directory.GetFiles(dirName, fileName + ".*");
                    if ((fileList != null) && (fileList.Length == 1))
                    {
                        fileCRCExtension = Path.GetExtension(fileList[0]);
                    }
                }

                string cachePath = path + fileCRCExtension;
                // The chosen file is read first. UpdateCacheAfterDL then deletes at most one file,
                // the extension previously recorded for this name, instead of every mismatching
                // sibling as CacheWWW does.
                byte[] cacheBuff = CacheManager.GetInstance().Load(cachePath);

                // キャッシュ拡張子を更新し、古いキャッシュを削除
                CacheManager.GetInstance().UpdateCacheAfterDL(fileName, fileCRCExtension);

                // crc値でURLをパラメタライズする
                string crcQuery = "?crc=" + crc.ToString();
                // Only the request URL gets the query; the cache path was already built from the
                // bare name. With crc 77, .../b.bundle becomes .../b.bundle?crc=77 followed by
                // whatever GetMobileQuery returns for that string.
                url += crcQuery;
                url += Quarotor.Common.Network.WWWDef.GetMobileQuery(url);

                // With cached bytes the built URL is not kept, so url returns null.
                return new CacheWWWC(url, crc, cacheBuff);
            }

            /// <summary>
            /// キャッシュファイルをすべて廃棄
            /// </summary>
            public static void CleanCache()
            {
                // Deletes the folder recursively, then retries once after removing its top-level
                // files if it still exists. Exceptions in the try are swallowed.
                string cacheDirPath = GetCacheDirPath(false);

                if (Directory.Exists(cacheDirPath))
                {
                    try
                    {
                        Directory.Delete(cacheDirPath, true);

                        if (Directory.Exists(cacheDirPath))
                        {
                            string[] files = Directory.GetFiles(cacheDirPath);
                            if (files != null && files.Length > 0)
                            {
                                foreach (string file in files)
                                {
                                    File.Delete(file);
                                }
                            }
                            Directory.Delete(cacheDirPath, true);
                        }

                    }
                    catch { }
                }
            }

            /// <summary>
            /// キャッシュファイルが存在するか
            /// </summary>
            public static bool IsAssetExistInCache(string url, int version, uint crc)
            {
                // Checks the disk only, using the crc-0 rule. Pending records and the extension
                // map are not consulted, and nothing is deleted.
                string path = GetCacheDirPath(true) + UrlToCacheName(url);

                string fileCRCExtension = CRCFileExtension(crc);
                string dirName = Path.GetDirectoryName(path);
                string fileName = Path.GetFileName(path);
                if (crc == 0)
                {
                    string[] fileList = Directory.GetFiles(dirName, fileName + ".*");
                    if ((fileList != null) && (fileList.Length == 1))
                    {
                        fileCRCExtension = Path.GetExtension(fileList[0]);
                    }
                }

                string cachePath = path + fileCRCExtension;
                if (File.Exists(cachePath))
                {
                    return true;
                }
                return false;
            }


            //========================================
            #region ABのCRC一覧クラス

            /// <summary>
            /// アセット名とCRCの対応一覧
            /// </summary>
            [Serializable]
            public class AbCrcList : ISerializationCallbackReceiver
            {
                /// <summary>
                /// Parallel lists that Unity serializes, pairing assetNames[i] with crcs[i];
                /// crcDict is the runtime lookup.
                /// </summary>
                public List<string> assetNames;
                public List<uint> crcs;

                private Dictionary<string, uint> crcDict;

                public AbCrcList()
                {
                    assetNames = new List<string>();
                    crcs = new List<uint>();
                }

                /// <summary>
                /// Refreshes the lists from the dictionary when one exists; otherwise the lists are
                /// kept as they are.
                /// </summary>
                public void OnBeforeSerialize()
                {
                    if (this.crcDict != null)
                    {
                        assetNames = new List<string>(this.crcDict.Keys);
                        crcs = new List<uint>(this.crcDict.Values);
                    }
                }

                public void OnAfterDeserialize()
                {
                    // Extra entries in the longer list are ignored, and a repeated name makes Add
                    // throw.
                    int wCount = Math.Min(assetNames.Count, crcs.Count);
                    this.crcDict = new Dictionary<string, uint>(wCount);
                    for (int i = 0; i < wCount; i++)
                    {
                        this.crcDict.Add(this.assetNames[i], this.crcs[i]);
                    }
                }

                /// <summary>
                /// Keeps the given dictionary itself and returns this for chaining.
                /// </summary>
                public AbCrcList SetDictionary(Dictionary<string, uint> dict)
                {
                    this.crcDict = dict;
                    return this;
                }

                /// <summary>
                /// Throws for an unknown key, and throws NullReferenceException if the dictionary
                /// was never set.
                /// </summary>
                public uint GetCRC(string key)
                {
                    return this.crcDict[key];
                }
            }

            #endregion
            //========================================

        }
}
