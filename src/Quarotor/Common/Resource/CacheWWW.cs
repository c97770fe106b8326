/*
 * Downloads a URL with Unity's WWW, or wraps bytes that were already read from the disk cache, and
 * exposes the result through WWW-like members (isDone, error, bytes, assetBundle) and an
 * IEnumerator that a coroutine can yield on. LoadFromCacheOrDownload builds a cache path from the
 * URL's last segment plus a CRC extension. It asks the shared CacheManager for bytes (pending
 * writes first, then the file), deletes sibling files with other extensions and constructs the
 * instance. When a download has finished, reading isDone copies the bytes and hands that copy to
 * CacheManager.SaveAsync, whose background thread writes queued records to disk. The save queue's
 * size and count limits make isDone hold back instances that have no bytes yet.
 */
using System;
using System.IO;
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
        public class CacheWWW : IDisposable, IEnumerator
        {
            /// <summary>
            /// Subfolder under Application.temporaryCachePath that GetCacheDirPath appends and
            /// CleanCache deletes.
            /// </summary>
            public const string CacheDirName = "cache";  //キャッシュ用フォルダ
            private const int CRCByteLength = 4;
            /// <summary>
            /// Signature that CanAssetLoadBundle compares against the first bytes of the payload;
            /// only data that starts with every one of these bytes is treated as an asset bundle.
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
                /// Milliseconds that SaveRun sleeps between checks of an empty queue.
                /// </summary>
                private const int ThreadSleepTime = 500;
                /// <summary>
                /// SaveRun uses this in two ways: as the number of idle checks after which the
                /// thread exits, and as the milliseconds slept after each write. With
                /// ThreadSleepTime at 500, an idle thread breaks out on its 11th consecutive empty
                /// check, after about 5 seconds of sleeping.
                /// </summary>
                private const int AbortSleepCounts = 10;
                /// <summary>
                /// A failed write is tried again at most this many times before its record is dropped.
                /// </summary>
                private const int SaveRetryCounts = 10;

                /// <summary>
                /// Single instance shared by every CacheWWW, created on the first GetInstance call
                /// without a lock.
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
                /// Records waiting to be written, in order. refSaveCache maps each queued path to
                /// its record, so Load can serve bytes before they reach disk and SaveAsync can
                /// replace a pending buffer instead of queuing the path twice. Both collections are
                /// changed only while syncObj is held.
                /// </summary>
                private volatile Queue<CacheRecord> saveQueue = new Queue<CacheRecord>();
                private volatile Dictionary<string, CacheRecord> refSaveCache = new Dictionary<string, CacheRecord>();

                private object syncObj = new object();
                /// <summary>
                /// Sum of the lengths of buffers that are queued and not yet written or dropped. It
                /// is adjusted with Interlocked by both SaveAsync and SaveRun. The default limits
                /// are 10 * 1024 * 1024 = 10485760 bytes and 10 records, and both setters turn zero
                /// or negative values into 1.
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

                public bool isSaveLimit
                {
                    // True when either limit is exceeded, and only strictly: for example 11 queued
                    // records or 10485761 queued bytes, while 10 records or exactly 10485760 bytes
                    // still return false.
                    get { return (queueTotalSize > QueueLimitSize) || ((saveQueue.Count > queueLimitCount)); }
                }


                /// <summary>
                /// Counters read through CacheWWW.RunningThreads and KillThreads. runningThreads
                /// goes up for each thread started and down at the end of SaveRun; killThreads
                /// counts threads aborted in order to be replaced.
                /// </summary>
                public int runningThreads = 0;
                public int killThreads = 0;
                /// <summary>
                /// isAlive keeps the SaveRun loop going. thread holds the current writer and is set
                /// back to null by SaveRun when it ends.
                /// </summary>
                private volatile bool isAlive = false;
                private volatile Thread thread = null;

                private CacheManager()
                {
                }

                /// <summary>
                /// キャッシュを読み込む（保存待ちのキャッシュを優先）
                /// </summary>
                /// <returns>読み込んだデータ、なければnull</returns>
                public byte[] Load(string path)
                {
                    // A pending record wins over the file on disk, because the file may still hold
                    // older bytes or not exist yet. The array returned is the record's own buffer,
                    // not a copy.
                    lock (syncObj)
                    {
                        CacheRecord pending;
                        if (refSaveCache.TryGetValue(path, out pending))
                        {
                            // 保存待ちのキャッシュ
                            return pending.saveBuff;
                        }
                    }

                    // A missing file, a zero-length file and a file that cannot be opened all give
                    // null, which the caller treats as no cache.
                    byte[] retBytes = null;
                    if (File.Exists(path))
                    {
                        try
                        {
                            // Read-only, and sharing only reads: a file the writer thread has open
                            // throws here instead of being read half written.
                            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                // The length is cast to int and read into a single array. The loop
                                // repeats Read because one call may return fewer bytes than asked
                                // for, and each pass asks for the remaining count at the running
                                // offset: a 10-byte file read as 6 and then 4 bytes fills offsets
                                // 0-5, then 6-9.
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

                /// <summary>
                /// バックグラウンドスレッドでキャッシュを保存する
                /// </summary>
                public void SaveAsync(string path, byte[] buff)
                {
                    // Under the lock, a path that is already waiting has its buffer swapped and
                    // the total corrected, so the queue keeps one record per path and the newest
                    // bytes win. For example, replacing a pending 300-byte buffer with 500 bytes
                    // raises the total by 200.
                    CacheRecord record = null;
                    lock (syncObj)
                    {
                        if (refSaveCache.TryGetValue(path, out record))
                        {
                            // 保存待ちのキャッシュ --> 更新
                            Interlocked.Add(ref queueTotalSize, -record.saveBuff.Length);
                            record.saveBuff = buff;
                            Interlocked.Add(ref queueTotalSize, buff.Length);
                            return;
                        }

                        // A new path is added to both the map and the queue, and the total grows
                        // by its length.
                        record = new CacheRecord(path, buff);
                        Interlocked.Add(ref queueTotalSize, buff.Length);
                        refSaveCache.Add(path, record);
                        saveQueue.Enqueue(record);
                    }

                    // Outside the lock, a writer is started when none is running, when the last
                    // one has exited, or when one has been told to stop. A thread object still
                    // referenced is aborted and counted in killThreads before the new one starts.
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
                        // As a background thread it does not keep the process running when the
                        // application exits.
                        thread.IsBackground = true;
                        thread.Start();
                    }
                }

                /// <summary>
                /// One queued write: the target path, the bytes to write, and how many attempts to
                /// write them have failed.
                /// </summary>
                private class CacheRecord
                {
                    public string savePath;
                    public byte[] saveBuff;
                    public int failCount;
                    public CacheRecord(string path, byte[] buff) { savePath = path; saveBuff = buff; }
                }

                /// <summary>
                /// Writer loop. It drains the queue one record at a time, then idles in 500 ms
                /// sleeps until isAlive is cleared or the queue has stayed empty for the count set
                /// by AbortSleepCounts.
                /// </summary>
                private void SaveRun()
                {
                    int continueAbortCount = 0;
                    while (isAlive == true)
                    {
                        while (saveQueue.Count > 0)
                        {
                            // Any work resets the idle counter, so the exit countdown starts over
                            // after each batch is drained.
                            continueAbortCount = 0;

                            Thread.Sleep(0);

                            CacheRecord record = null;
                            // The record leaves the map in the same step as it leaves the queue.
                            // From then on, a SaveAsync for the same path queues a new record
                            // instead of changing this one while it is being written.
                            lock (syncObj)
                            {
                                record = saveQueue.Dequeue();
                                refSaveCache.Remove(record.savePath);
                            }

                            try
                            {
                                // FileMode.Create truncates an existing file, so a rewrite
                                // replaces the old contents. The size is removed from the total
                                // only after a successful write.
                                using (FileStream fs = new FileStream(record.savePath, FileMode.Create))
                                {
                                    fs.Write(record.saveBuff, 0, record.saveBuff.Length);
                                }
                                Interlocked.Add(ref queueTotalSize, -record.saveBuff.Length);
                            }
                            catch
                            {
                                // A failed write is queued again at the back, up to SaveRetryCounts
                                // times. A record given up, or dropped in favour of a newer save for
                                // the same path that arrived meanwhile, stops counting in the total.
                                lock (syncObj)
                                {
                                    // failCount is raised only when no newer record for the path
                                    // is pending. With SaveRetryCounts at 10, a record gets at
                                    // most 11 write attempts: the first and 10 retries. The 11th
                                    // failure gives 11 > 10 and the record is dropped.
                                    if (false == refSaveCache.ContainsKey(record.savePath) && ++record.failCount <= SaveRetryCounts)
                                    {
                                        refSaveCache.Add(record.savePath, record);
                                        saveQueue.Enqueue(record);
                                    }
                                    else
                                    {
                                        Interlocked.Add(ref queueTotalSize, -record.saveBuff.Length);
                                    }
                                }
                            }
                            // After each record the thread sleeps 10 ms, reusing AbortSleepCounts
                            // as milliseconds, before taking the next one.
                            Thread.Sleep(AbortSleepCounts);
                        }

                        // Reached only once the queue is empty.
                        if ((++continueAbortCount) > AbortSleepCounts)
                        {
                            break;
                        }
                        Thread.Sleep(ThreadSleepTime);
                    }
                    // Clearing both fields makes the next SaveAsync start a new writer.
                    thread = null;
                    isAlive = false;
                    runningThreads--;
                }

                /// <summary>
                /// Only asks the loop to stop. The inner loop does not check isAlive, so whatever
                /// is queued is still written before the outer check ends the thread.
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
                    // Unlike Abort, this stops the thread immediately instead of letting it drain
                    // the queue.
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

            private CacheManager cacheManager; //キャッシュ読み書き用の管理クラス
            /// <summary>
            /// Null when the instance was built from cached bytes. In that case url, error and
            /// Current return null and progress returns 0.
            /// </summary>
            private WWW www;                  //自身で使うwwwクラス.

            /// <summary>
            /// Becomes the numeric extension of the saved cache file.
            /// </summary>
            private uint valueCRC;             // リソース本体のCRC値.

            // アセットバンドル読み込み用.
            private System.Collections.IEnumerator coroutineAssetLoad = null;
            /// <summary>
            /// Set when the StartLoadAsset coroutine finishes. A bundle loaded synchronously by
            /// TryLoadAssetBundle is returned without being stored here, so Dispose does not unload
            /// it.
            /// </summary>
            private AssetBundle loadedAssetBundle = null;
            /// <summary>
            /// The payload: a private copy of either the cached bytes or the downloaded bytes. A
            /// non-null value means the instance is done.
            /// </summary>
            private byte[] binaly;

            //コンストラクタ
            public CacheWWW(string url, uint crc = 0, byte[] cachedata = null)
            {
                this.valueCRC = crc;

                // With cachedata, no request is made and the instance is done at once. The bytes
                // are copied, so later changes to the caller's array, which may be a pending
                // CacheManager buffer, don't reach binaly.
                if (cachedata != null)
                {
                    this.binaly = new byte[cachedata.Length];
                    cachedata.CopyTo(this.binaly, 0);
                }
                else
                {
                    this.www = new WWW(url);
                }
                // Every instance uses the one shared CacheManager.
                cacheManager = CacheManager.GetInstance();

            }

            /// <summary>
            /// These static diagnostics read the shared manager and create it if it does not exist
            /// yet.
            /// </summary>
            public static int RunningThreads
            {
                get
                {
                    return CacheManager.GetInstance().runningThreads;
                }
            }
            public static int KillThreads
            {
                get
                {
                    return CacheManager.GetInstance().killThreads;
                }
            }
            public static int QueueCount
            {
                get
                {
                    return CacheManager.GetInstance().QueueCount;
                }
            }
            public static int QueueSize
            {
                get
                {
                    return CacheManager.GetInstance().QueueSize;
                }
            }

            /// <summary>
            /// アセットバンドル用のロードを開始します.
            /// </summary>
            public Coroutine StartLoadAsset(MonoBehaviour mono)
            {
                // The enumerator is kept so that TryLoadAssetBundle can see that a load is in
                // progress. The coroutine clears it when it completes.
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

                // Compares from the last signature byte down to the first; any mismatch fails.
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
                // A bundle loaded earlier is unloaded with false, which keeps objects already
                // taken from it, before the new asynchronous load starts.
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

                // Polls once per frame until the request finishes.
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
                    // When no coroutine has loaded the bundle, each read that passes the signature
                    // check loads it synchronously again from binaly.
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
                    // While the shared save queue is over its limit, an instance without its bytes
                    // reports not done and waits for the queue to drain.
                    if (this.cacheManager.isSaveLimit == true && this.binaly == null)
                    {
                        return false;
                    }

                    // Cached data, or data already saved by an earlier poll, means done.
                    if (this.binaly != null)
                    {
                        return true;
                    }

                    if (this.www == null)
                    {
                        return false;
                    }

                    // On the first poll after a successful download, SaveCache copies the bytes
                    // into binaly and queues the disk write; later polls return true through the
                    // check above. The download reaches the cache only through this getter or
                    // MoveNext. A failed request never fills binaly, so it reports WWW's isDone
                    // while error holds the message.
                    if (this.www.isDone && (binaly == null) && (string.IsNullOrEmpty(this.www.error)))
                    {
                        SaveCache();
                    }
                    return this.www.isDone;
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
                    if (this.www == null)
                    {
                        return null;
                    }
                    return this.www.error;
                }
            }

            /// <summary>
            /// 指定されているURLを返す.
            /// </summary>
            public string url
            {
                get
                {
                    if (this.www == null)
                    {
                        return null;
                    }
                    return this.www.url;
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
                    // Cached instances report 0, not 1.
                    if (this.www != null)
                    {
                        return this.www.progress;
                    }
                    else
                    {
                        return 0;
                    }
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
                // A write already queued in CacheManager keeps its own reference to the buffer, so
                // it still proceeds after binaly is cleared here.
                this.binaly = null;

                if (this.loadedAssetBundle != null)
                {
                    this.loadedAssetBundle.Unload(false);
                }
                this.loadedAssetBundle = null;

                if (this.www != null)
                {
                    this.www.Dispose();
                }
                this.www = null;
            }

            #region IEnumerator
            public object Current
            {
                get
                {
                    // Yielding this instance hands the WWW to the coroutine scheduler as Current,
                    // or null for cached instances.
                    if (this.www == null)
                    {
                        return null;
                    }
                    return www;
                }
            }

            public bool MoveNext()
            {
                // A coroutine that yields this instance keeps waiting while this returns true, and
                // each call can trigger SaveCache through isDone.
                return !this.isDone;
            }

            public void Reset()
            {
            }
            #endregion       //IEnumerator

            /// <summary>
            /// For example CRC 12345 gives ".12345" and CRC 0 gives ".0".
            /// </summary>
            private static string CRCFileExtension(uint crc)
            {
                return string.Format(".{0}", crc);
            }

            /// <summary>
            /// ダウンロード結果をキャッシュに保存
            /// </summary>
            private void SaveCache()
            {
                // Only a finished, error-free request is saved.
                if (this.www == null || !this.www.isDone || !string.IsNullOrEmpty(this.www.error))
                {
                    return;
                }

                // The path is the cache folder, then the last URL segment without its query, then
                // the CRC extension. A URL ending in /data/b.bundle?v=1 with CRC 7 gives
                // <cache>/b.bundle.7.
                string savePath = GetCacheDirPath() + UrlToCacheName(www.url) + CRCFileExtension(this.valueCRC);
                byte[] wwwBuff = this.www.bytes;

                // The queued buffer is this same copy, so Load on a pending path returns binaly's
                // array.
                this.binaly = new byte[wwwBuff.Length];
                wwwBuff.CopyTo(this.binaly, 0);

                cacheManager.SaveAsync(savePath, binaly);
            }


            public static string GetCacheDirPath(bool isMakeDir = true)
            {
                // The result always ends with the cache folder and a slash, as in
                // <temporaryCachePath>/cache/. With isMakeDir false the folder is not created,
                // which CleanCache relies on.
                string path = Application.temporaryCachePath;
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
                // Keeps the text after the last '/' and then cuts it at the last '?'. For example
                // "x/y/file.ab?v=3" gives "file.ab". A URL with no '/', or one ending in '/',
                // gives an empty name.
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


            public static CacheWWW LoadFromCacheOrDownload(string url, int version, uint crc)
            {
                // CRC !=0 なら、CRCでキャッシュ探索
                // CRC ==0 なら、拡張子省略検索で、同じファイル名のファイルが1つだけならその拡張子を使う
                string path = GetCacheDirPath() + UrlToCacheName(url);

                string fileCRCExtension = CRCFileExtension(crc);
                string dirName = Path.GetDirectoryName(path);
                string fileName = Path.GetFileName(path);
                // With crc 0, a single file named <name>.<anything> supplies its extension; with
                // zero or several matches the ".0" extension stays. If only b.bundle.77 exists,
                // the lookup uses b.bundle.77.
                if (crc == 0)
                {
                    string[] fileList = Directory.GetFiles(dirName, fileName + ".*");
                    if ((fileList != null ) && (fileList.Length == 1))
                    {
                        fileCRCExtension = Path.GetExtension(fileList[0]);
                    }
                }

                string cachePath = path + fileCRCExtension;
                // Null here makes the new instance download.
                byte[] cacheBuff = CacheManager.GetInstance().Load(cachePath);

                // 不一致ファイルは消しちゃえ
                string[] cacheFileList = Directory.GetFiles(dirName, fileName + ".*");
                // Every file for this name whose path doesn't end with the chosen extension is
                // deleted, even when the load above found nothing. Asking for CRC 5 removes
                // b.bundle.4. With crc 0 and several candidates, everything except a ".0" file is
                // removed.
                foreach (string cacheFile in cacheFileList)
                {
                    if (cacheFile.EndsWith(fileCRCExtension) == false)
                    {
                        File.Delete(cacheFile);
                    }
                }

                // Non-null cacheBuff makes the instance done immediately; null starts a download.
                return new CacheWWW(url, crc, cacheBuff);
            }

            /// <summary>
            /// キャッシュファイルをすべて廃棄
            /// </summary>
            public static void CleanCache()
            {
                // Deletes the folder recursively. If it still exists afterwards, deletes its
                // top-level files and tries once more. Exceptions inside the try are swallowed.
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
                // Uses the same path and crc-0 rule as LoadFromCacheOrDownload but only tests that
                // the file exists. Records queued and not yet on disk count as absent, and nothing
                // is deleted.
                string path = GetCacheDirPath() + UrlToCacheName(url);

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
                /// Serialized form made of parallel lists: entry i of assetNames pairs with entry i
                /// of crcs. crcDict is the runtime lookup built from them.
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
                /// Refreshes the lists from the dictionary before serializing; without a dictionary
                /// the lists are saved as they are.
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
                    // Entries beyond the shorter list are ignored, so 3 names and 2 CRCs give a
                    // 2-entry dictionary. A repeated name makes Add throw.
                    int wCount = Math.Min(assetNames.Count, crcs.Count);
                    this.crcDict = new Dictionary<string, uint>(wCount);
                    for (int i = 0; i < wCount; i++)
                    {
                        this.crcDict.Add(this.assetNames[i], this.crcs[i]);
                    }
                }

                /// <summary>
                /// Keeps the caller's dictionary itself, not a copy, and returns this so calls can
                /// be chained.
                /// </summary>
                public AbCrcList SetDictionary(Dictionary<string, uint> dict)
                {
                    this.crcDict = dict;
                    return this;
                }

                /// <summary>
                /// Throws KeyNotFoundException for an unknown key, and NullReferenceException if
                /// neither deserialization nor SetDictionary has set the dictionary.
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
