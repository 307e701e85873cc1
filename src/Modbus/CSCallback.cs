/*
 * Shared plain types for the Modbus layer: a parameterless callback delegate, an error record
 * holding a code, a command string and a message, an enum that maps command names to integer
 * codes, and two buffer structs for native interop. Each buffer pairs a Count field with a Values
 * array.
 */
using System.Runtime.InteropServices;

namespace LANVAFEN.Service.ServerClient.Modbus
{
	public delegate void CSCallback();


	public struct ErrorInfo
	{
		public int ErrorCode;

		public string Command;

		public string ErrorMessage;
	}

	public enum SCLCommandEncodingTable
	{
		AlarmReset = 186,
		StartJogging = 150,
		StopJogging = 216,
		EncoderFunction = 214,
		EncoderPosition = 152,
		FeedtoDoubleSensor = 105,
		FollowEncoder = 204,
		FeedtoLength = 102,
		FeedtoSensorwithMaskDistance = 106,
		FeedandSetOutput = 104,
		FeedtoPosition = 103,
		FeedtoSensor = 107,
		FeedtoSensorwithSafetyDistance = 108,
		JogDisable = 163,
		JogEnable = 162,
		MotorDisable = 158,
		MotorEnable = 159,
		SeekHome = 110,
		SetPosition = 165,
		FilterInput = 192,
		FilterSelectInputs = 211,
		StepFilterFreq = 6,
		WriteAnalogDeadband = 210,
		WriteAlarmResetInput = 70,
		WriteAlarmOutput = 71,
		WriteAnalogScaling = 209,
		WriteDefineLimits = 66,
		SetOutput = 139,
		WriteWaitforInput = 112,
		QueueLoadAndExecute = 120,
		WriteWaitTime = 111,
		StopAndKill = 225,
		StopAndKillWithNormalDecel = 226
	}

	public struct StructCommand
	{
		public int Count;

		/// <summary>
		/// With ByValArray and SizeConst, Values marshals as an inline block of exactly 4096 bytes,
		/// or 2048 ints in StructRegisterValue, rather than as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 4096)]
		public byte[] Values;
	}

	public struct StructRegisterValue
	{
		public int Count;

		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 2048)]
		public int[] Values;
	}
}
