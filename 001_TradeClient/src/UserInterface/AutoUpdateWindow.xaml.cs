/*
 * Downloads an update archive from the configured HTTP server, shows its progress, unpacks it into
 * a folder under TEMP and hands the copy step to a generated batch file before exiting. Loading
 * the window starts a task that calls DownloadFile, which streams the response on a thread-pool
 * thread and then starts a further task running UnZipFile and then CopyUnzipFileToProgramFolder.
 * These steps share zipFilepath, tempDirectory and filePathList, so the copy step needs UnZipFile
 * to have filled the list first. UI changes go through the Dispatcher or IPRUtil.RunOnUIThread,
 * and a failure shows a message, deletes the archive and exits with code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using IPRUtil = TradeClient.Utils.IPRUtil;

namespace TradeClient.UserInterface
{
    /// <summary>
    /// AutoUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AutoUpdateWindow : Window
    {
        /// <summary>
        /// Registers no Loaded handler, so a window built this way starts no download.
        /// </summary>
        public AutoUpdateWindow()
        {
            InitializeComponent();
        }

        public AutoUpdateWindow(String updateUrl)
        {
            InitializeComponent();
            this.updateUrl = "http://" + IPRConfig.HTTP_SERVER_IP + ":86" + updateUrl;
            this.Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Wires dragging and the exit button, checks the URL, prepares the temp folder and archive
        /// path, then starts the download in a task so the window stays responsive.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.BottomLabel.Content = "版权所有：" + Properties.Resources.MyAppName;
            //窗口可用鼠标拖动
            this.MouseLeftButtonDown += new MouseButtonEventHandler(
                (a, b) => { this.DragMove(); }
            );
            //退出
            this.Cancel.Click += new RoutedEventHandler((a, b) =>
            {
                if (IPRUtil.IsConfirm("确定退出系统", "提示框")) Environment.Exit(0);
            });
            if (String.IsNullOrEmpty(this.updateUrl))
            {
                MessageBox.Show("传入参数非法updateUrl = " + this.updateUrl);
                this.Close();
            }
            else
            {

                // Takes everything after the last slash, so a URL ending in "/" gives an empty
                // name and stops here.
                string fileName = updateUrl.Substring(updateUrl.LastIndexOf("/") + 1);
                if (String.IsNullOrEmpty(fileName))
                {
                    MessageBox.Show("更新失败：下载的文件名为空！");
                    this.Close();
                }
                else
                {
                    // Creates the TEMP\Temp folder on first use; both the downloaded archive and
                    // the extracted files go there.
                    if (this.tempDirectory.Length > 0 && !Directory.Exists(this.tempDirectory))
                    {
                        Directory.CreateDirectory(this.tempDirectory);
                    }
                    this.zipFilepath = Path.Combine(this.tempDirectory, fileName);
                    // Exceptions thrown directly by DownloadFile, such as a failed GetResponse,
                    // land in this catch; the streaming work later runs on its own thread with its
                    // own handler.
                    Task doAutoUpdateTask = new Task(() =>
                    {
                        try
                        {
                            DownloadFile();
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show("Error =>>" + exc.Message);
                            this.CleanUp();
                            Environment.Exit(1);
                        }
                    });
                    doAutoUpdateTask.Start();
                }
            }
        }
        private String updateUrl = "";
        /// <summary>
        /// Root for the archive and extracted files; the batch builder strips this prefix to
        /// rebuild each file's relative path, so it must not change between unzipping and copying.
        /// </summary>
        private String tempDirectory = Environment.GetEnvironmentVariable("TEMP") + "\\Temp";
        private String zipFilepath = "";
        /// <summary>
        /// Full paths of every extracted file, filled by UnZipFile and read by
        /// CopyUnzipFileToProgramFolder.
        /// </summary>
        private List<String> filePathList = new List<String>();

        public void DownloadFile()
        {
            // Checks the program folder because the batch script later copies files into it.
            if (!IPRUtil.HasWritePermissionOnDir(AppDomain.CurrentDomain.BaseDirectory))
            {
                MessageBox.Show("没有文件读写权限，请右键以管理员身份运行！");
                Environment.Exit(1);
            }
            // GetResponse blocks until the headers arrive, and its ContentLength sets the progress
            // bar maximum before any bytes are read.
            WebRequest request = WebRequest.Create(updateUrl);
            WebResponse respone = request.GetResponse();
            this.pgbUpdate.Dispatcher.Invoke(new Action<double>(this.SetProgressMaximum), respone.ContentLength);

            // The body is read on a thread-pool thread, so the caller's catch does not see errors
            // from it; this block handles them itself.
            ThreadPool.QueueUserWorkItem((obj) =>
            {
                Stream Getstream = null;
                Stream Writestream = null;
                try
                {
                Getstream = respone.GetResponseStream();
                Writestream = new FileStream(this.zipFilepath, FileMode.Create);

                long totalDownloadedByte = 0;
                byte[] by = new byte[1024];

                // Reads in 1 KB chunks until Read returns 0, writing each chunk and reporting the
                // running total; e.g. 3000 bytes arriving as 1024, 1024 and 952 report 1024, 2048
                // and 3000.
                int osize = Getstream.Read(by, 0, by.Length);
                while (osize > 0)
                {
                    Writestream.Write(by, 0, osize);
                    totalDownloadedByte = osize + totalDownloadedByte;

                    // Invoke waits for the UI thread, so each chunk's progress is shown before the
                    // next read.
                    this.pgbUpdate.Dispatcher.Invoke(new Action<double>(this.SetProgressBar), totalDownloadedByte);

                    osize = Getstream.Read(by, 0, by.Length);
                }

                Getstream.Close();
                Writestream.Close();

                // These pauses keep the finished bar and then the update panel on screen before
                // extraction starts.
                Thread.Sleep(2000);

                this.LoadPercentLabel.Dispatcher.Invoke(new Action<StackPanel, StackPanel>(this.SwitchPanels), this.DownLoadStackPanel, this.UpdateStackPanel);//显示下载完成
                Thread.Sleep(3000);

                // Extraction and copying run in a new task with their own handler; on success the
                // copy step ends the process.
                Task doZipTask = new Task(() =>
                {
                    try
                    {

                        this.UnZipFile();
                        this.CopyUnzipFileToProgramFolder();
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show("Error =>>" + exc.Message);
                        this.CleanUp();
                        Environment.Exit(1);
                    }
                });
                doZipTask.Start();
                }
                catch (Exception exc)
                {
                    // Either stream may still be null if the failure came before it was opened.
                    if (Writestream != null) Writestream.Close();
                    if (Getstream != null) Getstream.Close();
                    MessageBox.Show("Error =>>" + exc.Message);
                    this.CleanUp();
                    Environment.Exit(1);
                }

            }, null);
        }

        private void SetProgressMaximum(double maxValue)
        {
            this.pgbUpdate.Maximum = maxValue;
        }
        /// <summary>
        /// Shows the percentage rounded to a whole number, e.g. 512 of 2048 bytes gives 25%.
        /// </summary>
        public void SetProgressBar(double value)
        {
            this.pgbUpdate.Value = value;
            this.LoadPercentLabel.Content = "已下载" + (value / this.pgbUpdate.Maximum * 100).ToString("0") + "%";
        }
        /// <summary>
        /// Must run on the UI thread; DownloadFile calls it through the Dispatcher.
        /// </summary>
        private void SwitchPanels(StackPanel hiddenPanel, StackPanel shownPanel)
        {
            hiddenPanel.Visibility = System.Windows.Visibility.Hidden;
            shownPanel.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Extracts each entry under tempDirectory, keeping the archive's folder layout, and
        /// records every file written; errors are rethrown with a prefixed message for the caller's
        /// handler.
        /// </summary>
        private void UnZipFile()
        {
            try
            {
                using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(this.zipFilepath)))
                {

                    ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                    while ((theEntry = zipStream.GetNextEntry()) != null)
                    {

                        // An entry "lib/a.dll" maps to tempDirectory\lib\a.dll, and a top-level
                        // entry maps straight into tempDirectory.
                        String directoryName = Path.Combine(this.tempDirectory, Path.GetDirectoryName(theEntry.Name));
                        String entryFileName = Path.GetFileName(theEntry.Name);
                        String fileName = Path.Combine(directoryName, entryFileName);
                        // create directory
                        if (directoryName.Length > 0 && !Directory.Exists(directoryName))
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        // Entries with no file name are directory entries, so only their folder is
                        // created.
                        if (entryFileName != String.Empty)
                        {
                            this.filePathList.Add(fileName);
                            // write file content
                            using (FileStream streamWriter = File.Create(fileName))
                            {
                                // Copies the current entry in 2 KB blocks; Read returns 0 at the
                                // end of that entry, not at the end of the whole archive.
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = zipStream.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception("解压缩更新包出错：" + exc.Message);
            }
        }

        /// <summary>
        /// Writes killmyself.bat into the program folder, starts it hidden and exits, so the script
        /// can replace files that the running program would otherwise hold open.
        /// </summary>
        private void CopyUnzipFileToProgramFolder()
        {
            String batFilepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "killmyself.bat");
            using (StreamWriter sw = new StreamWriter(batFilepath, false, Encoding.Default))
            {
                String copyText = String.Empty;
                String delText = String.Empty;
                int cfplCount = this.filePathList.Count();
                for (int i = 0; i < cfplCount; i++)
                {
                    // Strips the temp prefix and then the file name to get the target folder, e.g.
                    // tempDirectory\lib\a.dll gives \lib\, so xcopy writes into the program
                    // folder's lib subfolder.
                    String relPath = this.filePathList[i].Substring(this.tempDirectory.Length);
                    copyText += String.Format(
                        "xcopy /y/v \"{0}\" \"{1}\" \r\n                        ", this.filePathList[i],
                        AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\') + relPath.Substring(0, relPath.Length - Path.GetFileName(relPath).Length)
                        );
                    delText += String.Format("del /f/q \"{0}\" \r\n                        ", this.filePathList[i]);
                }
                // The script retries deleting the program executable until Windows no longer holds
                // it locked by this process, then copies the files, deletes the archive and the
                // extracted files, starts the program and finally deletes itself.
                String noteStr = String.Format(
                       "     \r\n" +
                       "                        @echo off\r\n" +
                       "                        :selfkill\r\n" +
                       "                        attrib -a -r -s -h \"{0}\"\r\n" +
                       "                        del \"{0}\"\r\n" +
                       "                        if exist \"{0}\" goto selfkill\r\n" +
                       "                        {2}\r\n" +
                       "                        del /f/q \"{1}\"\r\n" +
                       "                        {4}\r\n" +
                       "                        rd \"{1}\" \r\n" +
                       "                        start {0}\r\n" +
                       "                        del %0",
                      // .NET 上 FriendlyName 是不带 .exe 的程序名；批处理要删得掉正在运行的程序文件（即进程已退出）才复制
                      AppDomain.CurrentDomain.FriendlyName + ".exe",
                        this.zipFilepath,
                        copyText,
                        Directory.GetCurrentDirectory(),
                        delText
                      );
                sw.WriteLine(noteStr);
            }
            // The working directory is the program folder, so the script's bare executable name
            // resolves there.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(batFilepath)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden
            });//隐藏调用执行批处理文件
            // Exiting releases the executable so the script's delete loop can get past it.
            Environment.Exit(0);
        }

        /// <summary>
        /// Runs on the UI thread because the window must be closed there; removes the partial or
        /// complete archive first.
        /// </summary>
        private void CleanUp()
        {
            IPRUtil.RunOnUIThread(() =>
            {
                if (File.Exists(this.zipFilepath))
                {
                    File.Delete(this.zipFilepath);
                }
                this.Close();
            });
        }

    }
}
