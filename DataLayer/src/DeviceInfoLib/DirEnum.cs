/*
 * Gives names to the integer codes stored in device, control and strategy records. Each member's
 * value is the stored number, so renumbering a member changes the meaning of saved data.
 * EDeviceType member names also serve as the import text, because OtherConvert parses and prints
 * them by name.
 */
namespace DeviceInfoLib.DirEnum
{
    /// <summary>节点类型（SysDeviceManage.NodeType）；EState、EQuantityIOState 为历史数据中的开关量类型</summary>
    public enum EDeviceType
    {
        开关 = 0,
        指示灯 = 1,
        传感器 = 2,
        仪表 = 3,
        EState = 4,
        EQuantityIOState = 5,
    }

    /// <summary>通讯协议（SysDeviceManage.CommProtocol）</summary>
    public enum ECommunicationProtocol
    {
        MODBUS = 0,
        NJ20204 = 1,
        ModbusMsg = 2,
    }

    /// <summary>联锁方式，顺序同 InterLockWindow 的下拉项</summary>
    public enum EActionMode
    {
        and = 0,        //吸合或断开反相互锁
        other = 1,      //吸合或断开同相互锁
        actOn = 2,      //吸合反相互锁
        actOff = 3,     //断开反相互锁
        notSame = 4,    //吸合同相互锁
        sameAndNot = 5, //断开同相互锁
    }

    /// <summary>控制指令的范围（SysCmdControl.CtrlType）</summary>
    public enum ECtrlType
    {
        /// <summary>
        /// Values start at 1, so a stored 0 has no name here and ToString gives "0".
        /// </summary>
        ctSystem = 1,
        ctRealArea = 2,
    }

    /// <summary>控制指令的动作（SysCmdControl.CtrlObject）；0 为按 CHVal 置吸合/断开</summary>
    public enum EControlObject
    {
        DefaultAction = 1,
        PointClose = 2,
        PointOpen = 3,
    }

    /// <summary>策略触发范围（SysStrategy.TriggerRange）</summary>
    public enum ETriggerRange
    {
        TriggerOutpuDev = 0,
        TriggerOutpuDevByIP = 1,
        TriggerOutpuDevByRealArea = 2,
    }
}
