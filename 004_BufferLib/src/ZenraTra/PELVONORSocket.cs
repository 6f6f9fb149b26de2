using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.Runtime.CompilerServices;

using System.Threading;

using BufferLib;


namespace ZenraTra
{
    /// <summary>
    /// Socket Event Handler
    /// </summary>
    public class PELVONORSocket
    {
        /// <summary>
        /// Status of TCP connection/disconnection
        /// </summary>
        public enum SockSatus
        {
            Status_None = 0,
            Status_Connectting = 1,
            Status_Connectted = 2,
            Status_Reconnect = 3,
            Status_Disconnectted = 4
        };

        #region ------------event defination
        //connect callback
        public delegate void delSocketConnected(bool isConnected);
        public delegate void delSocketDataArrival(byte[] data);
        public delegate void delSocketDisconnected(int port);

        public delSocketConnected socketConnected;
        public delSocketDataArrival socketDataArrival;
        public delSocketDisconnected socketDisconnected;
        #endregion



        #region ----------------properties
        public Socket theSocket;
        private string strIpAddress;
        private int iPort;
        private bool bAlive;
        /// <summary>
        /// Static, so a change applies to every instance.
        /// </summary>
        public static int BULL_SOCKET_BUFFER_LEN = 1400;

        //socket connecting/connected status
        public SockSatus SocketStatus;
        //heat beat packet interval
        public int CheckHeartBeatTimeCnt ;
        private string strError;

        private ManualResetEvent TimeoutObject;
        private bool timedOut;
        private Object thisLock = new Object();
        private Object theRLock = new Object();
        ///isAsynConnectted is used to rcord whether socket
        /// connected to the server with asyn way
        private bool isAsynConnectted = false;
        //buffer of the received data, used to split and join packages
        private BinaryBuffer pkgProcessor;
        //heart beat packet to send
        public byte[] HeartBeatBuff;
        //heart beat thread
        private Thread oHB;
        //receiving thread
        private Thread oData;
        #endregion

        //Constructor TCPClient
        public PELVONORSocket(String strIp, int iPort)
        {
            bAlive = true;
            // The heartbeat interval is in seconds, and CloseSocket uses it as a pause too.
            CheckHeartBeatTimeCnt = 10;
            //prepare for timeout event
            TimeoutObject = new ManualResetEvent(false);
            //assign this-status lock object
            thisLock = new Object();
            //assign this-evnet lock object
            theRLock = new Object();
            pkgProcessor = new BinaryBuffer();
            //assign socekt RemoteEndPoint
            strIpAddress = strIp;
            this.iPort = iPort;
        }

        //@ft:	---> send heart beat to the service provider
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void SendHeartBeat()
        {
            Send2(HeartBeatBuff);
        }

        //@ft:	---> heart beat thread
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void TransmitHeartBeatPkg()
        {
            // The buffer is captured once when the thread starts, so later changes to
            // HeartBeatBuff are not sent. If it is null, Send2 returns false on every pass and the
            // link is treated as broken.
            byte[] bufToSend = HeartBeatBuff;
            bool isCorrectSend = false;

            while (bAlive)
            {
                //transmit packet every CheckHeartBeatTimeCnt seconds
                Thread.Sleep(CheckHeartBeatTimeCnt * 1000);
                // Checked again after the sleep so a shutdown during the wait neither sends nor
                // reports a disconnect.
                if (!bAlive) return;

                isCorrectSend = Send2(bufToSend);
                if (isCorrectSend) continue;

                isAsynConnectted = false;
                //the connection break is already being processed
                if (timedOut) continue;

                // Set before closing so that later failed sends do not report the same break
                // again. Only connectExCallback clears it.
                timedOut = true;
                // The wait loop below ends when a connect callback runs, which needs a new
                // connect through Reconnect or StartConnectToServer, or on shutdown (bAlive).
                if (bAlive)
                {
                    //close the socket and notify the connection break
                    CloseAndNotifyDisconnected();
                }

                //wait for the connect callback to reset the flag
                while (timedOut && bAlive)
                {
                    Thread.Sleep(2000);
                }
                Thread.Sleep(1000);
            }
        }

