using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.InteropServices;

namespace A1207Shared.RALNONO
{
    /// <summary>
    /// Represent structure of Auto parameters
    /// </summary>
    [Serializable, DataContract]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class BT_AutoParameters
    {
        /// <summary>
        /// The field order, the sequential layout and Pack = 1 define the wire layout the
        /// marshaller reads. Reordering, adding or resizing a field shifts every later offset.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short speed; 	//惯用状态下的声音速度 ( 单位是0.1odd) : 最小64、最大2048、 <---- Product and polynomial calculation
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short iGain; 	//此次想测算的探头增益调节值( 0~ 30 : 出现于外表 )
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short metric;	//出现数据的单位。(inch：0 mm：1)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short signal;	//回波和最终测算值
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short method;	//测算方式(amplitudes:0, zeros:1, FMNoise:2, onlyFM:3, gainNegSign:4)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short resultH;	//高阶部门的结果值( ResultL <---- 高阶 * 256+低阶 )  <---- Product and polynomial calculation
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short resultL;	//低下的结果额 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short iStart;	//开始发生
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short iEnd;	//终了点
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short PEPDelay;	//幻像脉冲位置 
        /// <summary>
        /// Fixed 90 shorts (180 bytes) inside the struct. Together with the 17 other shorts, the
        /// marshalled size is 34 + 180 = 214 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I2, SizeConst = 90)]
        [DataMember]
        private Int16[] NoiseTHRS; // = Noise + 20 * log(시료재질금속두께)      << NoiseValue의 반전부호값 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short battery_status;//电池状态 0~3 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short display_resultH;//区间测算值表面向上显示的高阶 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short display_resultL;//区间测算值表面向上显示的低阶 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short first_FM_result;//1Peek和2Peek后的最初FM 重复获得的头几回马赫数
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short second_FM_result;//1Peek和2Peek后的 第二个FM获得的重复出现的回数 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short acf;//测算方式获得 ACF

        /// <summary>
        /// 惯用状态下的声音速度 ( 单位是0.1odd) : 最小64、最大2048、 <---- Product and polynomial calculation
        /// </summary>
        public short Speed { get { return speed; } }

        /// <summary>
        /// 此次想测算的探头增益调节值( 0~ 30 : 出现于外表 )
        /// </summary>
        public short Gain { get { return iGain; } }

        /// <summary>
        /// 测算方式(amplitudes:0, zeros:1, FMNoise:2, onlyFM:3, gainNegSign:4)
        /// </summary>
        public short Method { get { return method; } }

        /// <summary>
        /// 出现数据的单位。(inch：0 mm：1)
        /// </summary>
        public short Metric { get { return metric; } }

        /// <summary>
        /// 回波和最终测算值
        /// </summary>
        public short Signal { get { return signal; } }

        /// <summary>
        /// 高阶部门的结果值( ResultL <---- 高阶 * 256+低阶 )  <---- Product and polynomial calculation
        /// </summary>
        public short ResultH { get { return resultH; } }

        /// <summary>
        /// 低下的结果额 
        /// </summary>
        public short ResultL { get { return resultL; } }

        /// <summary>
        /// 开始发生
        /// </summary>
        public short Start { get { return iStart; } }

        /// <summary>
        /// 终了点
        /// </summary>
        public short End { get { return iEnd; } }

        /// <summary>
        /// 幻像脉冲位置 
        /// </summary>
        public short Delay { get { return PEPDelay; } }

        /// <summary>
        /// = Noise + 20 * log(시료재질금속두께)      << NoiseValue의 반전부호값 
        /// </summary>
        public short[] Noise { get { return NoiseTHRS; } }

        /// <summary>
        /// 电池状态 0~3 
        /// </summary>
        public short Battery { get { return battery_status; } }

        /// <summary>
        /// 区间测算值表面向上显示的高阶 
        /// </summary>
        public short DisplayResultH { get { return display_resultH; } }

        /// <summary>
        /// 区间测算值表面向上显示的低阶 
        /// </summary>
        public short DisplayResultL { get { return display_resultL; } }

        /// <summary>
        /// 1Peek和2Peek后的最初FM 重复获得的头几回马赫数
        /// </summary>
        public short FirstFMResult { get { return first_FM_result; } }

        /// <summary>
        /// 1Peek和2Peek后的 第二个FM获得的重复出现的回数 
        /// </summary>
        public short SecondFMResult { get { return second_FM_result; } }

        /// <summary>
        /// 测算方式获得 ACF
        /// </summary>
        public short ACF { get { return acf; } }
    }

