/*
 * Drives a serial-attached module through text AT commands and reads what it sends back. Callers
 * open sPort with SetSerialPortParam, start the receive thread, then call the Set/Get methods.
 * Each of those records a ConfigStatus before writing. The thread waits until incoming bytes stop
 * arriving, reads them and routes them by pageType: to a raw display callback, to a 17-byte frame
 * extractor, or to a switch on configStatus that checks the reply and sends the next command in a
 * chain. Parameter values pass in and out only through the SetGetDelegate fields.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Management;
using System.IO.Ports;
using CommProtocol;


namespace MyLib2018
{
    /// <summary>
    /// One instance owns one SerialPort. Its public fields are shared, without locking, between
    /// callers' threads and the receive thread. configStatus, filterReadIndex and filterWriteIndex
    /// are the state the reply handlers step through.
    /// </summary>
    public class CANComm : CIxOxCfg
    {
        #region 变量定义
        
        /// <summary>
        /// 最小支持的串口波特率
        /// </summary>
        private const SerialPortBaud sPortBaudMin = SerialPortBaud._b1200;

        /// <summary>
        /// 最大支持的串口波特率
        /// </summary>
        private const SerialPortBaud sPortBaudMax = SerialPortBaud._b512000;

        /// <summary>
        /// 设置串口参数
        /// </summary>
        /// <param name="portName"></param>
        /// <param name="serialPortBaud"></param>
        /// <param name="dataBit"></param>
        /// <param name="stopBit"></param>
        /// <param name="parityBit"></param>
        public int SetSerialPortParam(string portName, int serialPortBaud, byte dataBit, byte stopBit, byte parityBit)
        {
            // Applies new settings to the one shared port: it is closed, reconfigured and
            // reopened. Any error from the close is ignored, so a close failure does not stop the
            // new settings from being tried.
            try
            {
                // SerialPort does not allow PortName to change while the port is open, so the port
                // is closed first.
                if (sPort.IsOpen) sPort.Close();

            }
            catch
            {

            }

            try
            {
                // Returns 9 if the port rejects a setting (such as 9 data bits) or opening fails,
                // and 0 on success. Only page 0 logs the failure.
                sPort.PortName = portName;
                // The rate is used as given; it is not checked against baudRateList or the min/max
                // bounds.
                sPort.BaudRate = serialPortBaud;
                // GetDataBit maps code 0 to 8 and every other code to 9.
                sPort.DataBits = GetDataBit(dataBit);
                sPort.StopBits = GetStopBit(stopBit);
                sPort.Parity = GetParityBit(parityBit);
                // The guard matters when the close above failed and the port is still open.
                if (!sPort.IsOpen) sPort.Open();
                // RTS and DTR are raised after every successful open, so each reconfiguration sets
                // them again.
                sPort.RtsEnable = true;
                sPort.DtrEnable = true;

            }
            catch (Exception ex)
            {
                if(pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "打开串口失败！", ex.Message);
                return 9;
            }
            return 0;
        }
               

        /// <summary>
        /// 开启串口监听线程
        /// </summary>
        public void StartSerialPortRecvThread()
        {
            // Only one receive thread runs per instance. A second call while the field is set does
            // nothing. StopSerialPortRecvThread clears the field, so a later call starts a fresh
            // thread.
            if (serialPortRecvThread == null)
            {
                serialPortRecvThread = new Thread(new ThreadStart(SerialPortRecvThread));
                // As a background thread it does not keep the process alive once the foreground
                // threads end.
                serialPortRecvThread.IsBackground = true;
                serialPortRecvThread.Start();
            }
        }

        /// <summary>
        /// 关闭串口监听线程
        /// </summary>
        public void StopSerialPortRecvThread()
        {
            if (serialPortRecvThread != null)
            {
                // The thread's loop has no exit of its own, so aborting it is the only way shown
                // for it to stop; the abort can land during a sleep or a read.
                serialPortRecvThread.Abort();   //通知操作系统强行杀死线程
                // With the field null, StartSerialPortRecvThread will create a new thread.
                serialPortRecvThread = null;    //让垃圾回收机制回收该线程
            }
        }

        /// <summary>
        /// Builds one AT command line and records which reply state the receive thread should
        /// expect. flag true sends a set command whose value comes from SG; flag false sends a
        /// query.
        /// </summary>
        public void SendData(string cmd, SetGetDelegate SG, ConfigStatus configStatus, bool flag)
        {
            string str = "";
            // Set before writing, so the reply is handled under the matching case. It is set even
            // when the port is closed and nothing goes out, which leaves the switch waiting on a
            // reply that never comes.
            this.configStatus = configStatus;
            if (flag)
            {
                // SG(null) asks the delegate for the value text. If SG returns "500" for cmd
                // "CAN_BAUD", the line is "AT+CAN_BAUD=500\r\n". With SG null, the null
                // concatenates as empty, giving "AT+CAN_BAUD=\r\n".
                str = "AT+" + cmd + "=" + (SG != null ? SG(null) : null);
                str += "\r\n";
                if(sPort.IsOpen) sPort.Write(str);
            }
            else
            {
                // Query form: cmd "CAN_FILTER3" gives "AT+CAN_FILTER3=?\r\n". SG is not called
                // here.
                str = "AT+" + cmd + "=?";
                str += "\r\n";
                if (sPort.IsOpen) sPort.Write(str);
            }
        }

        /// <summary>
        /// Writes raw bytes with no AT framing. Nothing is sent while the port is closed.
        /// </summary>
        public void WriteBuffer(byte[] buf)
        {
           if (sPort.IsOpen) sPort.Write(buf, 0, buf.Length);
        }
        /// <summary>
        /// Cuts the value out of a reply: the text after the first ':' up to the next '\r', which
        /// is then handed to SG. For example, "+CAN_BAUD:500\r\nOK\r\n" gives "500".
        /// </summary>
        public void GetParam(string cmd, SetGetDelegate SG)
        {
            string str = "";
            // With no ':' in the reply, IndexOf gives -1, so the start is 0 and the whole reply is
            // kept.
            str = cmd.Substring(cmd.IndexOf(':') + 1, cmd.Length - (cmd.IndexOf(':') + 1));
            // The value must be followed by '\r'. Without one, IndexOf gives -1 and Substring
            // throws ArgumentOutOfRangeException, and this runs on the receive thread outside its
            // try.
            str = str.Substring(0, str.IndexOf('\r'));
            // Parsing happens before this check, so a null delegate only drops the value.
            if (SG == null) return;
            SG(str);
            
        }

        /// <summary>
        /// 串口监听线程函数
        /// </summary>
        public void SerialPortRecvThread()
        {
            // Runs for as long as the thread lives. Each pass waits for data, waits for the byte
            // count to settle, reads everything once, then dispatches by pageType. num, len and j
            // drive the settle test; len keeps its value between passes.
            int num = 0;
            int len = 0;
            int j = 0;
            string str = "";
            // Ring buffer for pageType 2. Its 65536 size matches the ushort range of wr and rd, so
            // index arithmetic wraps to the start without any modulo.
            byte []TempRecBuf = new byte[0x10000];
            // wr is where the next received byte goes and rd is the first unconsumed byte; wr ==
            // rd means nothing is pending.
            ushort wr = 0, rd = 0;
            // Holds one frame of 17 bytes. The same array is refilled for every frame and passed
            // to ShowListenData, so a listener that keeps a frame has to copy it before the next
            // one overwrites it.
            byte []rd_buf = new byte[17];
            while (true)
            {
                // Poll interval in ms from integer division, raised to at least 20. At 9600 baud,
                // 50000/9600 = 5, raised to 20; at 1200 baud it is 41. It is recomputed each pass,
                // so a new rate from SetSerialPortParam takes effect.
                double t = 50000 / sPort.BaudRate;
                if (t < 20) t = 20;
                    
                byte[] ReadBuffer;
                int readcnt;
                // A port closed while waiting or in the middle of a burst throws here; the thread
                // then waits and polls again, so it goes on once the port is opened again.
                try
                {
                    // Idle wait: the loop sleeps until at least one byte is buffered.
                    while (sPort.BytesToRead == 0)
                    {
                        Thread.Sleep((int)t);
                    } 
                    // The burst counts as complete once BytesToRead stays the same across two
                    // checks in a row; any change resets j. At t = 20, counts 5, 12, 12, 12 give j
                    // = 0, 0, 1, 2. The first comparison is against len from the previous burst.
                    j = 0;
                    do
                    {
                        num = len;
                        len = sPort.BytesToRead;
                        Thread.Sleep((int)t);
                        if (num == len)
                        {
                            j++;
                        }
                        else
                        {
                            j = 0;
                        }
                    } while (j < 2);

                    // Reads whatever is buffered now. readcnt is what Read actually delivered and
                    // can be less than the array length; the ring append uses readcnt, while the
                    // text conversion uses the whole array.
                    int readlen = sPort.BytesToRead;
                    ReadBuffer = new byte[readlen];
                    readcnt = sPort.Read(ReadBuffer, 0, readlen);
                }
                catch
                {
                    Thread.Sleep(30);
                    continue;
                }
                // The text form is used only by the configuration switch below.
                str = MyConvert.ByteArrayToString(ReadBuffer);

                // pageType 1 outside configuration hands the raw burst to the display callback.
                // While configFlag is true, the same page's bursts go to the switch instead.
                if (pageType == 1 && configFlag == false)
                {
                    if (RecvDataToTextBox != null) RecvDataToTextBox("接收-->:", ReadBuffer, ReadBuffer.Length);

                }
                else if (pageType == 2)
                {
                    for (int i = 0; i < readcnt; i++)
                    {
                        // Appends the burst at wr; wr wraps from 65535 to 0 because it is a
                        // ushort.
                        TempRecBuf[wr++] = ReadBuffer[i];
                    }
                    while(true)
                    {
                        // The ring is empty, so extraction stops until the next burst.
                        if (wr == rd)
                        {
                            break;
                        }
                        int unrd;
                        int unwr;

                        // Unread bytes across the wrap: rd = 65530 and wr = 10 give 65536 - 65530
                        // + 10 = 16, one short of a frame, so the loop waits for more.
                        if (wr < rd)
                        {
                            unrd = 65536 - rd + wr;
                            if (unrd < rd_buf.Length)
                            {
                                break;                                
                            }
                        }
                        else if (rd < wr)
                        {
                            // Without a wrap, rd = 100 and wr = 120 give 20, which is enough for
                            // one frame.
                            unwr = wr - rd;
                            if (unwr < rd_buf.Length)
                            {
                                break;
                            }
                        }
                        ushort rd0;
                        // Index of the frame's last byte. The ushort cast wraps it: rd = 65530
                        // gives 65546 - 65536 = 10.
                        rd0 = (ushort)(rd + (rd_buf.Length-1));
                        // A frame starts with 0xaa and its seventeenth byte is 0x7a. If rd is not
                        // on such a header, the bytes in front of the next header are skipped and
                        // lost.
                        if(!(TempRecBuf[rd] == 0xaa && TempRecBuf[rd0] == 0x7a))
                        {
                            do
                            {
                                rd++;
                                rd0 = (ushort)(rd + (rd_buf.Length - 1));
                                // The scan moves rd one byte at a time. It stops where the byte at
                                // rd is 0xaa and the byte 16 places on is 0x7a, or where fewer
                                // than 17 bytes are left before wr.
                                if (TempRecBuf[rd] == 0xaa && TempRecBuf[rd0] == 0x7a)
                                {
                                    break;
                                }
                                else if ((ushort)(wr - rd) < rd_buf.Length)
                                {
                                    break;
                                }
                            } while (!(TempRecBuf[rd] == 0xaa && TempRecBuf[rd0] == 0x7a));
                        }

                        // Consumed frame bytes are zeroed below. A zero at rd ends this pass and
                        // leaves rd where it is.
                        if (TempRecBuf[rd] == 0x00)
                        {
                            break;
                        }
                        // A header found less than 17 bytes before wr waits there for the rest
                        // of its frame; the bytes past wr are old ones.
                        if ((ushort)(wr - rd) < rd_buf.Length)
                        {
                            break;
                        }
                        // Copies the frame out and zeroes each slot it leaves, moving rd past all
                        // 17 bytes.
                        for (int i = 0; i < rd_buf.Length; i++)
                        {
                            rd_buf[i] = TempRecBuf[rd];
                            TempRecBuf[rd++] = 0;
                        }
                        // Called on the receive thread once per frame; a burst holding several
                        // frames gives several calls in a row.
                        if (ShowListenData != null) ShowListenData(rd_buf);
                    }
                }
                else
                {
                    // Replies during configuration. Each case matches the state set by the last
                    // command and checks the reply text. On success it logs (pageType 0 only) and
                    // sends the next command, which sets configStatus again. On failure the chain
                    // stops, with no retry. The reply to the new command is read in a later pass
                    // of the loop. FreeStatus has no case, so replies in that state are dropped.
                    switch (configStatus)
                    {
                        case ConfigStatus.IntoConfigMode:
                            // Any reply containing "OK" anywhere counts as success.
                            if (str.IndexOf("OK") > -1)
                            {
                                // pageType 0 only logs here. Other pages go straight on to set or
                                // query the work mode, chosen by dataPageSetFlag.
                                if(pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "已成功进入配置模式！");
                                else
                                {
                                    if(dataPageSetFlag) SetWorkMode();
                                    else GetWorkMode(); 
                                }
                            }
                            else
                            {
                                if(pageType == 0)CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "进入配置模式失败！");
                            }
                            break;
                        // Nothing follows: a reply under this state is read and dropped.
                        case ConfigStatus.SendATCmd:

                            break;
                        // For pageType 0 this begins the set chain: serial parameters, CAN baud,
                        // 14 filter groups, frame format, RPACK_TIME, SPACK_TIME, MODE1, MODE2,
                        // CAN_MODE, then MODE. Each step is sent after the previous OK.
                        case ConfigStatus.SetUsartParam:
                            if (str.IndexOf("OK") > -1)
                            {
                                // ReSetUsartParam runs first, then the receive thread sleeps 200
                                // ms before SetCanBaudRate writes its command.
                                if (ReSetUsartParam != null) ReSetUsartParam(null);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口参数成功！");
                                Thread.Sleep(200);
                                SetCanBaudRate();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置串口参数失败！");
                            }
                            break;
                        // For pageType 0 the query chain runs in the same order as the set chain
                        // and ends with VER. Each step needs its tag in the reply before the next
                        // query goes out.
                        case ConfigStatus.GetUsartParam:
                            // Query replies are recognised by their tag; the text after ':' goes
                            // to the delegate through GetParam.
                            if (str.IndexOf("+USART_PARAM") > -1)
                            {
                                GetParam(str, SetGetUsartParam);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口参数成功！");
                                GetCanBaudRate();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口参数失败！");
                            }
                            break;
                        case ConfigStatus.SetCANBaud:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置CAN波特率成功！");
                                // Restarts the filter walk at group 0, because SetCanFilter puts
                                // filterWriteIndex into the command name.
                                filterWriteIndex = 0;
                                SetCanFilter();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置CAN波特率失败！");
                            }
                            break;
                        case ConfigStatus.GetCANBaud:
                            if (str.IndexOf("+CAN_BAUD") > -1)
                            {
                                GetParam(str, SetGetCanBaudRate);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询CAN波特率成功！");
                                // Restarts the read walk at group 0 before the first filter query.
                                filterReadIndex = 0;
                                GetCanFilter();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询CAN波特率失败！");
                            }
                            break;
                        case ConfigStatus.SetCANFilter:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置滤波器组" + (filterWriteIndex + 1) + "成功！");
                                // Walks groups 0 to 13, which is 14 commands, CAN_FILTER0 to
                                // CAN_FILTER13. After the OK for 13 it moves on to the frame
                                // format. Logs number the groups from 1, so group 0 shows as 1.
                                if (filterWriteIndex < 13)
                                {
                                    filterWriteIndex++;
                                    SetCanFilter();
                                }
                                else
                                {
                                    SetTranFrameFormat();
                                }
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置滤波器组" + (filterWriteIndex + 1) + "失败！");
                            }
                            break;
                        case ConfigStatus.GetCANFilter:
                            if (str.IndexOf("+CAN_FILTER") > -1)
                            {
                                GetParam(str, SetGetCanFilter);
                               if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询滤波器组" + (filterReadIndex + 1) + "成功！");
                                // Same walk for queries: after the reply for index 13 it goes on
                                // to the frame format query.
                                if (filterReadIndex < 13)
                                {
                                    filterReadIndex++;
                                    GetCanFilter();
                                }
                                else
                                {
                                    GetTranFrameFormat();
                                }
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询滤波器组" + (filterReadIndex + 1) + "失败！");
                            }
                            break;
                        case ConfigStatus.SetCANFrameFormat:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据透传格式成功！");
                                SetRpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置数据透传格式失败！");
                            }
                            break;
                        case ConfigStatus.GetCANFrameFormat:
                            if (str.IndexOf("+CAN_FRAMEFORMAT") > -1)
                            {
                                GetParam(str, SetGetCanFrameFormat);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询透传帧格式成功！");
                                GetRpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询透传帧格式失败！");
                            }
                            break;
                        case ConfigStatus.SetRpackTime:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口接收包间隔时间成功！");
                                SetTpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置串口接收包间隔时间失败！");
                            }
                            break;
                        case ConfigStatus.GetRpackTime:
                            if (str.IndexOf("+RPACK_TIME") > -1)
                            {
                                // Pages other than 0 use the _1 delegates for the same command.
                                if (pageType == 0) GetParam(str, SetGetRpackTime);
                                else GetParam(str, SetGetRpackTime_1);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口接收包间隔时间成功！");
                                GetTpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口接收包间隔时间失败！");
                            }
                            break;
                        case ConfigStatus.SetTpackTime:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口发送包间隔时间成功！");
                                // pageType 0 goes on to MODE1, MODE2 and CAN_MODE before MODE;
                                // other pages go straight to MODE.
                                if (pageType == 0) SetDataMode1();
                                else SetDataMode();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置串口发送包间隔时间失败！");
                            }
                            break;
                        case ConfigStatus.GetTpackTime:
                            if (str.IndexOf("+SPACK_TIME") > -1)
                            {
                                if (pageType == 0) GetParam(str, SetGetTpackTime);
                                else GetParam(str, SetGetTpackTime_1);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口发送包间隔时间成功！");
                                if (pageType == 0) GetDataMode1();
                                else GetDataMode();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口发送包间隔时间失败！");
                            }
                            break;
                        case ConfigStatus.SetDataMode1:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式1参数成功！");
                                SetDataMode2();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置数据模式1参数失败！");
                            }
                            break;
                        case ConfigStatus.GetDataMode1:
                            if (str.IndexOf("+MODE1") > -1)
                            {
                                GetParam(str, SetGetMode1);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式1数据成功！");
                                GetDataMode2();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式1数据失败！");
                            }
                            break;
                        case ConfigStatus.SetDataMode2:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式2参数成功！");
                                SetWorkMode();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置数据模式2参数失败！");
                            }
                            break;
                        case ConfigStatus.GetDataMode2:
                            if (str.IndexOf("+MODE2") > -1)
                            {
                                GetParam(str, SetGetMode2);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式2数据成功！");
                                GetWorkMode();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式2数据失败！");
                            }
                            break;
                        case ConfigStatus.SetDataMode:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式成功！");
                                // Only pageType 1 then leaves configuration with ATO. pageType 0
                                // ends its set chain here, and other pages stop.
                                if( pageType == 1) SendATO();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置数据模式失败！");
                            }
                            break;
                        case ConfigStatus.GetDataMode:
                            // "+MODE" would also match a "+MODE1" or "+MODE2" reply. The case is
                            // chosen by configStatus, so only text received after the MODE query
                            // is parsed here.
                            if (str.IndexOf("+MODE") > -1)
                            {
                                GetParam(str, SetGetMode);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式数据成功！");
                                // pageType 0 finishes with the version query; other pages return
                                // to data mode with ATO.
                                if (pageType == 0) GetVersion();
                                else SendATO();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模式数据失败！");
                            }
                            break;
                        case ConfigStatus.SetCANWrokMode:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置工作模式参数成功！");
                                // pageType 0 reaches this point after MODE2 and goes on to MODE.
                                // Other pages reach it right after entering configuration and go
                                // on to RPACK_TIME.
                                if (pageType == 0) SetDataMode();
                                else SetRpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置工作模式参数失败！");
                            }
                            break;
                        case ConfigStatus.GetCANWrokMode:
                            if (str.IndexOf("+CAN_MODE") > -1)
                            {
                                if (pageType == 0) GetParam(str, SetGetWorkMode);
                                else GetParam(str, SetGetWorkMode_1);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询工作模式成功！");
                                // Same split for queries: pageType 0 goes to the MODE query, while
                                // other pages continue with RPACK_TIME.
                                if (pageType == 0) GetDataMode();
                                else GetRpackTime();
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询工作模式失败！");
                            }
                            break;
                        case ConfigStatus.ModuleRST:
                            if (str.IndexOf("OK") > -1)
                            {
                                // Reset and factory-default replies only log; neither starts
                                // another command.
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置模块复位应答成功！");
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "设置模块复位应答失败！");
                            }
                            break;
                        case ConfigStatus.RestoreDefault:
                            if (str.IndexOf("OK") > -1)
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "模块恢复出厂默认参数成功！");
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "模块恢复出厂默认参数失败！");
                            }
                            break;
                        case ConfigStatus.GetFirmwareVersion:
                            if (str.IndexOf("+VER") > -1)
                            {
                                GetParam(str, SetGetVer);
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模块版本号成功！");
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模块版本号失败！");
                            }
                            break;
                        case ConfigStatus.ATO:
                            if (str.Contains("OK"))
                            {
                                if(pageType == 0)CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "进入数据模式成功！");
                                // On pageType 0, CloseSerialPort is called with null once data
                                // mode is confirmed.
                                if(pageType == 0)if (CloseSerialPort != null) CloseSerialPort(null);
                                // Clearing configFlag sends later pageType 1 bursts back to the
                                // raw display path.
                                configFlag = false;
                            }
                            else
                            {
                                if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.WARN, "", "进入数据模式失败！");
                            }
                            break;

                    }
                    str = "";
                }
                
            }
        }

        /// <summary>
        /// 获取串口数据位
        /// </summary>
        /// <param name="dataBit"></param>
        /// <returns></returns>
        private int GetDataBit(byte dataBit)
        {
            // Only two codes are told apart: 0 gives 8 data bits, and every other value gives 9.
            if (dataBit == 0)
            {
                return 8;
            }
            else
            {
                return 9;
            }
        }

        /// <summary>
        /// 获取串口停止位
        /// </summary>
        /// <param name="stopBit"></param>
        /// <returns></returns>
        private StopBits GetStopBit(byte stopBit)
        {
            // Codes 0, 1 and 2 map to one, one-and-a-half and two stop bits; any other code falls
            // back to one.
            switch (stopBit)
            {
                case 0:
                    return StopBits.One;
                case 1:
                    return StopBits.OnePointFive;
                case 2:
                    return StopBits.Two;
                default:
                    return StopBits.One;
            }
        }

        /// <summary>
        /// 获取串口校验位
        /// </summary>
        /// <param name="parityBit"></param>
        /// <returns></returns>
        private Parity GetParityBit(byte parityBit)
        {
            // Codes 0, 1 and 2 map to none, odd and even parity; any other code falls back to
            // none, so mark and space cannot be chosen.
            switch (parityBit)
            {
                case 0:
                    return Parity.None;
                case 1:
                    return Parity.Odd;
                case 2:
                    return Parity.Even;
                default:
                    return Parity.None;
            }
        }

        /// <summary>
        /// 获取系统可用串口
        /// </summary>
        /// <param name="cmb"></param>
        public void GetSerialPortName(ComboBox cmb)
        {
            // Old entries and the shown text are cleared before the list is refilled.
            if (cmb.Items.Count > 0)
            {
                cmb.Items.Clear();
                cmb.Text = "";
            }
            // Names are added in the order SerialPort.GetPortNames returns them. With no ports the
            // box stays empty and no index is selected.
            foreach (string str in SerialPort.GetPortNames())
            {
                cmb.Items.Add(str);
            }
            if (cmb.Items.Count > 0)cmb.SelectedIndex = 0;
        }

        /// <summary>
        /// 填充系统波特率可用值到下拉框
        /// </summary>
        /// <param name="cmb"></param>
        public void FillBaudRate(ComboBox cmb)
        {
            // The enum's integer value is the index into baudRateList, so the enum order must
            // match the list. The loop starts at _b110 but adds only values from sPortBaudMin to
            // sPortBaudMax. Entries are appended without clearing, so each call adds the list
            // again.
            for (SerialPortBaud sPortBaudTmpDown = SerialPortBaud._b110; sPortBaudTmpDown <= sPortBaudMax; sPortBaudTmpDown++)
            {
                if (sPortBaudTmpDown >= sPortBaudMin) cmb.Items.Add(baudRateList[(int)sPortBaudTmpDown].ToString());
            }
            // Selecting index 0 puts the lowest listed rate in Text, where the search below
            // starts.
            cmb.SelectedIndex = 0;
            // Steps forward to the entry equal to baudRateList[(int)SerialPortBaud._b9600], which is
            // 9600. That value must be in the listed range or the index runs past the end.
            while(Convert.ToInt32(cmb.Text) != baudRateList[(int)SerialPortBaud._b9600])
            {
                cmb.SelectedIndex ++;
            }
        }

        /// <summary>
        /// 进入配置模式
        /// </summary>
        public void IntoConfigurationMode()
        {
            // State is set before "+++" goes out, so the reply is handled by the IntoConfigMode
            // case. Unlike the AT commands, "+++" is sent without CR LF.
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "正在进入配置模式！");
            configStatus = ConfigStatus.IntoConfigMode;
            if (sPort.IsOpen) sPort.Write("+++");
        }

        /// <summary>
        /// 进入数据模式
        /// </summary>
        public void SendATO()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "进入数据模式！");
            // The ATO case clears configFlag when this command's reply contains "OK".
            configStatus = ConfigStatus.ATO;
            if (sPort.IsOpen) sPort.Write("ATO\r\n");
        }

        /// <summary>
        /// 发送复位指令
        /// </summary>
        public void RSTCmd()
        {
            // Only the reply is checked and logged; no command follows it.
            configStatus = ConfigStatus.ModuleRST;
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "发送复位指令！");
            if (sPort.IsOpen) sPort.Write("AT+RST\r\n");
        }

        /// <summary>
        /// 恢复出厂默认设置
        /// </summary>
        public void DefaultCmd()
        {
            // Same pattern as RSTCmd, with the RestoreDefault state.
            configStatus = ConfigStatus.RestoreDefault;
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "恢复出厂默认设置！");
            if (sPort.IsOpen) sPort.Write("AT+DEFAULT\r\n");
        }

        /// <summary>
        /// Each Set/Get wrapper logs on pageType 0 and calls SendData with three things: the
        /// command name, the delegate that supplies or receives the value, and the state the reply
        /// is matched under.
        /// </summary>
        public void SetUsartParam()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口参数！");
            // The set chain that starts here runs from reply to reply on the receive thread.
            SendData("USART_PARAM", SetGetUsartParam, ConfigStatus.SetUsartParam, true);
        }

        public void GetUsartParam()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口参数！");
            SendData("USART_PARAM", SetGetUsartParam, ConfigStatus.GetUsartParam, false);
        }

        public void SetCanBaudRate()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置CAN波特率！");
            SendData("CAN_BAUD", SetGetCanBaudRate, ConfigStatus.SetCANBaud, true);
        }

        public void GetCanBaudRate()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询CAN波特率！");
            SendData("CAN_BAUD", SetGetCanBaudRate, ConfigStatus.GetCANBaud, false);
        }

        public void SetCanFilter()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置CAN滤波器组" + (filterWriteIndex + 1));
            // The group number is added to the name: with filterWriteIndex 2 the command is
            // "AT+CAN_FILTER2=" plus SetGetCanFilter's text. The same delegate serves every group;
            // the index fields are the only sign of which group is meant.
            SendData("CAN_FILTER" + filterWriteIndex, SetGetCanFilter, ConfigStatus.SetCANFilter, true);
        }

        public void GetCanFilter()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询CAN滤波器组" + (filterReadIndex + 1));
            // Uses filterReadIndex, which the GetCANBaud case resets to 0 and the GetCANFilter
            // case advances.
            SendData("CAN_FILTER" + filterReadIndex, SetGetCanFilter, ConfigStatus.GetCANFilter, false);
        }

        public void SetTranFrameFormat()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置透传帧格式！");
            SendData("CAN_FRAMEFORMAT", SetGetCanFrameFormat, ConfigStatus.SetCANFrameFormat, true);
        }

        public void GetTranFrameFormat()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询透传帧格式！");
            SendData("CAN_FRAMEFORMAT", SetGetCanFrameFormat, ConfigStatus.GetCANFrameFormat, false);
        }

        public void SetRpackTime()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口接收包间隔时间！");
            // pageType 0 uses SetGetRpackTime and other pages use SetGetRpackTime_1; the command
            // text is the same.
            if (pageType == 0) SendData("RPACK_TIME", SetGetRpackTime, ConfigStatus.SetRpackTime, true);
            else SendData("RPACK_TIME", SetGetRpackTime_1, ConfigStatus.SetRpackTime, true);
        }

        public void GetRpackTime()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口接收包间隔时间！");
            if (pageType == 0) SendData("RPACK_TIME", SetGetRpackTime, ConfigStatus.GetRpackTime, false);
            else SendData("RPACK_TIME", SetGetRpackTime_1, ConfigStatus.GetRpackTime, false);
        }

        public void SetTpackTime()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置串口发送包间隔时间！");
            // The module command is SPACK_TIME, while the method and delegates use Tpack.
            if (pageType == 0) SendData("SPACK_TIME", SetGetTpackTime, ConfigStatus.SetTpackTime, true);
            else SendData("SPACK_TIME", SetGetTpackTime_1, ConfigStatus.SetTpackTime, true);
        }

        public void GetTpackTime()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询串口发送包间隔时间！");
            if (pageType == 0) SendData("SPACK_TIME", SetGetTpackTime, ConfigStatus.GetTpackTime, false);
            else SendData("SPACK_TIME", SetGetTpackTime_1, ConfigStatus.GetTpackTime, false);
        }

        public void SetDataMode1()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式1参数！");
            SendData("MODE1", SetGetMode1, ConfigStatus.SetDataMode1, true);
        }

        public void GetDataMode1()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询数据模式1参数！");
            SendData("MODE1", SetGetMode1, ConfigStatus.GetDataMode1, false);
        }

        public void SetDataMode2()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式2参数！");
            SendData("MODE2", SetGetMode2, ConfigStatus.SetDataMode2, true);
        }

        public void GetDataMode2()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询数据模式2参数！");
            SendData("MODE2", SetGetMode2, ConfigStatus.GetDataMode2, false);
        }

        public void SetDataMode()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置数据模式参数！");
            // Same split as the other paged commands: SetGetMode on pageType 0, SetGetMode_1 on
            // every other page.
            if (pageType == 0) SendData("MODE", SetGetMode, ConfigStatus.SetDataMode, true);
            else SendData("MODE", SetGetMode_1, ConfigStatus.SetDataMode, true);
        }

        public void GetDataMode()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询数据模式参数！");
            if (pageType == 0) SendData("MODE", SetGetMode, ConfigStatus.GetDataMode, false);
            else SendData("MODE", SetGetMode_1, ConfigStatus.GetDataMode, false);
        }

        public void SetWorkMode()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "设置模块工作模式！");
            // The state name SetCANWrokMode must match the spelling of the case in the receive
            // switch.
            if (pageType == 0) SendData("CAN_MODE", SetGetWorkMode, ConfigStatus.SetCANWrokMode, true);
            else SendData("CAN_MODE", SetGetWorkMode_1, ConfigStatus.SetCANWrokMode, true);
        }

        public void GetWorkMode()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模块工作模式！");
            if (pageType == 0) SendData("CAN_MODE", SetGetWorkMode, ConfigStatus.GetCANWrokMode, false);
            else SendData("CAN_MODE", SetGetWorkMode_1, ConfigStatus.GetCANWrokMode, false);
        }

        /// <summary>
        /// Last query of the pageType 0 chain; its reply goes to SetGetVer.
        /// </summary>
        public void GetVersion()
        {
            if (pageType == 0) CF30UserLog.PrintfLog(CF30UserLog.INFO, "", "查询模块版本号！");
            SendData("VER", SetGetVer, ConfigStatus.GetFirmwareVersion, false);
        }

        
        /// <summary>
        /// Indexed by SerialPortBaud values. It holds 25 rates from 110 to 2000000, of which
        /// FillBaudRate offers only the range between sPortBaudMin and sPortBaudMax.
        /// </summary>
        private int[] baudRateList = new int[] { 110, 300, 600, 1200, 2400, 4800, 
                                            9600, 14400, 19200, 38400, 
                                            56000, 57600, 115200, 128000, 
                                            230400, 256000, 460800, 500000, 
                                            512000, 600000, 750000, 921600, 
                                            1000000, 1500000, 2000000 };

       

        /// <summary>
        /// The one port used by every write and by the receive thread. Settings change only through
        /// SetSerialPortParam.
        /// </summary>
        public SerialPort sPort = new SerialPort();
        public SerialPortBaud sPortBaud = SerialPortBaud._b110;

        /// <summary>
        /// The reply the receive thread expects next. Every command method writes it before
        /// sending, and the switch in SerialPortRecvThread reads it.
        /// </summary>
        public ConfigStatus configStatus = ConfigStatus.FreeStatus;

        /// <summary>
        /// 注册可读取的帧过滤组位置
        /// </summary>
        public int filterReadIndex = 0;

        /// <summary>
        /// 记录可写入的帧过滤组位置
        /// </summary>
        public int filterWriteIndex = 0;

        /// <summary>
        /// 设置串口可用参数
        /// </summary>
        public SetGetDelegate SetGetUsartParam = null;

        /// <summary>
        /// 设置Can波特率可选值
        /// </summary>
        public SetGetDelegate SetGetCanBaudRate = null;

        /// <summary>
        /// Called with null to get the text for the group in filterWriteIndex, and with the parsed
        /// reply for the group in filterReadIndex.
        /// </summary>
        public SetGetDelegate SetGetCanFilter = null;

        public SetGetDelegate SetGetCanFrameFormat = null;

        public SetGetDelegate SetGetRpackTime = null;

        public SetGetDelegate SetGetTpackTime = null;

        public SetGetDelegate SetGetMode1 = null;

        public SetGetDelegate SetGetMode2 = null;

        public SetGetDelegate SetGetMode = null;

        public SetGetDelegate SetGetWorkMode = null;

        public SetGetDelegate SetGetRST = null;
        public SetGetDelegate SetGetDefault = null;
        public SetGetDelegate SetGetVer = null;
        /// <summary>
        /// Called with null after the module accepts new serial parameters, before the CAN baud
        /// step.
        /// </summary>
        public SetGetDelegate ReSetUsartParam = null;
        /// <summary>
        /// Called with null on pageType 0 once data mode is confirmed.
        /// </summary>
        public SetGetDelegate CloseSerialPort = null;
        /// <summary>
        /// The _1 delegates take the place of the plain ones on pages other than 0 for CAN_MODE,
        /// RPACK_TIME, SPACK_TIME and MODE.
        /// </summary>
        public SetGetDelegate SetGetWorkMode_1 = null;
        public SetGetDelegate SetGetRpackTime_1 = null;
        public SetGetDelegate SetGetTpackTime_1 = null;
        public SetGetDelegate SetGetMode_1 = null;

        /// <summary>
        /// Gets a label, the whole burst and its length; it is called on the receive thread.
        /// </summary>
        public delegate void RecvDataToTextBoxDelegate(string msg, byte[] buf, int len);
        public RecvDataToTextBoxDelegate RecvDataToTextBox = null;

        public delegate void ShowListDataDelegate(byte[] buf);
        /// <summary>
        /// Gets each 17-byte frame as it is cut from the ring buffer, on the receive thread.
        /// </summary>
        public ShowListDataDelegate ShowListenData = null;

        /// <summary>
        /// Set by StartSerialPortRecvThread and cleared by StopSerialPortRecvThread; while it is
        /// non-null, Start does nothing.
        /// </summary>
        public Thread serialPortRecvThread = null;

        /// <summary>
        /// 0 logs every step and runs the full chains. 1 sends data to the raw display, or config
        /// replies to the switch while configFlag is set. 2 extracts frames. Any other value uses
        /// the config switch with the short chains.
        /// </summary>
        public int pageType = 0;
        /// <summary>
        /// Read only on pageType 1. While true, replies go to the config switch until ATO is
        /// confirmed.
        /// </summary>
        public bool configFlag = false;
        /// <summary>
        /// After "+++" is confirmed on pages other than 0, true starts the set chain and false the
        /// query chain.
        /// </summary>
        public bool dataPageSetFlag = false;

        #endregion
    }
}
