/*
 * Runs asset downloads one at a time from a FIFO queue, saves each result to disk, and compresses
 * or decompresses files with LZMA in a header-plus-stream layout. Download enqueues an AssetBase.
 * Update, called every frame, starts a coroutine for the head entry, feeds its progress while it
 * runs, and dequeues it once the coroutine sets IsRemoveFromQueueNeed. The coroutine reports back
 * through flags and OnFinished on the AssetBase, and passes zipped files to the entry's
 * decompression. FileCompress and FileDecompress write and read the same layout: five property
 * bytes, an eight-byte original length, then the coded data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SevenZip.Compression.LZMA;

public class DownloadManager : Singleton<DownloadManager>
{

    private UnityEngine.WWW currentDownload;

    private Queue<AssetBase> downloadingQueue = new Queue<AssetBase>();

    protected override void Awake()
    {
        base.Awake();
        // Keeps the single manager and its queue alive across scene loads, so downloads continue
        // when the scene changes.
        DontDestroyOnLoad(gameObject);
    }

    public void Download(AssetBase file)
    {
        // With no network the entry fails at once, and OnFinished runs before this method returns.
        if (!Platform.CheckNetworkAccess())
        {
            file.errorCode = ErrorCode.Failed;
            file.OnFinished();
            return;
        }
        bool have = false;

        // Duplicates are matched by URL against every queued entry, including the head being
        // downloaded, and a matching request is dropped. If the match is the same map entry, the
        // onFinish that AssetManager.GetCar set just before this call replaces the earlier
        // callback.
        foreach (AssetBase asset in downloadingQueue)
        {
            if (asset.url.Equals(file.url))
            {
                have = true;
                break;
            }
        }

        if (!have)
        {
            // Resetting these flags lets an entry that finished or failed earlier be queued again.
            // IsDownloading false is what makes Update start it.
            file.IsDownloading = false;
            file.errorCode = ErrorCode.OK;
            file.IsDownloadSuccess = false;
            file.IsRemoveFromQueueNeed = false;
            downloadingQueue.Enqueue(file);
        }

    }

    public void OnApplicationQuit()
    {
        try
        {
            GamePreferences.Destroy();
            Debug.Log("downloader on application quite: " + this.currentDownload);
            if (this.currentDownload != null)
            {
                // Disposes the in-flight request on quit; any exception in this block is swallowed
                // so that shutdown carries on.
                this.currentDownload.Dispose();
            }

            this.currentDownload = null;
        }
        catch (Exception)
        {
        }
        finally
        {
        }

    }

    public void Update()
    {
        if (downloadingQueue.Count > 0)
        {
            // Only the head is ever worked on, so downloads never overlap. Each frame the head is
            // started, polled for progress, or removed.
            AssetBase file = downloadingQueue.Peek();
            if (file != null)
            {
                if (!file.IsDownloading)
                {
                    file.IsDownloading = true;
                    StartCoroutine(_download(file));
                }
                else
                {
                    if (file.IsRemoveFromQueueNeed)
                    {
                        // Removal comes one frame after the coroutine flags the entry, and the
                        // next entry starts on the frame after that.
                        downloadingQueue.Dequeue();
                    }
                    else
                    {
                        file.UpdateDownloadProgress();
                    }
                }
            }
        }


    }

    private IEnumerator _download(AssetBase file)
    {
        Debug.Log("start download fileurl=[" + file.url + "]");
        WWW www = new WWW(file.url);
        file.downloadProgress = 0f;
        file.downloadThread = www;
        currentDownload = www;
        yield return www;

        // 认为, 服务器给的地址都是好的, 下载应该不会出错, 不需要回退
        if (www.error != null)
        {
            Debug.Log("WWW download had an error:" + www.error);
            www.Dispose();

            currentDownload = null;
            file.errorCode = ErrorCode.Failed;
            file.downloadProgress = 0f;
            file.downloadThread = null;
            file.IsDownloadSuccess = false;
            file.IsRemoveFromQueueNeed = true;

            file.OnFinished();
        }
        else
        {
            Debug.Log("===download finished1: " + file.name + "  " + file.namePathZip + "  " + file.namePath);
            byte[] buffer = www.bytes;
            string savePath = file.IsZipFile ? file.namePathZip : file.namePath;
            System.IO.Stream outStream = null;
            try
            {
                outStream = System.IO.File.Create(savePath);
                outStream.Write(buffer, 0, buffer.Length);
                outStream.Close();
            }
            catch (Exception e)
            {
                // A file that can't be written (disk full, path not writable) fails the download,
                // and no part of it is left to pass for a loaded asset.
                Debug.Log("download could not be saved:" + e.Message);
                if (outStream != null)
                {
                    outStream.Dispose();
                }
                Utils.DeleteFile(savePath);
                www.Dispose();
                currentDownload = null;
                file.errorCode = ErrorCode.Failed;
                file.downloadProgress = 0f;
                file.downloadThread = null;
                file.IsRemoveFromQueueNeed = true;
                file.OnFinished();
                yield break;
            }
            www.Dispose();

            // The version is recorded only after the whole file has been written.
            GamePreferences.Instance.SetDownloadVersion(file.name);


            currentDownload = null; ;
            file.downloadThread = null;
            file.downloadProgress = 1f;
            file.IsDownloadSuccess = true;
            // IsRemoveFromQueueNeed is set before OnFinished or decompression, so Update drops the
            // entry on its next frame either way.
            file.IsRemoveFromQueueNeed = true;

            Debug.Log("===download finished2: " + file.name);

            //step 2: check is need to unzip
            if (file.IsZipFile)
            {
                // For zip files OnFinished is not called here; the coroutine only starts
                // AssetBase's decompression and waits for it to finish.
                StartCoroutine(StartDecompress(file));
            }
            else
            {
                file.OnFinished();
            }
        }
    }

    IEnumerator StartDecompress(AssetBase file)
    {
        file.StartDecompress();
        // Polls once per frame; the coroutine only ends once IsDecompressFinish is set.
        while (true)
        {
            if (file.IsDecompressFinish)
            {
                break;
            }
            yield return null;
        }
    }


}

public class FileCompress
{
    private string srcFileName;
    private string destFileName;
    public FileCompress(string srcFile, string destFile)
    {
        srcFileName = srcFile;
        destFileName = destFile;
    }

    public void CompressFileLZMA()
    {
        Encoder encoder = new Encoder();
        using (System.IO.FileStream srcFile = new System.IO.FileStream(srcFileName, System.IO.FileMode.Open))
        using (System.IO.FileStream destFile = new System.IO.FileStream(destFileName, System.IO.FileMode.Create))
        {
            encoder.WriteCoderProperties(destFile);
            // Writes the uncompressed length as eight bytes after the coder properties, and
            // DoDecompress reads it back with BitConverter.ToInt64 as the output size.
            destFile.Write(System.BitConverter.GetBytes(srcFile.Length), 0, 8);
            encoder.Code(srcFile, destFile, srcFile.Length, -1, null);
            destFile.Flush();
        }
    }
}

public class FileDecompress
{
    private string srcFileName;
    private string destFileName;
    private System.ComponentModel.BackgroundWorker decompressWorker;
    public Action<bool> Finish;
    /// <summary>
    /// Starts true and is only ever set to false, so once a run fails, the instance reports failure
    /// for every later run too.
    /// </summary>
    bool isOk = true;
    public float Progress { get; set; }
    public FileDecompress(string srcFile, string destFile, Action<bool> OnFinish)
    {
        srcFileName = srcFile;
        destFileName = destFile;
        isOk = true;
        Finish = OnFinish;
        Progress = 0;
    }

    public FileDecompress(string srcFile, string destFile)
    {
        srcFileName = srcFile;
        destFileName = destFile;
        isOk = true;
        Finish = null;
    }
    public void Cancel()
    {
        if (decompressWorker != null && decompressWorker.IsBusy)
        {
            // This only requests cancellation; whether decoding stops depends on the decoder,
            // which receives the worker and the event arguments.
            decompressWorker.CancelAsync();
        }
    }
    public void Decompress()
    {
        decompressWorker = new System.ComponentModel.BackgroundWorker();
        decompressWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(DoDecompress);
        decompressWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(DecompressFinish);
        decompressWorker.WorkerSupportsCancellation = true;
        // DoDecompress runs on a background thread, and Finish is invoked from the
        // RunWorkerCompleted handler once it ends.
        decompressWorker.RunWorkerAsync();
    }
    public void DoDecompress(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
        try
        {
            System.ComponentModel.BackgroundWorker worker = sender as System.ComponentModel.BackgroundWorker;
            Decoder decoder = new Decoder();
            System.IO.FileStream srcFile = new System.IO.FileStream(srcFileName, System.IO.FileMode.Open);
            System.IO.FileStream destFile = null;
            try
            {
                destFile = new System.IO.FileStream(destFileName, System.IO.FileMode.Create);
                byte[] properties = new byte[5];
                // The header layout matches CompressFileLZMA: five coder property bytes, then the
                // eight-byte uncompressed length, which is passed to Code as the output size.
                srcFile.Read(properties, 0, 5);
                byte[] fileLengthBytes = new byte[8];
                srcFile.Read(fileLengthBytes, 0, 8);
                long fileLength = BitConverter.ToInt64(fileLengthBytes, 0);
                decoder.SetDecoderProperties(properties);
                decoder.Code(srcFile, destFile, srcFile.Length, fileLength, null, worker, e);
            }
            finally
            {
                if (destFile != null)
                {
                    destFile.Flush();
                    destFile.Close();
                }
                srcFile.Close();
            }
        }
        catch (Exception ex)
        {
            // Errors are caught here rather than left to the worker, so failure reaches
            // DecompressFinish mainly through isOk, and any partial output file is deleted.
            isOk = false;
            Utils.DeleteFile(destFileName);
            Debug.Log("Decompress Erro!" + ex.Message);
        }
    }
    public void DecompressFinish(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
        Debug.Log("DecompressFinish");
        // e.Cancelled is true only when the DoWork handler set e.Cancel, which here can come only
        // from inside the decoder.
        if (e.Cancelled || e.Error != null)
        {
            isOk = false;
        }
        if (Finish != null)
        {
            Finish(isOk);
        }
    }
    public void DecompressFileLZMA()
    {
        // Runs on the calling thread with a null worker and null event arguments, then calls
        // Finish directly.
        DoDecompress(null, null);
        if (Finish != null)
        {
            Finish(isOk);
        }
    }
}