        //@ft:	---> close the socket and notify the connection break
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseAndNotifyDisconnected()
        {
            // CloseSocket sleeps CheckHeartBeatTimeCnt seconds, so socketDisconnected fires that
            // much later, on the calling thread.
            CloseSocket();
            if (socketDisconnected != null)
            {
                socketDisconnected(iPort);
            }
        }

        //@ft:	---> thread to test whether the connection is still alive by heart beat packets
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AutoReconnect()
        {
            byte[] bufToSend = HeartBeatBuff;
            bool isCorrectSend = false;

            while (bAlive)
            {
                //transmit packet every CheckHeartBeatTimeCnt seconds
                Thread.Sleep(CheckHeartBeatTimeCnt * 1000);

                isCorrectSend = Send2(bufToSend);
                if (isCorrectSend) continue;

                isAsynConnectted = false;
                if (timedOut) continue;

                timedOut = true;
                //wait for the connect callback to reset the flag
                while (timedOut)
                {
                    Thread.Sleep(2000);
                }
                Thread.Sleep(1000);
            }
        }
 
        //@ft:    ---> connect to the server
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void StartConnectToServer()
        {
            Connect2Server();
        }

        //@ft:    ---> send function
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool Send2(byte[] buffer)
        {
            return SendByteData(buffer);
        }