    /// <summary>
    /// Represent structure of manual parameters
    /// </summary>
    [Serializable, DataContract]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class BT_ManualParameters
    {
        /// <summary>
        /// Ten shorts, 20 bytes in total. This must stay equal to ManualBytes_len in
        /// A1207PacketParser.
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short speed; 		//音速(,Inch<=64~1280, MM<=64~1280000) << velocity / 10
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short iGain; 		//增益(0~30,0.1분해능)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short metric;		//测定单位(Inch:0, MM:1)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short event_variable;		//Event(测定方式:Front Edge:0, Max Amplitu:1, Peek MD:2)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short sel;                //双击时选择LPF cutting Frequency(1~16MHz:0, 10~100MHz:1)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short bscan;		//B-Scan(OFF:0, ON:1)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short frequency;		//THETHA Filter over frequency(Frequency) << 수치(10^2이 1MHz)
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short ACF_magic_delay;         //ACF Magic delay( OS Version 号码  1.5 0 1200 レクイレス  ) 
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short reserved2;
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short protocol_version;	//签署协议 V1.0 = 100,  V1.1~1.9 = 101~109 注意)无论其他通讯设备都判断是不是适合的规约之后进行要素分析

        /// <summary>
        /// 音速(,Inch<=64~1280, MM<=64~1280000) << velocity / 10
        /// </summary>
        public short Speed { get { return speed; } }

        /// <summary>
        /// 增益(0~30,0.1분해능)
        /// </summary>
        public short Gain { get { return iGain; } }

        /// <summary>
        /// 测定单位(Inch:0, MM:1)
        /// </summary>
        public short Metric { get { return metric; } }

        /// <summary>
        /// Event(测定方式:Front Edge:0, Max Amplitu:1, Peek MD:2)
        /// </summary>
        public short Event { get { return event_variable; } }

        /// <summary>
        /// 双击时选择LPF cutting Frequency(1~16MHz:0, 10~100MHz:1)
        /// </summary>
        public short Sel { get { return sel; } }

        /// <summary>
        /// B-Scan(OFF:0, ON:1)
        /// </summary>
        public short BScan { get { return bscan; } }

        /// <summary>
        /// THETHA Filter over frequency(Frequency) << 수치(10^2이 1MHz)
        /// </summary>
        public short Frequency { get { return frequency; } }

        /// <summary>
        /// 签署协议 V1.0 = 100,  V1.1~1.9 = 101~109 注意)无论其他通讯设备都判断是不是适合的规约之后进行要素分析
        /// </summary>
        public short ProtocolVersion { get { return protocol_version; } }

        /// <summary>
        /// ACF Magic delay( OS Version 号码  1.5 0 1200 レクイレス  ) 
        /// </summary>
        public float ACFMagicDelay { get { return ACF_magic_delay / 1000f; } }
    }

    /// <summary>
    /// Represent structure of packet
    /// </summary>
    [Serializable, DataContract]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class BT_Parameters
    {
        /// <summary>
        /// Sequential layout with nested class fields and a 1900-short array. This type is a plain
        /// holder and is not marshalled by the parsers shown.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 6)]
        [DataMember]
        private byte[] BT_START_FLAG;
        [MarshalAs(UnmanagedType.I2)]
        [DataMember]
        private short size;//Size of packet in bytes
        [DataMember]
        private BT_AutoParameters automatic;
        [DataMember]
        private BT_ManualParameters manual;
        [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I2, SizeConst = 1900)]
        [DataMember]
        private short[] vector;
        /*Byte 1 0                   = Low 2 bits
         0                   = Zero
         0                   = High 6bits
         Byte 2 0                   = Low 4bits
         0                   = Zero
         0                   = High 4 bits 
         Byte 3 0                   = Low 6 bits
         0                   = Zero 
         0                   = High 2 bits
         Byte 4 0                   = Lower 8 bits 
         0                   = High 2 bits
         Byte 5 0                   = Low 6 bits
         0                   = High 4 bits
         Byte 6 0                   = Low 4 bits
         0                   = High 6 bits*/

        /// <summary>
        /// (BINARY) Start packet flag. HDR Type <--- 'B','\','T','\',0xFF,0xFF
        /// </summary>
        public string StartFlag
        {
            // Decodes the flag bytes as ASCII and drops the last character. Bytes above 0x7F come
            // out as '?'.
            get
            {
                string s = Encoding.ASCII.GetString(BT_START_FLAG);
                // Throws if the flag is null or empty; SetStartFlag must have been called with at
                // least one byte.
                return s.Remove(s.Length - 1);
            }
        }

        /// <summary>
        /// Set start flag
        /// </summary>
        /// <param name="startFlag"></param>
        public void SetStartFlag(byte[] startFlag)
        {
            BT_START_FLAG = startFlag;
        }

        /// <summary>
        /// Size of packet in bytes
        /// </summary>
        public short Size { get { return size; } set { size = value; } }

        /// <summary>
        /// Auto mode parameters
        /// </summary>
        public BT_AutoParameters Automatic { get { return automatic; } set { automatic = value; } }

        /// <summary>
        /// Manual mode parameters
        /// </summary>
        public BT_ManualParameters Manual { get { return manual; } set { manual = value; } }

        /// <summary>
        /// Wave data
        /// </summary>
        public short[] Vector { get { return vector; } set { vector = value; } }
    }
}
