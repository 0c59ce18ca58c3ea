/*
 * Downloads queued URLs to local files on a background thread, using a small pool of WebClient
 * instances. AddTask appends to taskList under its lock. Run, started by Start, polls that list
 * every 10 ms, takes tasks in arrival order and hands each one to an idle client as an
 * asynchronous download, with the task as user state. On completion, the shared handler records
 * the URL and its save path in FinishedTask, which callers read to see which downloads have ended.
 * Stop aborts the polling thread but leaves queued tasks and started downloads in place.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.ComponentModel;
using System.Security.Cryptography;

namespace Uninstaller
{
    // 下载资源
    public struct DownloadTask
    {
        public string URL;
        public string SaveFile;
    }
    class ResourceDownloader
    {
        private const int maxWorkerCount = 3;

        private Thread workThread = null;

        private List<DownloadTask> taskList = new List<DownloadTask>();
        private List<WebClient> workerList = new List<WebClient>();

        /// <summary>
        /// Keyed by URL, so a URL downloaded twice keeps the first save path; readers should lock
        /// on this dictionary as the completion handler does.
        /// </summary>
        public Dictionary<string, string> FinishedTask = new Dictionary<string, string>();
        public ResourceDownloader()
        {
            InitWorker();
        }

        /// <summary>
        /// The finalizer stops the polling thread if Stop was never called.
        /// </summary>
        ~ResourceDownloader()
        {
            Stop();
        }
        // 初始化workre
        private void InitWorker()
        {
            for (int i = 0; i < maxWorkerCount; i++)
            {
                WebClient worker = new WebClient();
                worker.DownloadFileCompleted += new AsyncCompletedEventHandler(worker_DownloadFileCompleted);
                workerList.Add(worker);
            }
        }

        //获取一个空闲的worker
        private WebClient GetWorker()
        {
            WebClient worker = null;
            foreach (WebClient client in workerList)
            {
                if (!client.IsBusy)
                {
                    worker = client;
                    break;
                }
            }
            // When all pooled clients are busy, a fresh client gets the same handler and joins
            // workerList for later tasks, so downloads can exceed maxWorkerCount at once.
            if (worker == null)
            {
                worker = new WebClient();
                worker.DownloadFileCompleted += new AsyncCompletedEventHandler(worker_DownloadFileCompleted);	
                workerList.Add(worker);
            }
            return worker;
        }
        //worker下载完一个后触发的事件
        void worker_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            lock (FinishedTask)
            {
                // UserState is the DownloadTask passed to DownloadFileAsync in Run.
                DownloadTask task = (DownloadTask)e.UserState;
                if (!FinishedTask.ContainsKey(task.URL))
                {
                    FinishedTask.Add(task.URL, task.SaveFile);
                }
            }
        }
        // 线程核心
        private void Run()
        {
            while (true)
            {
                if (taskList.Count > 0)
                {
                    // AddTask adds from other threads under the same lock.
                    DownloadTask task;
                    lock (taskList)
                    {
                        task = taskList[0];
                        taskList.RemoveAt(0);
                    }
                    // A null or empty URL is dropped without a download or a FinishedTask entry.
                    if (string.IsNullOrEmpty(task.URL))
                    {
                        continue;
                    }
                    WebClient worker = GetWorker();
                    try
                    {
                        // The call returns at once; new Uri throws on a malformed URL, and the
                        // catch drops that task without a FinishedTask entry.
                        worker.DownloadFileAsync(new Uri(task.URL), task.SaveFile, task);
                    }
                    catch { }
                }
                // Without this pause, an empty queue would spin the thread at full CPU.
                Thread.Sleep(10);
            }
        }
        //增加任务
        public void AddTask(DownloadTask task)
        {
            lock (taskList)
            {
                taskList.Add(task);
            }
        }
        //开始
        public void Start()
        {
            // A second Start while the thread is running does nothing.
            if (workThread == null)
            {
                workThread = new Thread(Run);
                workThread.IsBackground = true;
                workThread.Start();
            }
        }
        //停止
        public void Stop()
        {
            if (workThread != null)
            {
                workThread.Abort();
                // Clearing the field lets a later Start create a fresh thread, which resumes with
                // the tasks still queued.
                workThread = null;
            }
        }
    }
}
