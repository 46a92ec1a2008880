/*
 * Opens the shared SerialManage port when constructed and sends whole files over it, in one write
 * or in fixed-size chunks. Received bytes come back through DataHandle, which prints them as hex.
 * Connection status comes back through SerilaConnectStatus.
 */
using Log;
using System;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.CompilerServices;

namespace IxleMex
{
    public class SerialControl
    {
        SerialManage mySerial;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SerialControl(string Name, int BaudRate, int DataBits, bool IsOpenSerialConnectMonitor)
        {
            // The SerialManage instance is shared by the whole process, and this overload replaces
            // its main data handler and status handler. Creating a second SerialControl therefore
            // sends all received data to the newest object's DataHandle.
            mySerial = SerialManage.GetSerialManageInstance(new SerialManage.MainDataHandleFunc(DataHandle), new SerialManage.MsgHandleFuncWithBOOL(SerilaConnectStatus));
            // OpenSerial catches its own exceptions and returns false, so an open failure shows up
            // only in the log and through DevStatusEven. If the shared port is already open, this
            // call closes it and reopens it.
            mySerial.OpenSerial(Name, BaudRate, DataBits, IsOpenSerialConnectMonitor);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendFile(string path)
        {
            FileStream fs = null;

            try
            {
                fs = new FileStream(path, FileMode.Open);
                byte[] datas = new byte[fs.Length];
                fs.Read(datas, 0, datas.Length);
                // SendData discards unread input before writing, so reply bytes that have not yet
                // been read are lost.
                mySerial.SendData(datas);
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
            finally
            {
                try
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
                catch (Exception) { }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendFile(string path,int SendSize,int WaitTime)
        {
            FileStream fs = null;

            try
            {
                fs = new FileStream(path, FileMode.Open);
                byte[] datas = new byte[fs.Length];
                fs.Read(datas, 0, datas.Length);
                
                // The loop walks the buffer in slices of SendSize bytes and sends a shorter final
                // slice. For example, a 10-byte file with SendSize 4 sends slices of 4, 4 and 2
                // bytes, and i moves 0, 4, 8, 10.
                for (int i = 0; i < datas.Length; )
                {
                    int size = 0;
                    if ((i + SendSize) > datas.Length)
                    {
                        size = datas.Length - i ;
                    }
                    else
                    {
                        size = SendSize;
                    }

                    mySerial.SendData(datas, i , size);
                    i += size;

                    // The pause follows every slice, the last one included, which gives the device
                    // time to take in each slice before the next arrives.
                    if (WaitTime > 0)
                    {
                        System.Threading.Thread.Sleep(WaitTime);
                    }

                }
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }
            finally
            {
                try
                {
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
                catch (Exception) { }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DataHandle(byte[] datas)
        {
            try
            {
                string strs = "datasHandle:";
                foreach (byte item in datas)
                {
                    // For the bytes 0x0A and 0xFF, the line printed is "datasHandle:0A|FF|".
                    strs += item.ToString("X2") + "|";
                }

                Console.WriteLine(strs);
            }
            catch (Exception ex)
            {
                ZALDANOLog.WriteLog(ex);
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SerilaConnectStatus(bool status)
        {
            // A false status is ignored here. Only a successful connection is printed.
            if (status)
                Console.WriteLine("串口连接成功！");
        }
    }
}
