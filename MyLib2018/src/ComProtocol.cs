using System.Net.Sockets;
using System.IO.Ports;
using System.Windows.Forms;

namespace MyLib2018
{
    /// <summary>
    /// 设备配置状态
    /// </summary>
    public enum ConfigStatus
    {
        /// <summary>
        /// Steps of the serial/CAN module configuration exchange. FreeStatus is 0 and the rest
        /// count up from 1 in declaration order, so inserting a member renumbers every later one.
        /// </summary>
        FreeStatus = 0,                     //  空闲
        IntoConfigMode,//进入配置模式
        SendATCmd,//发送AT指令
        SetUsartParam,//设置串口配置
        GetUsartParam,//查询串口配置
        SetCANBaud,//设置波特率
        GetCANBaud,//查询波特率
        SetCANFilter,//设置CAN过滤
        GetCANFilter,//查询CAN过滤
        SetCANFrameFormat,//设置CAN帧格式
        GetCANFrameFormat,//查询CAN帧格式
        SetRpackTime,//设置接收打包时长
        GetRpackTime,//查询接收打包时
        SetTpackTime,//设置发送打包时
        GetTpackTime,//查询发送打包时长
        SetDataMode1,//设置数据模式1
        GetDataMode1,//查询数据模式1
        SetDataMode2,//设置数据模式2
        GetDataMode2,//查询数据模式2
        SetDataMode,//设置数据模式
        GetDataMode,//查询数据模式
        SetCANWrokMode,//设置CAN工作模式
        GetCANWrokMode,//查询CAN工作模式
        ModuleRST,//模块复位
        RestoreDefault,//恢复出厂
        GetFirmwareVersion,//读取固件版本
        ATO// 配置使能，模块响应AT指令
    }
    /// <summary>
    /// 网卡类型
    /// </summary>
    public enum NetCardType
    {
        /// <summary>
        /// Members carry the default values 0 to 3 in this order; 未知网卡 is last.
        /// </summary>
        物理网卡,
        虚拟网卡,
        无线网卡,
        未知网卡
    }
    /// <summary>
    /// 串口数据位   
    /// </summary>
    public enum PortDataBits
    {
        /// <summary>
        /// Values equal the bit count, so a cast to int gives the data bits directly, e.g.
        /// (int)_bit8 == 8.
        /// </summary>
        _bit8 = 8,
        _bit9 = 9, 
    }
    /// <summary>
    /// 串口波特率     
    /// </summary>
    public enum SerialPortBaud
    {
        /// <summary>
        /// Values are list positions, not baud rates, e.g. (int)_b9600 == 6. Any rate list kept in
        /// this same order must stay aligned with it.
        /// </summary>
        _b110       = 0,
        _b300       = 1,
        _b600       = 2,
        _b1200      = 3,
        _b2400      = 4,
        _b4800      = 5,
        _b9600      = 6,
        _b14400     = 7,
        _b19200     = 8,
        _b38400     = 9,
        _b56000     = 10,
        _b57600     = 11,
        _b115200    = 12,
        _b128000    = 13,
        _b230400    = 14,
         _b256000    = 15,    
         _b460800    = 16,       
         _b500000    = 17,      
         _b512000    = 18,    
         _b600000    = 19,    
         _b750000    = 20,     
         _b921600    = 21,    
         _b1000000   = 22,     
         _b1500000   = 23,    
         _b2000000   = 24, 
    }

