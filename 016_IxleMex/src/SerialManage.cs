/*
 * Wraps one process-wide SerialPort in a singleton that the static constructor builds; callers
 * reach it through GetSerialManageInstance overloads, which install the receive and status
 * callbacks. OpenSerial configures the port with no parity and one stop bit, opens it and
 * subscribes to DataReceived. Each DataReceived event starts a new thread that takes a shared
 * lock, waits until the incoming byte count stops growing, then reads everything. That buffer goes
 * first to the main handler and then to the module handler chosen by currentFunctionModule. Every
 * send method clears the input buffer before writing, and status changes are raised through
 * DevStatusEven.
 */
using PriraVik;
using Log;
using System;
using System.Threading;

using System.Runtime.CompilerServices;
using System.IO.Ports;

namespace IxleMex
{
    public class SerialManage
    {
        //串口连接状态变化事件处理用委托函数
        public delegate void DevStatusFunc(DevType devType, DevStatusType status);
        //串口数据处理用委托函数
        public delegate void DataHandleFunc(byte[] data);
        /// <summary>
        /// This handler gets every received buffer whatever the current module is, and it runs
        /// before the module handler.
        /// </summary>
        public delegate void MainDataHandleFunc(byte[] data);
        //串口连接监视用委托函数
        public delegate void MsgHandleFuncWithBOOL(bool b);

        /// <summary>
        /// SendCurrentStatus raises this event and logs any exception a subscriber throws, so a
        /// failing subscriber does not stop the caller.
        /// </summary>
        public event DevStatusFunc DevStatusEven;
        /// <summary>
        /// Selects which one of the eight module handlers DataReceivedHandle calls. Until it is
        /// assigned, it holds AutorModule, the first enum value.
        /// </summary>
        public CurrentFunctionModule currentFunctionModule;
        
        public enum CurrentFunctionModule
        {
            AutorModule,//设备识别
            CheckCodeModule,//核码
            DataqProcessingModule,//差分数据处理
            CydeVoModule,
            JMModule,
            NorviRioModule,//通用串口数据填写器
            OterModule,//通用数据处理
            DALDEZAModule,//测量系统

        }


        private MainDataHandleFunc mainDataHandle;
        /// <summary>
        /// The one-argument GetSerialManageInstance sets all eight of these fields together to the
        /// same delegate.
        /// </summary>
        private DataHandleFunc AuthorDataHandle;
        private DataHandleFunc CheckCodeDataHandle;
        private DataHandleFunc DataProcessingDataHandle;
        private DataHandleFunc CydeVoDataHandle;
        private DataHandleFunc JMDataHandle;
        private DataHandleFunc NorviRioDataHandle;
        private DataHandleFunc OtherDataHandle;
        private DataHandleFunc DALDEZADataHandle;

        /// <summary>
        /// The shown code invokes this callback only in the two connection monitor loops.
        /// </summary>
        private MsgHandleFuncWithBOOL mDevStatusMsgHandle;
        public SerialPort MySerialPort;
        public int bytesToRead;
        public byte[] myData;
        /// <summary>
        /// 监测状态的线程运行状态
        /// </summary>
        private bool SerialConnectMonitorRun;
        /// <summary>
        /// These settings are stored so that ConnectMonitor can reopen the port with the same name,
        /// baud rate and data bits.
        /// </summary>
        private string mSerialName;
        private int mBaudRate;
        private int mDataBits;
        [method: MethodImpl(MethodImplOptions.NoInlining)]
        private SerialManage()
        {
            // These defaults apply only until the first OpenSerial call, which overwrites them.
            mBaudRate = 115200;
            mDataBits = 8;

        }
        
        private static SerialManage mSerialManageInstance ;

