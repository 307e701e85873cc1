/*
 * Lists the write operations a module can be asked for, each tagged with a Chinese Description
 * that ExtendUtil.GetEnumDesc returns in place of the name. The error tests expect that
 * description as the ParamName when a module rejects a way, for example 运行 for Go on MotorX.
 * Members have no explicit values, so they count from Disable = 0 in order, and inserting one
 * renumbers all after it. The example parses these names from input, so renaming one changes the
 * commands it accepts.
 */
using System.ComponentModel;

namespace LANVAFEN.Service.Model.Control
{
    /// <summary>
    /// 写操作方式
    /// </summary>
    public enum WriteWay
    {
        [Description("失能")]
        Disable,
        [Description("使能")]
        Enable,
        [Description("运行")]
        Go,
        [Description("回原点")]
        BackToBase,
        [Description("设置速度")]
        ChangeUserUnit,
        [Description("设置加速度")]
        ChangeACC,
        [Description("设置减速度")]
        ChangeDEC,
        [Description("低点位")]
        StorageLow,
        [Description("高点位")]
        StorageHigh,
        [Description("复位")]
        InReset,
        [Description("停止")]
        Stop,
        [Description("出")]
        OutPosition,
        [Description("进")]
        InPosition,
        [Description("移动")]
        Move,
        [Description("移动1")]
        Move1,
        [Description("移动到底部")]
        MoveToBottom,
        [Description("速度")]
        Speed,
        [Description("加速度")]
        Acceleration,
        [Description("减速度")]
        Deceleration,
        [Description("电机回原点")]
        MotorGoBack,
        [Description("电机停止")]
        MotorStop,
        [Description("电机速度")]
        MotorSpeed,
        [Description("电机加速度")]
        MotorAcSpeed,
        [Description("电机减速度")]
        MotorDeSpeed,
        [Description("风扇开启")]
        StirFanOpen,
        [Description("风扇关闭")]
        StirFanClose,
        [Description("固定血清搅拌开启")]
        ImmobSerumStirOpen,
        [Description("固定血清搅拌关闭")]
        ImmobSerumStirClose,
        [Description("滴定搅拌开启")]
        TitrationStirOpen,
        [Description("滴定搅拌关闭")]
        TitrationStirClose,
    }
}