    /// <summary>
    /// 执行状态机
    /// </summary>
    public enum enExeStatus
    {
        /// <summary>
        /// Each step of the Ethernet module exchange is one member. Most settings come as a GET…ASK
        /// / SET…ASK pair, and FREE = 0 is idle. Values are implicit from 1 onward, so reordering
        /// renumbers every later member.
        /// </summary>
        FREE = 0,     //空闲状态
        RADIO,//发送搜索设备命令
        GETIPASK,//执行获取IP命令
        SETIPASK,//执行配置IP命令
        GETDHCPASK,//执行获取DHCP状态机
        SETDHCPASK,//执行配置DHCP状态机
        GETGANGCONASK,//执行获取网关配置状态机
        SETGANGCONASK,//执行配置网关状态机
        GETKPKEEPASK,// 执行获取连接保持状态机
        SETKPKEEPASK,//执行配置连接保持状态机
        GETLINKSTATASK,//执行获取连接状态
        GETGATEWAYASK,//执行获取网关
        SETGATEWAYASK,//执行配置网关
        GETMASKASK,//执行获取子网掩码
        SETMASKASK,//执行配置子网掩码 
        GETMODELASK,//执行获取模式
        SETMODELASK,//执行配置模式状态机
        GETPORTASK,//执行获取本地TCP端口
        SETPORTASK,//执行配置本地端口 
        GETDYNPORTASK,//执行获取动态端口
        SETDYNPORTASK,//执行配置动态端口
        GETDIPASK,//执行获取目转IP
        SETDIPASK,//执行配置目转IP
        GETDPORTASK,//执行获取目转端口
        SETDPORTASK,//执行配置目的端口
        GETDNSENASK,//执行获取DNS使能
        SETDNSENASK,//执行配置DNS使能
        GETDOMAINNAMEASK,//执行获DM域名
        SETDOMAINNAMEASK,//执行配置DM域名
        GETDNSIPASK,//执行获取DNSIP 
        SETDNSIPASK,//执行配置DNSIP
        GETHEARTASK,//执行获取心跳使能
        SETHEARTASK,//执行配置心跳使能
        GETTHEARTDTASK,//执行获取心跳数据
        SETTHEARTDTASK,//执行配置心跳数据
        GETTCPREGASK,//执行获取TCPReg
        SETTCPREGASK,//执行配置TCPReg
        GETOCMODASK,//执行获取OC模式
        SETOCMODASK,//执行配置OC模式
        GETUSRREGASK,//执行获取USRReg 
        SETUSRREGASK,//执行配置USRReg
        GETTIMEASK,//执行获取TIME
        SETTIMEASK,//执行配置TIME 
        GETTIMESWASK,//执行获取TIMESW
        SETTIMESWASK,//执行配置TIMESW
        GETTIMESW2ASK,//执行获取TIMESW2 
        SETTIMESW2ASK,//执行配置TIMESW2
        GETNAMEASK,//执行获取NAME
        SETNAMEASK,//执行配置NAME 
        GETWIDASK,//执行获取WID
        SETWIDASK,//执行配置WID        
        GETUARTASK,//执行获取UART参数
        SETUARTASK,//执行配置UART
        GETUARTMODASK,//执行获取UART模式
        SETUARTMODASK,//执行配置UART模式
        GETMODBUSASK,//执行获取MODBUS                                   
        SETMODBUSASK,//执行配置MODBUS
        GETDLYUNITASK,//执行获取延时单位
        SETDLYUNITASK,//执行配置延时单位
        GETAESKEYASK,//执行获取AESKEY
        SETAESKEYASK,//执行配置AESKEY                                  
        GETWGPARAMASK,//执行获取WG参数
        SETWGPARAMASK,//执行配置WG参数
        GETTHEARTENASK,//执行获取TCP传输心跳使能
        SETTHEARTENASK,//执行配置TCP传输心跳使能                        
        GETTHEARTIMASK,//执行获取TCP传输心跳间隔
        SETTHEARTIMASK,//执行配置TCP传输心跳间隔
        GETRESTIMASK,//执行获取断线重连时间
        SETRESTIMASK,//执行配置断线重连时间
        GETPACKBYTEASK,//执行获取批次字节
        SETPACKBYTEASK,//执行配置批次字节        
        GETPACKLENASK,//执行获取分包长度
        SETPACKLENASK,//执行配置分包长度
        GETUHEARTENASK,//执行获取UDP传输心跳使能
        SETUHEARTENASK,//执行配置UDP传输心跳使能                     
        GETUHEARTIMASK,//执行获取UDP传输心跳间隔
        SETUHEARTIMASK,//执行配置UDP传输心跳间隔
        GETUHEARTDTASK,//执行获取UDP传输心跳数据
        SETUHEARTDTASK,//执行配置UDP传输心跳数据
        GETPINGPARAM,//执行获取Ping发包命令
        SETPINGPARAM,//执行配置Ping发包命令                         
        DEFAULTASK,//执行恢复出厂
        RSTASK,//执行复位
        /// <summary>
        /// Last member, carrying no comment; it keeps the next value after RSTASK.
        /// </summary>
        MANUALSENDASK
    }

    /// <summary>
    /// 通讯协议类型
    /// </summary>
    public enum enSoftSystemType
    {
        /// <summary>
        /// Values are fixed explicitly, 0 to 4, so adding a member needs its own number.
        /// </summary>
        KPConfigSoft = 0,       // 配置
        KPTimeSWConfigSoft = 1, // 时间开关配置
        UpgradeFirmware433Soft = 2,// 升级433固件程序
        NetMomitor = 3,         // 网络验证
        KP_TCP = 4,             // TCP-KP 配置
    }
}