        static SerialManage()
        {
            // The runtime runs a static constructor once, so every GetSerialManageInstance
            // overload returns this same object.
            mSerialManageInstance = new SerialManage();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SerialManage GetSerialManageInstance()
        {
                return mSerialManageInstance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SerialManage GetSerialManageInstance(DataHandleFunc dataHandle)
        {
                // Pointing all eight module handlers at one delegate means that delegate receives
                // data whichever module is selected. The main handler stays unchanged.
                mSerialManageInstance.AuthorDataHandle = dataHandle;
                mSerialManageInstance.CheckCodeDataHandle = dataHandle;
                mSerialManageInstance.DataProcessingDataHandle = dataHandle;
                mSerialManageInstance.CydeVoDataHandle = dataHandle;
                mSerialManageInstance.JMDataHandle = dataHandle;
                mSerialManageInstance.NorviRioDataHandle = dataHandle;
                mSerialManageInstance.OtherDataHandle = dataHandle;
                mSerialManageInstance.DALDEZADataHandle = dataHandle;
                return mSerialManageInstance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SerialManage GetSerialManageInstance(MainDataHandleFunc dataHandle, MsgHandleFuncWithBOOL devStatusMsgHandle)
        {
                // A later call replaces both callbacks, so the last caller wins.
                mSerialManageInstance.mainDataHandle = dataHandle;
                mSerialManageInstance.mDevStatusMsgHandle = devStatusMsgHandle;
                return mSerialManageInstance;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool OpenSerial(string Name, int BaudRate, int DataBits, bool IsOpenSerialConnectMonitor)
        {
            try
            {
                // A null or empty name returns false before any status event is raised.
                if (Name == null || Name == "")
                    return false;
                // The old port is closed only when it is open. A port object that exists but is
                // closed is simply replaced below.
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    try
                    {
                        MySerialPort.Close();
                        MySerialPort.Dispose();
                        MySerialPort = null;
                    }
                    catch (Exception ex)
                    {
                        ZALDANOLog.WriteLog(ex);
                    }
                }
                mSerialName = Name;
                mBaudRate = BaudRate;
                mDataBits = DataBits;
                // Each open creates a new SerialPort, so the DataReceived subscription below is
                // made once per port object and is not stacked.
                MySerialPort = new SerialPort();
                MySerialPort.PortName = mSerialName;
                MySerialPort.BaudRate = mBaudRate;
                MySerialPort.DataBits = mDataBits;
                MySerialPort.StopBits = System.IO.Ports.StopBits.One;
                MySerialPort.Parity = System.IO.Ports.Parity.None;
                MySerialPort.ReadBufferSize = 2048;
                MySerialPort.WriteBufferSize = 2048;
                // Open throws when the port is missing or already in use; the catch below then
                // raises OpenFail and returns false.
                MySerialPort.Open();

                MySerialPort.DataReceived += MySerialPort_DataReceived;

                SendCurrentStatus(DevStatusType.OpenSuccess);
                return true;
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog("串口打开失败" + ex.Message + "\r\n" + ex.StackTrace);
                SendCurrentStatus(DevStatusType.OpenFail);
                return false;
            }
        }

        /// <summary>
        /// 每次收到数据都起一个线程，同一时间只让一个线程读串口并分发，数据不被拆分或打乱
        /// </summary>
        private readonly object dataReceivedLock = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataReceivedHandle()
        {
            // The lock covers the whole read and dispatch. Threads from events that arrive close
            // together therefore wait in turn, and a thread that finds the buffer already drained
            // returns at the empty check.
            lock (dataReceivedLock)
            try
            {
                // This waits for a burst to finish: it samples the count, sleeps 10 ms and repeats
                // while the count grows and is below 8192. For example, 20 bytes, then 64, then 64
                // again stops the loop, and 64 bytes are read.
                int num = MySerialPort.BytesToRead;
                Thread.Sleep(10);
                while (num < MySerialPort.BytesToRead && MySerialPort.BytesToRead < 8192)
                {
                    num = MySerialPort.BytesToRead;
                    Thread.Sleep(10);
                }

                // The count is read again after the wait, because more bytes may have arrived
                // since the last sample.
                int bytesToRead = MySerialPort.BytesToRead; ;
                byte[] numArray = new byte[bytesToRead];
                MySerialPort.Read(numArray, 0, bytesToRead);
                // A zero-length read returns without calling any handler.
                if (numArray == null || numArray.Length == 0)
                {
                    return;
                }
                   

                // Both handlers run on this worker thread while the lock is held, so a slow
                // handler delays later reads. If the main handler throws, the module handler is
                // skipped and the exception is logged.
                if (mainDataHandle != null)
                {
                    mainDataHandle(numArray);
                }

                // Exactly one module handler, at most, receives each buffer.
                switch (currentFunctionModule)
                {
                    case CurrentFunctionModule.AutorModule:
                        if (AuthorDataHandle != null)
                        {
                            this.AuthorDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.CheckCodeModule:
                        if (CheckCodeDataHandle != null)
                        {
                            this.CheckCodeDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.DataqProcessingModule:
                        if (DataProcessingDataHandle != null)
                        {
                            this.DataProcessingDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.CydeVoModule:
                        if (CydeVoDataHandle != null)
                        {
                            this.CydeVoDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.JMModule:
                        if (JMDataHandle != null)
                        {
                            this.JMDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.NorviRioModule:
                        if (NorviRioDataHandle != null)
                        {
                            this.NorviRioDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.OterModule:
                        if (OtherDataHandle != null)
                        {
                            this.OtherDataHandle(numArray);
                        }
                        break;
                    case CurrentFunctionModule.DALDEZAModule:
                        if (DALDEZADataHandle != null)
                        {
                            this.DALDEZADataHandle(numArray);
                        }
                        break;
                    default:
                        break;
                }


            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void MySerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Handing the read to a new thread keeps the SerialPort event thread free, and the
            // lock in DataReceivedHandle puts these threads in order.
            Thread t = new Thread(new ThreadStart(DataReceivedHandle));
            t.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void MySerialPort_DataReceived()
        {
            Thread t = new Thread(new ThreadStart(DataReceivedHandle));
            t.Start();
        }

        /// <summary>
        /// True only after SendDataForTime is called with a positive time; every other send method
        /// resets it to false.
        /// </summary>
        bool isTimeOut = false;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendData(byte[] data)
        {
            try
            {
                // If no port exists or it is closed, nothing is sent and no status is raised.
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    // Clearing unread input before the write means bytes read afterwards belong to
                    // the reply to this command.
                    DiscardInBuffer();
                    isTimeOut = false;
                    // A null array makes this line throw; the catch logs it and raises
                    // SendDataFail.
                    MySerialPort.Write( data, 0, data.Length); 
                    
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog("串口发送数据失败" + ex.Message + "\r\n" + ex.StackTrace);
                SendCurrentStatus(DevStatusType.SendDataFail);
            }
          
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendDataForTime(byte[] data,int time)
        {
            // isTimeOut is set before the port check, so it changes even when nothing is sent.
            if (time > 0)
            {
                isTimeOut = true;
            }
            else
            {
                isTimeOut = false;

            }
            try
            {
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    DiscardInBuffer();
                    
                    MySerialPort.Write(data, 0, data.Length);
                    // A negative time other than -1 makes Thread.Sleep throw, which is caught and
                    // reported as SendDataFail.
                    Thread.Sleep(time);
                    // After the wait, this starts a read directly instead of waiting for
                    // DataReceived. Event threads for the same bytes may also run, but the lock
                    // and the empty-buffer check keep the bytes from being handed on twice.
                    Thread T = new Thread(MySerialPort_DataReceived);
                    T.Start();
                    
                    
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog("串口发送数据失败" + ex.Message + "\r\n" + ex.StackTrace);
                SendCurrentStatus(DevStatusType.SendDataFail);
            }

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendData(byte[] data,bool returnD)
        {
            try
            {
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    isTimeOut = false;
                    DiscardInBuffer();
                    MySerialPort.Write(data, 0, data.Length);
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog("串口发送数据失败" + ex.Message + "\r\n" + ex.StackTrace);
                SendCurrentStatus(DevStatusType.SendDataFail);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendData(byte[] data,int offset,int count)
        {
            try
            {
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    isTimeOut = false;
                    DiscardInBuffer();
                    // SerialPort.Write throws when offset and count fall outside the array. The
                    // catch below logs that and raises SendDataFail.
                    MySerialPort.Write(data, offset, count);
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog("串口发送数据失败" + ex.Message + "\r\n" + ex.StackTrace);
                SendCurrentStatus(DevStatusType.SendDataFail);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Close()
        {
            try
            {
                if (MySerialPort != null)
                {
                    // Clearing the flag ends the ConnectMonitor loop, and the one-second wait
                    // gives that loop time to see the flag, since it sleeps up to a second per
                    // pass, before the port is closed.
                    SerialConnectMonitorRun = false;
                    Thread.Sleep(1000);
                    MySerialPort.Close();
                    MySerialPort.Dispose();
                    MySerialPort = null;

                }
                // CloseSuccess is raised even when no port existed. If closing throws, the
                // exception is swallowed and no event is raised.
                SendCurrentStatus(DevStatusType.CloseSuccess);
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DiscardInBuffer()
        {
            try
            {
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    // SerialPort.DiscardInBuffer drops data in both the driver buffer and
                    // SerialPort's own receive buffer.
                    MySerialPort.DiscardInBuffer();
                }
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DiscardOutBuffer()
        {
            try
            {
                if (MySerialPort != null && MySerialPort.IsOpen)
                {
                    MySerialPort.DiscardOutBuffer();
                }
            }
            catch (Exception)
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectMonitorFalse()
        {

            // Loops every 800 ms for as long as the flag is false. With a status callback it
            // reports false and ConnectLost; without one it reports NotConnect.
            while (SerialConnectMonitorRun == false)
            {
                if (this.mDevStatusMsgHandle != null)
                {
                    this.mDevStatusMsgHandle(false);
                    SendCurrentStatus(DevStatusType.ConnectLost);
                }
                else
                {
                    SendCurrentStatus(DevStatusType.NotConnect);
                }
                Thread.Sleep(800);
            }


        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConnectMonitor()
        {
            

            // Each pass reads CDHolding. With a status callback, both branches report false and
            // ConnectLost; the CDHolding-true branch sleeps 500 ms and skips the one-second sleep.
            // A null or closed port makes CDHolding throw, which sends control to the reconnect
            // path in the catch.
            while (SerialConnectMonitorRun)
            {
                try
                {
                    if (MySerialPort.CDHolding)
                    {
                        Thread.Sleep(500);
                        if (this.mDevStatusMsgHandle != null)
                        {
                            this.mDevStatusMsgHandle(false);
                            SendCurrentStatus( DevStatusType.ConnectLost);
                        }
                        continue;
                    }
                    else
                    {
                        if (this.mDevStatusMsgHandle != null)
                        {
                            this.mDevStatusMsgHandle(false);
                            SendCurrentStatus( DevStatusType.ConnectLost);
                        }
                    }
                }
                catch
                {
                    try
                    {
                        if (this.mDevStatusMsgHandle != null)
                        {
                            this.mDevStatusMsgHandle(true);
                            SendCurrentStatus( DevStatusType.NotConnect);

                        }
                        try
                        {
                            // The close has its own try, so a failure here does not stop the
                            // reopen attempt below.
                            MySerialPort.Close();
                            MySerialPort.Dispose();
                        }
                        catch (Exception ex)
                        {
                            ZALDANOLog.WriteLog(ex);
                        }
                        // A successful reopen replaces MySerialPort and ends the loop. Otherwise
                        // the loop sleeps one second and tries again.
                        if (this.OpenSerial(this.mSerialName, this.mBaudRate, this.mDataBits, true))
                        {
                            break;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                System.Threading.Thread.Sleep(1000);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsOpen()
        {
            // The field is null after Close, so it is checked before IsOpen is read.
            if (MySerialPort == null)
            {
                return false;
            }
            return this.MySerialPort.IsOpen;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SendCurrentStatus(DevStatusType status)
        {
            try
            {
                if (DevStatusEven != null)
                {
                    // Every status raised through this method is tagged with DevType.Serial.
                    DevStatusEven(DevType.Serial, status);
                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
        }


        /// <summary>
        /// CheckIsInHomePage treats a 20-byte value here as a valid reply.
        /// </summary>
        byte[] devSN;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckIsInHomePage()
        {
            byte[] vSendData = { 0xE7, 0x02, 0xEE, 0xEC };
            // Sends the command up to 10 times, 1.2 seconds apart, for at most about 12 seconds.
            // It returns true after the first wait in which devSN holds 20 bytes, and false after
            // the tenth try.
            for (byte i = 0; i < 10; i++)
            {
                SendData(vSendData);
                Thread.Sleep(1200);
                if (devSN != null && devSN.Length == 20)
                {
                    return true;
                }
                else if (i >= 9)
                {                    
                    return false;
                }

            }
            return false;
        }
    }
}