        //@ft:	---> To send the date to the GSP server
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool SendByteData(byte[] data)
        {
            if (data == null) return false;

            bool rs = true;

            try
            {
                // Any exception here, including one from a null theSocket, becomes false, and its
                // text is kept in strError.
                int len = theSocket.Send(data);

                if (len < 1)
                    rs = false;
            }
            catch (Exception ex)
            {
                strError = ex.ToString();
                rs = false;
            }

            return rs;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool Reconnect()
        {
            this.SocketStatus = PELVONORSocket.SockSatus.Status_Disconnectted;

            // Clears any partial package from the old connection so it is not joined with data
            // from the new one.
            pkgProcessor.Clear();

            isAsynConnectted = false;
            return Connect2Server();
        }


        //@ft: ---> close the socket connection
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void ShutDownSocket()
        {
            // Cleared first so the worker loops exit when closing the socket wakes them.
            bAlive = false;

            try
            {
                if (theSocket != null)
                {
                    //close the socket connection
                    theSocket.Shutdown(SocketShutdown.Both);
                    theSocket.Disconnect(true);
                    theSocket.Close();
                    theSocket = null;
                }

                //kill ReadData and HB thread
                oData.Abort();
                oData = null;
                oHB.Abort();
                oHB = null;
            }
            catch (Exception ex) {
                theSocket = null;
            }
            finally
            {
                oData = null;
                oHB = null;
                theSocket = null;
            }
        }

        //@ft: ---> close the socket connection
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void CloseSocket()
        {
            try
            {
                    if (theSocket != null)
                    {
                        //close the socket connection
                        theSocket.Shutdown(SocketShutdown.Both);
                        theSocket.Disconnect(true);
                        theSocket.Close();
                        theSocket = null;
                    }
            }
            catch (Exception ex) {
                theSocket = null;
            }
            finally
            {
                theSocket = null;
                //wait for the other thread to close the socket connection
                Thread.Sleep(CheckHeartBeatTimeCnt * 1000);
            }

        }


        //＠ft：test whether the socket is connected
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool IsSocketPartlyConnected()
        {
            bool blockingState = theSocket.Blocking;

            try
            {
                byte[] tmp = new byte[1];

                // A zero-byte send in non-blocking mode checks the connection without putting data
                // on the wire.
                theSocket.Blocking = false;
                theSocket.Send(tmp, 0, SocketFlags.None);
                return true;
            }
            catch (SocketException e)
            {

                // 产生 10035 == WSAEWOULDBLOCK 错误，说明被阻止了，但是还是连接的
                if (e.NativeErrorCode.Equals(10035))
                    return true;
                else
                    return false;
            }
            finally
            {
                // The original blocking mode is restored on every path, including the exception
                // path.
                theSocket.Blocking = blockingState;
            }
        }

        //@ft:    ---> Test whether the socket to remote server is well-connected
        // {note:} this function cannot really test the connect event,but you will get valued information while switching net cable.
        // how to found a right way to test it is still a quesiton on my hand
        // 2010-8-23 edit add the socket connected check
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool IsSocketConnected(Socket s)
        {
            //verify whether the socket is available
            if (s != null)
            {
                //poll 查询目标主机数据可读情况, 如果可读则poll结果为真, 否则为假
                if (s.Poll(1000, SelectMode.SelectRead) && (s.Available == 0))
                {

                    // Poll waits 1000 microseconds. Readable with no bytes available means the
                    // peer closed the connection.
                    return false;
                }
                else
                {
                    return s.Connected;
                }
            }
            
            return false;
        }

        //@ft:	---> process reconnect exception
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void connectExCallback(IAsyncResult ar)
        {
            Console.WriteLine("Socket connected to " + iPort);
            //get lock to protect the connection
            lock (thisLock)
            {
                //reset the timeout flag
                timedOut = false;

                // Retrieve the socket from the state object.
                Socket client = (Socket)ar.AsyncState;

                if (client.Connected)
                {
                    try
                    {
                        // Complete the connection.
                        client.EndConnect(ar);
                        // Set only after EndConnect succeeds, so checkSocketState reports true
                        // only for a completed connect.
                        isAsynConnectted = true;
                        //start the receiving and heart beat threads
                        StartWorkThreads();
                    }
                    catch (Exception e)
                    {
                        //transfer the error message
                        Console.WriteLine(e.ToString());
                        strError = e.ToString();
                        isAsynConnectted = false;
                    }
                    finally
                    {
                        // Signal that the connection attempt is complete
                        TimeoutObject.Set();                            
                    }
                }
                else
                {
                    isAsynConnectted = false;
                }

                // The callback runs inside thisLock, so a handler that reconnects synchronously
                // runs while the lock is held.
                if (socketConnected != null)
                {
                    socketConnected(isAsynConnectted);
                }
            }
        }

        //@ft:	---> start the receiving and heart beat threads if they are not running
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void StartWorkThreads()
        {
            // Threads are created only while their fields are null, so after a reconnect the
            // running threads carry on and no second pair starts.
            if (oData == null)
            {
                oData = new Thread(new ThreadStart(ThreadReadData));
                oData.Start();
            }

            if (oHB == null)
            {
                oHB = new Thread(new ThreadStart(TransmitHeartBeatPkg));
                oHB.Start();
            }
        }

        /// <summary>
        /// ft:		---> connect to the server
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private bool Connect2Server()
        {
            try
            {
                //parse string ip to valued ip
                IPAddress ipAddr = IPAddress.Parse(this.strIpAddress);

                IPEndPoint ie = new IPEndPoint(ipAddr, iPort);
                theSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                //if we did not reset the event as unsignaled status, 
                //the waiting ecent will invoked in the first time
                TimeoutObject.Reset();
                theSocket.Blocking = true;
                theSocket.NoDelay = true;
                // Asynchronously trying to connect to the specified host
                theSocket.BeginConnect(ie, new AsyncCallback(connectExCallback), theSocket);
                
            }
            catch (Exception e)
            {
                strError = e.ToString();
                return false;
            }

            return false;
        }


        //@ft:    -->  Receiving data from GSP server.
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ThreadReadData()
        {
            byte[] buffer ;
            int iLen = 0;
            while (bAlive)
            {
                try
                {
                    // After CloseSocket theSocket is null, so the NullReferenceException lands in
                    // the catch below like any socket error.
                    if (theSocket.Connected)
                    {
                        // Each read takes at most BULL_SOCKET_BUFFER_LEN bytes, so a longer
                        // package spans several reads and is joined by getPackage.
                        buffer = new byte[BULL_SOCKET_BUFFER_LEN];
                        iLen = -1;

                        //receiving the packet from server
                        iLen = theSocket.Receive(buffer);

                        if (iLen > 0)
                        {
                            getPackage(buffer, iLen);
                        }
                        else
                        {
                            // A return of 0 is a closed peer; the loop sleeps and keeps polling
                            // instead of leaving.
                            Thread.Sleep(1000);
                        }
                    }
                    else
                    {
                        Thread.Sleep(1000);
                    }
                }
                catch (Exception e)
                {
                    // After ShutDownSocket clears bAlive and closes the socket, the blocked
                    // Receive throws, and the thread exits here instead of marking a broken link.
                    if (!bAlive) break;                   
                    //when error happened,set isAsynConnected false to do failley-connected detection
                    isAsynConnectted = false;
                    Thread.Sleep(1500);
                }
            }
        }

        /// <summary>
        /// @ft:	--->  做一个包的缓冲处理，完成拼接操作(拆包拼包)
        /// </summary>
        /// <param name="aRecvBuf"></param>
        /// <param name="aRecvBufLength"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void getPackage(Byte[] aRecvBuf, int aRecvBufLength)
        {
            // The buffer is shared state, so appending and splitting happen under one lock.
            lock (theRLock)
            {
                Byte[] destinationArray = new Byte[aRecvBufLength];

                //copying the receiving pkg to the array for analysis
                Array.ConstrainedCopy(aRecvBuf, 0, destinationArray, 0, aRecvBufLength);

                //append the received data to the buffered data
                pkgProcessor.WriteBytes(destinationArray);

                //length of all buffered data
                int len = pkgProcessor.Length;

                //wait for the rest of the package header
                if (len < 4) return;

                //length of the first package
                int pkgLen = BitConverter.ToUInt16(pkgProcessor.GetBuffer(), 2);

                //a package can not be shorter than its header, drop the broken data
                if (pkgLen < 4)
                {
                    pkgProcessor.Clear();
                    return;
                }

                if (len == pkgLen)
                {
                    //exactly one complete package
                    Byte[] pkg = new Byte[pkgLen];
                    Array.ConstrainedCopy(pkgProcessor.GetBuffer(), 0, pkg, 0, pkgLen);

                    //send the analyzed buffer to the higher request processor and response 
                    if (socketDataArrival != null)
                    {
                        // This handler runs on the receiving thread while theRLock is held, so a
                        // slow handler delays the next Receive.
                        socketDataArrival(pkg);
                    }

                    pkgProcessor.Clear();
                }
                else if (len > pkgLen)
                {
                    //baseIndex is the start position of the current package
                    int baseIndex = 0;

                    // Walks packages one after another. Example: 10 buffered bytes, first length
                    // 6, second length 8: the first package is delivered, baseIndex becomes 6, and
                    // only 4 of the 8 bytes are present, so the loop stops and those 4 bytes are
                    // kept.
                    do
                    {
                        //wait for the rest of the package header
                        if (len - baseIndex < 4) break;

                        int curLen = BitConverter.ToUInt16(pkgProcessor.GetBuffer(), baseIndex + 2);

                        //a package can not be shorter than its header, drop the rest of the data
                        if (curLen < 4)
                        {
                            // Setting baseIndex to len makes the tail check below clear the whole
                            // buffer.
                            baseIndex = len;
                            break;
                        }

                        //the current package is not complete yet
                        if (len - baseIndex < curLen) break;

                        //extract the received pkg information to the new memory
                        Byte[] pkg = new Byte[curLen];
                        Array.ConstrainedCopy(pkgProcessor.GetBuffer(), baseIndex, pkg, 0, curLen);

                        //send the analyzed buffer to the higher request processor and response 
                        if (socketDataArrival != null)
                        {
                            socketDataArrival(pkg);
                        }

                        baseIndex += curLen;
                    }
                    while (len - baseIndex > 0);

                    if (len - baseIndex <= 0)
                    {
                        pkgProcessor.Clear();
                    }
                    else
                    {
                        //keep the tail pkg for the next receiving
                        Byte[] tailbuffer = new Byte[len - baseIndex];
                        // The tail is copied out before Clear so it survives the clear
                        // and is joined with the next read.
                        Array.ConstrainedCopy(pkgProcessor.GetBuffer(), baseIndex, tailbuffer, 0, len - baseIndex);
                        pkgProcessor.Clear();
                        pkgProcessor.WriteBytes(tailbuffer);
                    }
                }
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public bool checkSocketState()
        {
            // Reflects the last connect result and is cleared by any send or receive failure.
            return isAsynConnectted;            
        }
    }
   
}
