/*
 * Declares the shared value sets for scan modes, device and service state, calibration results,
 * B-scan edits and calculation methods; some pin explicit numbers instead of zero-based order.
 */
using System;

namespace A1207Shared
{
    public enum BscanMode
    {
        None,
        Cursor,
        Plot
    }


    public enum AscanMode
    {
        None,
        Strobe,
        Plot
    }

    public enum TactMode
    {
        /// <summary>
        /// Starting at 1 leaves 0, the default, without a name.
        /// </summary>
        Auto = 1,
        Manual = 2
    }

    public enum DeviceStatus
    {
        NotPaired,
        Offline,
        Online,
        Connected,
    }

    public enum StrobeMode
    {
        Single,
        Both,
    }

    public enum MeasureMessageType
    {
        Toast,
        Write,
        Read,
        DeviceFailed,
        DeviceLost,
        DeviceConnected
    }

    public enum MeasureServiceState
    {
        None = -1,
        /// <summary>
        /// Numbering continues from 1, so Connected is 2.
        /// </summary>
        Connecting = 1, 
        Connected,
    }
    public enum CalibrationStatus
    {
        None = -1,
        /// <summary>
        /// Ok is 0, so a default CalibrationStatus reads as Ok.
        /// </summary>
        Ok = 0, 
        Failed,
        Waiting,
    }

    public enum BscanAction : int
    { 
        Move = 0,
        Resize,
    }

    public enum BscanActionDirection : int
    {
        Left = 0,
        Right,
        Up,
        Down,
    }

    public enum AlgorithmType : int
    {
        ACF,
        MLVL,
        Max
    }

    public enum CalculateMethod 
    {
        No = -1,
        ACF = 0,
        Level1 = 1,
        Level2 = 2,
    }
}
